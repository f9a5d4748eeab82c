// Stand-in for the SDR# host program, which cannot be had here: one main window that loads the
// plug-ins beside it, hosts their panels and implements ISharpControl for them. There is no radio:
// the spectrum is a noise floor plus the carriers listed in a plain text file (see Carriers).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp
{
    public class MainForm : Form, ISharpControl
    {
        private const float NoiseFloor = -90f;
        private const int CarrierHalfWidth = 2500;
        private readonly List<ISharpPlugin> _plugins = new List<ISharpPlugin>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly SpectrumAnalyzer _spectrum;
        private readonly Label _tuning = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Timer _refresh = new Timer { Interval = 250 };
        private readonly string _carrierFile;
        private DateTime _carrierStamp;
        private List<KeyValuePair<long, float>> _carriers = new List<KeyValuePair<long, float>>();

        public MainForm(IEnumerable<ISharpPlugin> plugins)
        {
            Text = "SDR# stand-in";
            Name = "MainForm";
            Size = new Size(1200, 800);
            KeyPreview = true;
            var folder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            _carrierFile = Path.Combine(folder, ConfigurationManager.AppSettings["CarrierFile"] ?? "carriers.txt");

            Frequency = 101_500_000;
            CenterFrequency = 101_500_000;
            StepSize = 100_000;
            DetectorType = DetectorType.WFM;
            FilterType = WindowType.BlackmanHarris4;
            FilterBandwidth = 200_000;
            FilterOrder = 500;
            SquelchThreshold = 50;
            TuningStyle = TuningStyle.Free;
            TuningLimit = 0.4f;

            var filterTypeComboBox = new ComboBox { Name = "filterTypeComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            filterTypeComboBox.Items.AddRange(new object[] { "Hamming", "Blackman-Harris", "Blackman-Harris 4", "Blackman-Harris 7", "Hann-Poisson", "Youssef" });
            filterTypeComboBox.SelectedIndex = (int)FilterType - 1;
            filterTypeComboBox.SelectedIndexChanged += (s, e) => FilterType = (WindowType)(filterTypeComboBox.SelectedIndex + 1);
            var top = new TableLayoutPanel { Dock = DockStyle.Top, Height = 30, ColumnCount = 2 };
            top.Controls.Add(filterTypeComboBox, 0, 0);
            top.Controls.Add(_tuning, 1, 0);

            var pluginPanel = new Panel { Name = "pluginPanel", Dock = DockStyle.Left, Width = 400, AutoScroll = true };
            _spectrum = new SpectrumAnalyzer(this) { Name = "spectrumAnalyzer", Dock = DockStyle.Fill };
            _spectrum.CustomPaint += (s, e) => SpectrumAnalyzerCustomPaint?.Invoke(s, e);
            Controls.Add(_spectrum);
            Controls.Add(pluginPanel);
            Controls.Add(top);

            var stack = new List<Control>();
            foreach (var plugin in plugins)
            {
                plugin.Initialize(this);
                _plugins.Add(plugin);
                // Controls docked to the top stack with the last added uppermost, hence the
                // reverse below.
                var gui = plugin.Gui;
                gui.Dock = DockStyle.Top;
                stack.Add(new Label { Text = plugin.DisplayName, Dock = DockStyle.Top, Font = new Font(Font, FontStyle.Bold) });
                stack.Add(gui);
            }
            // The theme is applied once the plug-ins listen, so they hear its colours.
            ThemeForeColor = SystemColors.ControlText;
            ThemeBackColor = SystemColors.Window;
            ThemePanelColor = SystemColors.Control;
            ThemeName = "Default";

            stack.Reverse();
            pluginPanel.Controls.AddRange(stack.ToArray());

            PropertyChanged += (s, e) => ShowTuning();
            PropertyChanged += (s, e) => InvalidateSpectrumGraphics();
            ShowTuning();
            _refresh.Tick += (s, e) => { if (IsPlaying) _spectrum.Invalidate(); };
            _refresh.Start();
            FormClosing += (s, e) => _plugins.ForEach(p => p.Close());
        }

        /// <summary>Creates every ISharpPlugin class found in the assemblies of a folder.</summary>
        public static List<ISharpPlugin> FindPlugins(string folder)
        {
            var found = new List<ISharpPlugin>();
            foreach (var file in Directory.GetFiles(folder, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                found.AddRange(types.Where(t => typeof(ISharpPlugin).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                    .Select(t => (ISharpPlugin)Activator.CreateInstance(t)));
            }
            return found;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event CustomPaintEventHandler SpectrumAnalyzerCustomPaint;

        private T Get<T>([CallerMemberName] string name = null) => _values.TryGetValue(name, out var v) ? (T)v : default;

        private void Set<T>(T value, [CallerMemberName] string name = null)
        {
            _values[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public long Frequency { get => Get<long>(); set => Set(value); }
        public long CenterFrequency { get => Get<long>(); set => Set(value); }
        public int StepSize { get => Get<int>(); set => Set(value); }
        public bool SnapToGrid { get => Get<bool>(); set => Set(value); }
        public DetectorType DetectorType { get => Get<DetectorType>(); set => Set(value); }
        public WindowType FilterType { get => Get<WindowType>(); set => Set(value); }
        public int FilterBandwidth { get => Get<int>(); set => Set(value); }
        public int FilterOrder { get => Get<int>(); set => Set(value); }
        public bool FrequencyShiftEnabled { get => Get<bool>(); set => Set(value); }
        public long FrequencyShift { get => Get<long>(); set => Set(value); }
        public bool SquelchEnabled { get => Get<bool>(); set => Set(value); }
        public int SquelchThreshold { get => Get<int>(); set => Set(value); }
        public int CWShift { get => Get<int>(); set => Set(value); }
        public bool AudioIsMuted { get => Get<bool>(); set => Set(value); }
        public TuningStyle TuningStyle { get => Get<TuningStyle>(); set => Set(value); }
        public float TuningLimit { get => Get<float>(); set => Set(value); }
        public bool IsPlaying { get => Get<bool>(); private set => Set(value); }
        public string ThemeName { get => Get<string>(); set => Set(value); }
        public bool ThemeIsDark { get => Get<bool>(); set => Set(value); }
        public Color ThemeForeColor { get => Get<Color>(); set => Set(value); }
        public Color ThemeBackColor { get => Get<Color>(); set => Set(value); }
        public Color ThemePanelColor { get => Get<Color>(); set => Set(value); }
        /// <summary>
        /// TunableBandwidth and RFDisplayBandwidth are fixed here; in SDR# they follow the device's
        /// sample rate and the display zoom.
        /// </summary>
        public int TunableBandwidth => 200_000;
        public int RFDisplayBandwidth => 250_000;
        public int FFTResolution => 65_536;
        public float FFTOffset => 0;

        public void SetFrequency(long frequency, bool moveCenter)
        {
            // The centre moves with the frequency when asked to, always with the centre marker
            // style, and otherwise when the frequency leaves the part of the span that the
            // tuning limit allows.
            if (moveCenter || TuningStyle == TuningStyle.CenterMarker
                || Math.Abs(frequency - CenterFrequency) > TuningLimit * TunableBandwidth / 2)
            {
                CenterFrequency = frequency;
            }
            Frequency = frequency;
        }

        /// <summary>
        /// StartRadio only sets IsPlaying here; SDR# starts the receiving device and its audio.
        /// </summary>
        public void StartRadio() => IsPlaying = true;

        public void Perform() => InvalidateSpectrumGraphics();

        public void InvalidateSpectrumGraphics() => _spectrum?.Invalidate();

        public IEnumerable<ISharpPlugin> GetSharpPlugins() => _plugins;

        /// <summary>
        /// Fills the buffer with dB levels across the tunable span around the centre: the noise
        /// floor, and each carrier's level within a few kHz of its frequency.
        /// </summary>
        public void GetSpectrumSnapshot(float[] destArray, float scale, float offset)
        {
            // Levels come from the carrier file, not from a receiver as in SDR#: each carrier is a
            // flat block of bins up to CarrierHalfWidth either side of its frequency, at its
            // listed level over the NoiseFloor.
            var carriers = Carriers();
            double start = CenterFrequency - TunableBandwidth / 2.0;
            double binWidth = (double)TunableBandwidth / destArray.Length;
            for (var i = 0; i < destArray.Length; i++) destArray[i] = NoiseFloor;
            foreach (var carrier in carriers)
            {
                var first = (int)Math.Max(0, Math.Ceiling((carrier.Key - CarrierHalfWidth - start) / binWidth));
                var last = (int)Math.Min(destArray.Length - 1, Math.Floor((carrier.Key + CarrierHalfWidth - start) / binWidth));
                for (var i = first; i <= last; i++) destArray[i] = Math.Max(destArray[i], carrier.Value);
            }
            for (var i = 0; i < destArray.Length; i++) destArray[i] = destArray[i] * scale + offset;
        }

        /// <summary>
        /// The carrier list, one "frequency-in-Hz level-in-dB" pair a line (# starts a comment),
        /// read again whenever the file changes.
        /// </summary>
        private List<KeyValuePair<long, float>> Carriers()
        {
            var stamp = File.Exists(_carrierFile) ? File.GetLastWriteTimeUtc(_carrierFile) : DateTime.MinValue;
            if (stamp == _carrierStamp) return _carriers;
            var carriers = new List<KeyValuePair<long, float>>();
            if (stamp != DateTime.MinValue)
            {
                foreach (var line in File.ReadAllLines(_carrierFile))
                {
                    var fields = line.Split('#')[0].Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length >= 2
                        && long.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var freq)
                        && float.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var level))
                    {
                        carriers.Add(new KeyValuePair<long, float>(freq, level));
                    }
                }
            }
            _carrierStamp = stamp;
            return _carriers = carriers;
        }

        private void ShowTuning()
        {
            if (_tuning.InvokeRequired)
            {
                _tuning.BeginInvoke(new Action(ShowTuning));
                return;
            }
            _tuning.Text = string.Format(CultureInfo.InvariantCulture, "Centre {0:N0} Hz   Tuned {1:N0} Hz   {2}{3}",
                CenterFrequency, Frequency, DetectorType, IsPlaying ? "   playing" : string.Empty);
        }
    }
}
