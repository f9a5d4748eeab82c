/*
 * Shows scan decisions raised by the owning FreqMgrPanel in an owner-drawn list view, with buttons
 * to erase, copy and close it and to change the text size. The constructor subscribes to the
 * panel's DecisionEvent, and each event is handed to Shared.ScanDecUpdateListBox. Item and
 * sub-item drawing is also delegated to Shared, using the window's current list font and divider
 * pen. SetColors creates the divider pen that drawing and Dispose use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PelvaZa.Common;

namespace PelvaZa.FreqMgr
{
    internal sealed partial class ScanDecisionsWindow : Form
    {
        public static string Copyright => "Copyright © Sample Author 2015-2017";

        internal string PluginPosition { get; set; }

        private Pen _dividerPen;

        private readonly FreqMgrPanel _parent;
        private Font _lvFont;

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // Adds a bit to the extended window style used when the form's handle is created;
                // OR-ing keeps the base styles.
                cp.ExStyle |= 0x2000000;
                return cp;
            }
        }

        private readonly ToolTip _copyResult = new ToolTip();
        internal ScanDecisionsWindow(FreqMgrPanel parent, float fontSize)
        {
            InitializeComponent();

            // The list font takes the form's font family at the caller's size, and the font
            // buttons later replace and dispose it.
            _lvFont = new Font(Font.FontFamily, fontSize);
            Shared.ScanDecInitialize(ref lv, _lvFont);
            lv.DrawItem += lv_DrawItem;
            lv.DrawSubItem += lv_DrawSubItem;

            _parent = parent;
            _parent.DecisionEvent += parent_DecisionEvent;
            Disposed += ScanDecisionsPlugin_Disposed;
        }

        private void ScanDecisionsPlugin_Disposed(object sender, EventArgs e)
        {
            // Detaching here keeps the parent panel from delivering decisions to a window that has
            // been disposed.
            _parent.DecisionEvent -= parent_DecisionEvent;
        }

        private void parent_DecisionEvent(object sender, DecisionEventArgs e)
        {
            UpdateListBox(e);
        }

        private void UpdateListBox(DecisionEventArgs e)
        {
            Shared.ScanDecUpdateListBox(ref lv, e);
        }

        internal void SetColors(string foreColor, string backColor)
        {
            var colConvert = new ColorConverter();
            // Colour values may arrive with or without a leading '#'.
            // Adding a second '#' would make ConvertFromString fail,
            // so a '#' is only added if it's not there.
            if (!foreColor.StartsWith("#"))
            {
                foreColor = "#" + foreColor;
            }
            if (!backColor.StartsWith("#"))
            {
                backColor = "#" + backColor;
            }
            lv.ForeColor = (Color)colConvert.ConvertFromString(foreColor);
            lv.BackColor = (Color)colConvert.ConvertFromString(backColor);
            // The button panel and the form take the list's colours. Setting the form's ForeColor
            // also fires the buttons' ForeColorChanged handlers, which put their text back to
            // ControlText.
            buttonPanel.BackColor = lv.BackColor;
            BackColor = lv.BackColor;
            ForeColor = lv.ForeColor;
            // Divider pen in the list's fore colour, used by lv_DrawItem and released in Dispose.
            _dividerPen = new Pen(lv.ForeColor);
        }

        private void decisionsEraseButton_Click(object sender, System.EventArgs e)
        {
            lv.Items.Clear();
        }

        private void decisionsCopyButton_Click(object sender, System.EventArgs e)
        {
            // An empty list copies nothing and shows no tooltip.
            if (lv.Items.Count <= 0)
            {
                return;
            }
            var data = string.Empty;
            var sb = new System.Text.StringBuilder();
            foreach (ListViewItem item in lv.Items)
            {
                if (item.Tag.ToString() == "divider")
                {
                    // Divider rows become 80 em dashes.
                    data = new string('\u2014', 80);
                }
                if (item.Tag.ToString() == "data")
                {
                    // Data rows use the item Name fixed at 80 characters: a 5-character name gets
                    // 75 trailing spaces, and a 100-character name loses its last 20.
                    data = item.Name.PadRight(80).Substring(0, 80);
                }
                sb.AppendLine(data);
            }
            // A clipboard failure is swallowed, so the tooltip appears only when the copy
            // succeeds.
            try
            {
                Clipboard.SetText(sb.ToString());
                var button = (Control)sender;
                // The tooltip appears 5 px to the right of the clicked button, near the bottom of
                // the list area, for 2000 ms.
                _copyResult.Show("Copied OK", this, new Point(button.Left + button.Width +5, listPanel.Height - 3), 2000);
            }
            catch
            {
                // ignored
            }
        }

        private void lv_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            Shared.ScanDecDrawItem(ref lv, _dividerPen, e);
        }

        private void lv_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // ForeColor here is the form's, which SetColors keeps equal to the list's.
            Shared.ScanDecDrawSubItem(ref lv, _lvFont, ForeColor, e);
        }

        private void decisionsEraseButton_ForeColorChanged(object sender, EventArgs e)
        {
            // The button keeps the system text colour whatever colour the form passes down.
            decisionsEraseButton.ForeColor = SystemColors.ControlText;
        }

        private void decisionsCopyButton_ForeColorChanged(object sender, EventArgs e)
        {
            decisionsCopyButton.ForeColor = SystemColors.ControlText;
        }

        private void decisionsCloseButton_ForeColorChanged(object sender, EventArgs e)
        {
            decisionsCloseButton.ForeColor = SystemColors.ControlText;
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        internal void CloseWindow()
        {
            Close();
        }

        private void fontSmaller_Click(object sender, EventArgs e)
        {
            var size = _lvFont.Size - 1;
            // The size never drops below 1 point: at 1 point the new size would be 0, so the
            // method returns unchanged; at 9 points it becomes 8.
            if (size < 1) return;
            var oldFont = _lvFont;
            _lvFont = new Font(lv.Font.FontFamily, size);
            Shared.ScanDecFontSize(ref lv, size);
            // The old font is released only after _lvFont holds its replacement and the new size
            // has been passed to Shared.
            oldFont.Dispose();
        }

        private void fontLarger_Click(object sender, EventArgs e)
        {
            // Each click adds one point, so 9 becomes 10.
            var size = _lvFont.Size + 1;
            var oldFont = _lvFont;
            _lvFont = new Font(lv.Font.FontFamily, size);
            Shared.ScanDecFontSize(ref lv, size);
            oldFont.Dispose();
        }

        private void fontSmaller_ForeColorChanged(object sender, EventArgs e)
        {
            fontSmaller.ForeColor = SystemColors.ControlText;
        }

        private void fontLarger_ForeColorChanged(object sender, EventArgs e)
        {
            fontLarger.ForeColor = SystemColors.ControlText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the divider pen made by SetColors.
                _dividerPen.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
