// Stand-in for SDR#'s plug-in API (SDRSharp.Common), which cannot be had here.
// Written from what the PelvaZa plug-ins call, and no more.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.Common
{
    public interface ISharpPlugin
    {
        string DisplayName { get; }
        UserControl Gui { get; }
        void Initialize(ISharpControl control);
        void Close();
    }

    public interface ICanLazyLoadGui
    {
        void LoadGui();
    }

    public interface IMustLoadGui
    {
        bool LoadNeeded { get; }
    }

    public interface ISupportStatus
    {
        bool IsActive { get; }
    }

    public interface ISharpControl : INotifyPropertyChanged
    {
        long Frequency { get; set; }
        long CenterFrequency { get; set; }
        int StepSize { get; set; }
        bool SnapToGrid { get; set; }
        DetectorType DetectorType { get; set; }
        WindowType FilterType { get; set; }
        int FilterBandwidth { get; set; }
        int FilterOrder { get; set; }
        bool FrequencyShiftEnabled { get; set; }
        long FrequencyShift { get; set; }
        bool SquelchEnabled { get; set; }
        int SquelchThreshold { get; set; }
        int CWShift { get; set; }
        bool AudioIsMuted { get; set; }
        TuningStyle TuningStyle { get; set; }
        float TuningLimit { get; set; }
        bool IsPlaying { get; }
        int TunableBandwidth { get; }
        int RFDisplayBandwidth { get; }
        int FFTResolution { get; }
        float FFTOffset { get; }
        string ThemeName { get; }
        bool ThemeIsDark { get; }
        Color ThemeForeColor { get; }
        Color ThemeBackColor { get; }
        Color ThemePanelColor { get; }

        event CustomPaintEventHandler SpectrumAnalyzerCustomPaint;

        void SetFrequency(long frequency, bool moveCenter);
        void StartRadio();
        void Perform();
        void InvalidateSpectrumGraphics();
        void GetSpectrumSnapshot(float[] destArray, float scale, float offset);
        IEnumerable<ISharpPlugin> GetSharpPlugins();
    }
}
