using System.Drawing;
using System.Windows.Forms;

namespace PelvaZa.Common
{
    /// <summary>A combo box that draws a one-pixel border in the theme's text colour.</summary>
    public class BorderedComboBox : ComboBox
    {
        private const int WmPaint = 0x000F;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != WmPaint || FlatStyle != FlatStyle.Flat) return;
            using (var g = Graphics.FromHwnd(Handle))
            using (var pen = new Pen(Enabled ? Shared.FmsForeColor : Shared.FmsDisabledColor))
            {
                g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
