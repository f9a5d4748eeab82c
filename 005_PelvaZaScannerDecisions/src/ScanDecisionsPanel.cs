using System;
using System.Linq;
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
                // WS_EX_COMPOSITED paints the control and its children in one pass, which cuts
                // down flicker while rows are redrawn.
                cp.ExStyle |= 0x02000000;  // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        #endregion  //  Properties

        #region Member variables

        private const string PluginDisplayName = "ᶠᵐˢ Scanner Decisions";

        private Pen _dividerPen;
        private Font _lvFont;
        private ISharpControl _controlInterface;

        private Timer _connectionTimer;

        /// <summary>
        /// Shared by every panel instance because the update and draw helpers are static.
        /// </summary>
        private static bool _newRecord;

        // Color handling-related members
        private readonly ToolTip _copyResult = new ToolTip();
        private string _currThemeName = string.Empty;
        private bool _inLoadEvent = true;

        #endregion  // Member variables

        internal ScanDecisionsPanel(ISharpControl control)
        {
            InitializeComponent();

            // The saved size is stored as invariant-culture text, and the default is the control's
            // own font size written the same way.
            float lvFontSize = float.Parse(FmsConfig.GetStringSetting("ScanDecisionsFontSize",
                    Font.Size.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            _lvFont = new Font(Font.FontFamily, lvFontSize);

            ScanDecInitialize(ref lv, _lvFont);
            lv.DrawItem += LvDrawItem;
            lv.DrawSubItem += LvDrawSubItem;

            Disposed += ScanDecisionsPlugin_Disposed;

            _controlInterface = control;
            _controlInterface.PropertyChanged += ControlPropertyChanged;

            // Subscribing waits three seconds so the host has time to load the other plugins
            // first.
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
                    // The divider pen follows the theme fore colour; until this event fires, the
                    // pen is unset.
                    _dividerPen = new Pen(Shared.FmsForeColor);
                    break;
                case "ThemeBackColor":
                    Shared.FmsBackColor = _controlInterface.ThemeBackColor;
                    break;
                case "ThemePanelColor":
                    Shared.FmsPanlColor = _controlInterface.ThemePanelColor;
                    break;
                case "ThemeName":
                    // Recolouring happens only when the theme name really changes; during Load the
                    // colours are applied by the Load handler instead.
                    if (_controlInterface.ThemeName == _currThemeName) { return; }
                    _currThemeName = _controlInterface.ThemeName;
                    // Before Load the controls are not yet shown, so recolouring is left to
                    // ScanDecisionsPanel_Load.
                    if (!_inLoadEvent)
                    {
                        Shared.ChangeUserControlColors(this, _currThemeName);
                        Shared.ChangeControlColors(this, Controls);
                    }
                    break;
            }
        }

        private static void ScanDecisionsPlugin_Disposed(object sender, EventArgs e)
        {
        }

        private void UpdateListBox(object sender, DecisionEventArgs e)
        {
            ScanDecUpdateListBox(ref lv, e);
        }

        // This function needs to be 'static'
        // ReSharper disable once MemberCanBePrivate.Global
        public static void ScanDecUpdateListBox(ref ListView lv, DecisionEventArgs e)
        {
            // Any error while updating is swallowed, so a failed update drops that decision
            // without telling the scanner.
            try
            {
                lv.SuspendLayout();
                // The list is trimmed before the new rows are added, so it can reach 102 rows for
                // a moment, or 103 when a divider and a data row come in together.
                while (lv.Items.Count > 100)
                {
                    lv.Items.RemoveAt(0);
                }
                ListViewItem lvi;
                // A divider row comes before the first decision for each new frequency, and the
                // static flag then lets only the next data row show the frequency, so later
                // decisions for that frequency are listed with a blank frequency column.
                if (e.NewFreq)
                {
                    lvi = new ListViewItem(new[]
                        { string.Empty, string.Empty, string.Empty, string.Empty })
                    {
                        Tag = "divider"
                    };
                    lv.Items.Add(lvi);
                    _newRecord = true;
                }
                string freq = e.Freq.ToString("N0");
                if (!_newRecord) { freq = string.Empty; }
                lvi = new ListViewItem(new[] { string.Empty, freq, string.Empty, e.Decision })
                {
                    Tag = "data",
                    Text = $"{freq,10} {e.Decision}"  // For now 'Text' is used to hold the entire string for clipboard copy
                };
                _newRecord = false;
                lvi.ForeColor = Shared.FmsForeColor;
                lv.Items.Add(lvi);
                // Setting TopItem to the last row keeps the newest decision in view after each
                // add.
                lv.TopItem = lv.Items.Cast<ListViewItem>().LastOrDefault();
                lv.ResumeLayout();
                lv.Invalidate();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// This runs once: the timer is stopped and disposed on the first tick, and if the scanner
        /// plugin is not found then, the panel never subscribes later.
        /// </summary>
        private void ConnectionTick(object sender, EventArgs e)
        {
            _connectionTimer.Enabled = false;
            _connectionTimer.Dispose();

            try
            {
                foreach (ISharpPlugin plugin in _controlInterface.GetSharpPlugins())
                {
                    // The scanner plugin is found by its exact display name, so the name must
                    // match the string the scanner reports.
                    if (!(plugin.DisplayName == "ᶠᵐˢ Frequency Manager+Scanner")) { continue; }
                    var frqMgrPanel = (FreqMgrPanel)plugin.Gui;
                    frqMgrPanel.DecisionEvent += UpdateListBox;
                    // Rows added before the subscription are cleared once the panel is hooked to
                    // the scanner.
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
            if (lv.Items.Count <= 0) { return; }
            string moveBuffer = string.Empty;
            var sb = new StringBuilder();
            foreach (ListViewItem itm in lv.Items)
            {
                // Every row carries a Tag of "divider" or "data"; a row with any other tag would
                // repeat the previous line's text.
                switch (itm.Tag.ToString())
                {
                    case "divider":
                        moveBuffer = new string('—', 80);
                        break;
                    case "data":
                        // Each data line is padded or cut to exactly 80 characters, matching the
                        // width of the divider line.
                        moveBuffer = itm.Text.PadRight(80).Substring(0, 80);
                        break;
                }
                sb.AppendLine(moveBuffer);
            }
            try
            {
                Clipboard.SetText(sb.ToString());
                var snd = (Control)sender;
                // The tooltip is placed just to the right of the copy button and stays for two
                // seconds.
                _copyResult.Show("Copied OK", this, new Point(snd.Left + snd.Width + 5, listPanel.Height - 3), 2000);
            }
            catch
            {
                // ignored
            }
        }

        private void LvDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            ScanDecDrawItem(ref lv, _dividerPen, e);
        }

        private void LvDrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            ScanDecDrawSubItem(ref lv, _lvFont, Shared.FmsForeColor, e);
        }

        private void CloseMenuItemClick(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        // ReSharper disable once InconsistentNaming
        private void FontSmallerClick(object sender, EventArgs e)
        {
            float lvSize = _lvFont.Size - 1;
            // Sizes below 1 point are refused, so the smallest font is 1 point.
            if (lvSize < 1) { return; }
            _lvFont = new Font(lv.Font.FontFamily, lvSize);
            ScanDecFontSize(ref lv, lvSize);
            FmsConfig.SaveSetting("ScanDecisionsFontSize", lvSize);
        }

        // ReSharper disable once InconsistentNaming
        private void FontLargerClick(object sender, EventArgs e)
        {
            // There is no upper limit on the font size.
            float lvSize = _lvFont.Size + 1;
            _lvFont = new Font(lv.Font.FontFamily, lvSize);
            ScanDecFontSize(ref lv, lvSize);
            FmsConfig.SaveSetting("ScanDecisionsFontSize", lvSize);
        }

        // This function needs to be 'static'
        private static void ScanDecInitialize(ref ListView lv, Font font)

        {
            lv.Font = font;
            Graphics g = lv.CreateGraphics();
            // Column widths come from measured sample text, so they grow and shrink with the font.
            int firstWidth = (int)g.MeasureString("8", font).Width;
            int freqWidth = (int)g.MeasureString("8,888,888,888", font).Width;

            lv.OwnerDraw = true;
            lv.HeaderStyle = ColumnHeaderStyle.None;
            lv.FullRowSelect = true;
            lv.Columns.Add("first", firstWidth);
            lv.Columns.Add("freq", freqWidth, HorizontalAlignment.Right);
            lv.Columns.Add("space", firstWidth);
            // A width of -2 makes the last column fill the rest of the row.
            lv.Columns.Add("desc", -2);
            lv.View = View.Details;

            NativeMethods.EnableDoubleBuffer(lv);
        }

        // This function needs to be 'static'
        // ReSharper disable once MemberCanBePrivate.Global
        public static void ScanDecDrawItem(ref ListView lv, Pen dividerPen, DrawListViewItemEventArgs e)
        {
            try
            {
                switch (e.Item.Tag.ToString())
                {
                    case "data":
                        break;
                    case "divider":
                        // The divider line is drawn across the middle of its row, the full width
                        // of the list.
                        int divLineY = e.Bounds.Top + (e.Bounds.Height / 2);
                        e.Graphics.DrawLine(dividerPen, 0, divLineY, lv.Width, divLineY);
                        break;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        // This function needs to be 'static'
        // ReSharper disable once MemberCanBePrivate.Global
        public static void ScanDecDrawSubItem(ref ListView lv, Font font, Color foreColor, DrawListViewSubItemEventArgs e)
        {
            try
            {
                Rectangle r = e.Bounds;
                // The text rectangle is cut to one line of the current font so rows keep their
                // height when the size changes.
                r.Height = font.Height;
                var flags = new TextFormatFlags();
                switch (e.ColumnIndex)
                {
                    // Columns 0 and 2 only add spacing and are never drawn.
                    case 0:
                        return;
                    case 1:
                        flags = TextFormatFlags.Right;
                        break;
                    case 2:
                        return;
                    case 3:
                        flags = TextFormatFlags.NoClipping;
                        break;
                }
                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, font, r, foreColor, flags);
            }
            catch (Exception)
            {
                // ignored
            }
        }
        // This function needs to be 'static'
        // ReSharper disable once MemberCanBePrivate.Global
        public static void ScanDecFontSize(ref ListView lv, float newSize)
        {
            var newFont = new Font(lv.Font.FontFamily, newSize);
            lv.Font = newFont;
            Graphics g = lv.CreateGraphics();
            lv.Columns[0].Width = (int)g.MeasureString("8", newFont).Width;
            // After a resize the frequency column is measured with one more digit than at startup,
            // and the spacer column with five digits.
            lv.Columns[1].Width = (int)g.MeasureString("88,888,888,888", newFont).Width;
            lv.Columns[2].Width = (int)g.MeasureString("88888", newFont).Width;
            lv.Refresh();
            FmsConfig.SaveSetting("ScanDecisionsFontSize", newSize);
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
            Shared.ChangeUserControlColors(this, _currThemeName);
            Shared.ChangeControlColors(this, Controls);  // Necessary only if we have additional background or foreground assets
            Shared.SetButtonFocusColors(Controls);

            _inLoadEvent = false;
        }
    }
}
