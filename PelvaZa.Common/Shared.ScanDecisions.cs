using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelvaZa.Common
{
    /// <summary>
    /// The scanner decision list's helpers, shared by every view of the decisions.
    /// </summary>
    public static partial class Shared
    {
        /// <summary>
        /// Shared by every panel instance because the update and draw helpers are static.
        /// </summary>
        private static bool _newRecord;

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
                lvi.ForeColor = FmsForeColor;
                lv.Items.Add(lvi);
                lv.ResumeLayout();
                // The newest decision is scrolled into view; the earlier ones stay while they fit.
                lvi.EnsureVisible();
                lv.Invalidate();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        // This function needs to be 'static'
        public static void ScanDecInitialize(ref ListView lv, Font font)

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
            // The list's earlier font was made for it by ScanDecInitialize or an earlier resize.
            Font oldFont = lv.Font;
            lv.Font = newFont;
            oldFont.Dispose();
            Graphics g = lv.CreateGraphics();
            lv.Columns[0].Width = (int)g.MeasureString("8", newFont).Width;
            // After a resize the frequency column is measured with one more digit than at startup,
            // and the spacer column with five digits.
            lv.Columns[1].Width = (int)g.MeasureString("88,888,888,888", newFont).Width;
            lv.Columns[2].Width = (int)g.MeasureString("88888", newFont).Width;
            lv.Refresh();
            FmsConfig.SaveSetting("ScanDecisionsFontSize", newSize);
        }
    }
}
