/*
 * A docked control that lists the scanner's decisions in an owner-drawn ListView. The constructor
 * restores the saved list font size, hooks drawing, subscribes to host theme changes and starts a
 * timer. On its first tick the timer searches the host's plugins for the frequency manager and
 * subscribes to its decision events. Those events are moved onto the UI thread and passed to
 * Shared, which updates the list. Theme colors are stored in static Shared fields, but they are
 * not applied to the controls until Load has run. The buttons erase the list, copy it as
 * fixed-width text, and shrink or grow the list font, saving the new size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using SDRSharp.Common;

namespace PelvaZa.ScannerDecisions
{
    [DesignTimeVisible(true)]
    [Category("PelvaZa")]
    [Description("Scanner Decisions Plugin")]
    public sealed partial class ScanDecisionsPanel : UserControl
    {
        #region Properties

        public static string Copyright { get; } = "Copyright © Sample Author 2022";

        public event EventHandler<EventArgs> CloseRequested;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;  // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        #endregion  //  Properties

        #region Member variables

        private const string PluginDisplayName = "ᶠᵐˢ Scanner Decisions";

        /// <summary>
        /// Created only when the host reports a ThemeForeColor change; a new pen is made on each
        /// such change.
        /// </summary>
        private Pen _dividerPen;
        /// <summary>
        /// Owned by this control: the font buttons create a replacement and dispose the previous
        /// instance.
        /// </summary>
        private Font _lvFont;
        private ISharpControl _controlInterface;

        private Timer _connectionTimer;

        // Color handling-related members
        private readonly ToolTip _copyResult = new ToolTip();
        private string _currThemeName = string.Empty;
        /// <summary>
        /// True until Load finishes, so theme-name changes that arrive earlier are only recorded,
        /// not applied.
        /// </summary>
        private bool _inLoadEvent = true;

        #endregion  // Member variables

        internal ScanDecisionsPanel(ISharpControl control)
        {
            InitializeComponent();
            // AutoSize keeps the designed height on .NET; Mono's shrinks the panel to its docked
            // children, which leaves the list no room.
            MinimumSize = new Size(0, Height);

            // The default is the control's own font size, written in invariant culture and parsed
            // the same way, so a saved "9.5" reads back as 9.5 whatever the locale. With nothing
            // saved and a 9pt font, "9" parses to 9.
            float lvFontSize = float.Parse(FmsConfig.GetStringSetting("ScanDecisionsFontSize",
                    Font.Size.ToString(System.Globalization.CultureInfo.InvariantCulture)), System.Globalization.CultureInfo.InvariantCulture);
            _lvFont = new Font(Font.FontFamily, lvFontSize);

            Shared.ScanDecInitialize(ref lv, _lvFont);
            lv.DrawItem += LvDrawItem;
            lv.DrawSubItem += LvDrawSubItem;

            _controlInterface = control;
            _controlInterface.PropertyChanged += ControlPropertyChanged;

            // Delays the plugin lookup by three seconds.
            _connectionTimer = new Timer { Interval = 3000 };
            _connectionTimer.Tick += ConnectionTick;
            _connectionTimer.Enabled = true;
        }

        private void ControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ThemeIsDark":
                    Shared.FmsThemeIsDark = _controlInterface.ThemeIsDark;
                    break;
                case "ThemeForeColor":
                    Shared.FmsForeColor = _controlInterface.ThemeForeColor;
                    _dividerPen = new Pen(Shared.FmsForeColor);
                    break;
                case "ThemeBackColor":
                    Shared.FmsBackColor = _controlInterface.ThemeBackColor;
                    break;
                case "ThemePanelColor":
                    Shared.FmsPanlColor = _controlInterface.ThemePanelColor;
                    break;
                case "ThemeName":
                    // A repeated notification for the current theme name does nothing.
                    if (_controlInterface.ThemeName == _currThemeName) { return; }
                    _currThemeName = _controlInterface.ThemeName;
                    if (!_inLoadEvent)
                    {
                        Shared.ChangeUserControlColors(this, _currThemeName);
                        Shared.ChangeControlColors(this, Controls);
                    }
                    break;
            }
        }

        private void UpdateListBox(object sender, DecisionEventArgs e)
        {
            // The scanner decides on a background task; the list is changed on its own thread.
            if (InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the scanner's thread does
                // not wait for the list to redraw.
                BeginInvoke(new Action(() => UpdateListBox(sender, e)));
                return;
            }
            Shared.ScanDecUpdateListBox(ref lv, e);
        }


        private void ConnectionTick(object sender, EventArgs e)
        {
            // Stopping and disposing the timer on the first tick makes this a single attempt; if
            // the plugin is missing or anything throws, nothing retries.
            _connectionTimer.Enabled = false;
            _connectionTimer.Dispose();

            try
            {
                foreach (ISharpPlugin plugin in _controlInterface.GetSharpPlugins())
                {
                    // The plugin is matched only by its exact display name.
                    if (plugin.DisplayName != "ᶠᵐˢ Frequency Manager+Scanner") { continue; }
                    // If Gui is not a FreqMgrPanel, the cast throws, and the catch below swallows
                    // it.
                    var freqMgrPanel = (FreqMgrPanel)plugin.Gui;
                    freqMgrPanel.DecisionEvent += UpdateListBox;
                    Clear();
                    return;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        internal void Clear()
        {
            lv.Items.Clear();
        }

        private void DecisionsEraseButtonClick(object sender, EventArgs e)
        {
            Clear();
        }

        private void DecisionsCopyButtonClick(object sender, EventArgs e)
        {
            // An empty list leaves the clipboard untouched.
            if (lv.Items.Count <= 0) { return; }
            string moveBuffer = string.Empty;
            var sb = new StringBuilder();
            foreach (ListViewItem item in lv.Items)
            {
                // Each line is exactly 80 characters: a "divider" row becomes 80 em dashes, and a
                // "data" row is padded or cut to 80, so "FM 101.5" gets 72 trailing spaces. Any
                // other tag repeats the previous line, or an empty line if it is first.
                switch (item.Tag.ToString())
                {
                    case "divider":
                        moveBuffer = new string('—', 80);
                        break;
                    case "data":
                        moveBuffer = item.Text.PadRight(80).Substring(0, 80);
                        break;
                }
                sb.AppendLine(moveBuffer);
            }
            try
            {
                // Clipboard access can throw while another process holds the clipboard; the
                // failure is ignored and no tooltip appears.
                Clipboard.SetText(sb.ToString());
                var button = (Control)sender;
                // The tooltip shows for two seconds, just right of the clicked button near the
                // bottom of the list area.
                _copyResult.Show("Copied OK", this, new Point(button.Left + button.Width + 5, listPanel.Height - 3), 2000);
            }
            catch
            {
                // ignored
            }
        }

        private void LvDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            Shared.ScanDecDrawItem(ref lv, _dividerPen, e);
        }

        private void LvDrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Subitems use the current list font and the shared theme foreground color.
            Shared.ScanDecDrawSubItem(ref lv, _lvFont, Shared.FmsForeColor, e);
        }

        private void CloseMenuItemClick(object sender, EventArgs e)
        {
            // Closing is left to whoever handles this event.
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        // ReSharper disable once InconsistentNaming
        private void FontSmallerClick(object sender, EventArgs e)
        {
            float lvSize = _lvFont.Size - 1;
            // The floor is 1pt: at 2pt the size drops to 1, but at 1pt the click is ignored.
            if (lvSize < 1) { return; }
            Font oldFont = _lvFont;
            _lvFont = new Font(lv.Font.FontFamily, lvSize);
            Shared.ScanDecFontSize(ref lv, lvSize);
            // The old font is disposed only after _lvFont points at its replacement.
            oldFont.Dispose();
            FmsConfig.SaveSetting("ScanDecisionsFontSize", lvSize);
        }

        // ReSharper disable once InconsistentNaming
        private void FontLargerClick(object sender, EventArgs e)
        {
            // Growth has no upper limit; every click adds 1pt and saves it.
            float lvSize = _lvFont.Size + 1;
            Font oldFont = _lvFont;
            _lvFont = new Font(lv.Font.FontFamily, lvSize);
            Shared.ScanDecFontSize(ref lv, lvSize);
            oldFont.Dispose();
            FmsConfig.SaveSetting("ScanDecisionsFontSize", lvSize);
        }




        private void DecisionsEraseButtonPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void DecisionsCopyButtonPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void FontSmallerPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void FontLargerPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void ScanDecisionsPanel_Load(object sender, EventArgs e)
        {
            // Applies the theme name recorded so far, then clears the flag so that later theme
            // changes are applied immediately.
            Shared.ChangeUserControlColors(this, _currThemeName);
            Shared.ChangeControlColors(this, Controls);  // Necessary only if we have additional background or foreground assets
            Shared.SetButtonFocusColors(Controls);

            _inLoadEvent = false;
        }
    }
}
