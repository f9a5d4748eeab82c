/*
 * Lets the user type a center frequency and a tuned frequency in Hertz and apply both to the host
 * radio control. The constructor builds the controls and subscribes to the host's property
 * changes. The Load handler then copies the host's current frequencies and step size into the two
 * numeric boxes, applies theme colors and clears _inLoadEvent, after which theme-name changes
 * repaint at once. Host theme properties are mirrored into the static fields of Shared, and
 * step-size changes update both boxes. The button writes both values to the host with the tuning
 * style set to Free, then restores the previous style.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace PelvaZa.FreqEntry
{
    [DesignTimeVisible(false)]
    [Category("PelvaZa")]
    [Description("FreqEntry Panel")]
    public sealed partial class FreqEntryPanel : UserControl
    {
        public static string Copyright { get; } = "Copyright © Alex Sample 2022";
        private const string PluginDisplayName = "ᶠᵐˢ Frequency Entry";
        /// <summary>
        /// Each read takes the base window parameters and ORs one extra extended-style bit into
        /// them.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x02000000;
                return createParams;
            }
        }

        /// <summary>
        /// Holds the last theme name reported by the host, so repeated notifications of the same
        /// name can be ignored and Load can apply the right colors.
        /// </summary>
        private string _currThemeName = "";
        private readonly ISharpControl _controlInterface;
        /// <summary>
        /// Stays true until Load finishes. While it is true, ThemeName changes only record the
        /// name, because Load applies the colors itself.
        /// </summary>
        private bool _inLoadEvent = true;

        public FreqEntryPanel(ISharpControl control)
        {
            try
            {
                InitializeComponent();
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                _controlInterface = control;
                // The subscription is made before Load, so a theme reported early is still
                // recorded in _currThemeName.
                _controlInterface.PropertyChanged += ControlPropertyChanged;
                Load += FreqEntryPanelLoad;
                _inLoadEvent = true;
            }
            catch (Exception ex) 
            {
                frequencyNumericUpDown.Enabled = false;
                centerFreqNumericUpDown.Enabled = false;
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), 
                    PluginDisplayName + " Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void FreqEntryPanelLoad(object sender, EventArgs e)
        {
            try
            {
                // NumericUpDown throws when Value lies outside Minimum..Maximum, so the limits are
                // widened first and any long value from the host fits.
                frequencyNumericUpDown.Maximum = Decimal.MaxValue;
                frequencyNumericUpDown.Minimum = Decimal.MinValue;
                centerFreqNumericUpDown.Maximum = Decimal.MaxValue;
                centerFreqNumericUpDown.Minimum = Decimal.MinValue;
                
                frequencyNumericUpDown.Enabled = false;
                frequencyNumericUpDown.Value = _controlInterface.Frequency;
                frequencyNumericUpDown.Increment = _controlInterface.StepSize;
                frequencyNumericUpDown.Enabled = true;

                centerFreqNumericUpDown.Enabled = false;
                centerFreqNumericUpDown.Value = _controlInterface.CenterFrequency;
                centerFreqNumericUpDown.Increment = _controlInterface.StepSize;
                centerFreqNumericUpDown.Enabled = true;
                
                // Colors are applied after the values. _inLoadEvent is cleared last, so a later
                // ThemeName change repaints directly.
                Shared.ChangeUserControlColors(this, _currThemeName);
                Shared.ChangeControlColors(this, Controls);
                Shared.SetButtonFocusColors(Controls);
                _inLoadEvent = false;
            }
            catch (Exception ex) 
            {
                frequencyNumericUpDown.Enabled = false;
                centerFreqNumericUpDown.Enabled = false;
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), 
                    PluginDisplayName + " Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void ControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ThemeIsDark":
                    Shared.FmsThemeIsDark = _controlInterface.ThemeIsDark;
                    break;
                case "ThemeForeColor":
                    Shared.FmsForeColor = _controlInterface.ThemeForeColor;
                    break;
                case "ThemeBackColor":
                    Shared.FmsBackColor = _controlInterface.ThemeBackColor;
                    break;
                case "ThemePanelColor":
                    Shared.FmsPanlColor = _controlInterface.ThemePanelColor;
                    break;
                case "ThemeName":
                    // A repeated notification of the current theme name causes no repaint.
                    if (_controlInterface.ThemeName == _currThemeName)
                    {
                        break;
                    }
                    _currThemeName = _controlInterface.ThemeName;
                    if (_inLoadEvent) break;
                    Shared.ChangeUserControlColors(this, _currThemeName);
                    Shared.ChangeControlColors(this, Controls);
                    break;
                // The arrow keys and buttons on both boxes then step by the host's current step
                // size.
                case "StepSize":
                    frequencyNumericUpDown.Increment = _controlInterface.StepSize;
                    centerFreqNumericUpDown.Increment = _controlInterface.StepSize;
                    break;
            }
        }

        void SetFreqsPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        void CenterFreqNumericUpDownEnter(object sender, EventArgs e)
        {
            // Selecting the whole text on entry means typing replaces the old value instead of
            // inserting into it.
            centerFreqNumericUpDown.Select(0, centerFreqNumericUpDown.Text.Length);
        }

        void FrequencyNumericUpDownEnter(object sender, EventArgs e)
        {
            frequencyNumericUpDown.Select(0, frequencyNumericUpDown.Text.Length);
        }

        private void SetFrequenciesClick(object sender, EventArgs e)
        {
            // The host's tuning style is switched to Free only for the two writes. The finally
            // block restores it whether they succeed or overflow.
            TuningStyle style = _controlInterface.TuningStyle;
            _controlInterface.TuningStyle = TuningStyle.Free;
            try
            {
                // Convert.ToInt64 rounds fractions to nearest, ties to even (100.5 becomes 100),
                // and throws OverflowException outside the long range, which is reported.
                _controlInterface.CenterFrequency = Convert.ToInt64(centerFreqNumericUpDown.Value);
                // The center frequency is written first, then the tuned frequency.
                _controlInterface.SetFrequency(Convert.ToInt64(frequencyNumericUpDown.Value), false);
            }
            catch (OverflowException ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message,
                    PluginDisplayName + " Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                _controlInterface.TuningStyle = style;
            }
            // Moving focus away from both boxes means the next entry into either box raises Enter
            // again and reselects its text.
            instructionLabel.Focus();
        }
    }
}
