using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelvaZa.Common
{
    /// <summary>
    /// State and helpers shared by all the plug-ins. This part holds the theme: the colours the
    /// host reports, kept here by whichever panel hears them, and the painting that applies them.
    /// </summary>
    public static partial class Shared
    {
        public static string FmsThemeName { get; set; } = string.Empty;
        public static bool FmsThemeIsDark { get; set; }
        public static Color FmsForeColor { get; set; } = SystemColors.ControlText;
        public static Color FmsBackColor { get; set; } = SystemColors.Window;
        public static Color FmsPanlColor { get; set; } = SystemColors.Control;
        public static Color FmsDisabledColor => SystemColors.GrayText;

        public static void ChangeUserControlColors(UserControl userControl, string themeName)
        {
            FmsThemeName = themeName;
            userControl.BackColor = FmsPanlColor;
            userControl.ForeColor = FmsForeColor;
        }

        public static void ChangeFormColors(Form form, string themeName)
        {
            FmsThemeName = themeName;
            form.BackColor = FmsPanlColor;
            form.ForeColor = FmsForeColor;
        }

        /// <summary>
        /// Gives every control under the parent the theme's colours: entry fields and lists the
        /// back colour, everything else the panel colour.
        /// </summary>
        public static void ChangeControlColors(Control parent, Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                var isEntry = control is TextBoxBase || control is ComboBox || control is UpDownBase
                              || control is ListBox || control is ListView || control is DataGridView;
                control.BackColor = isEntry ? FmsBackColor : FmsPanlColor;
                control.ForeColor = FmsForeColor;
                if (control is DataGridView grid)
                {
                    grid.BackgroundColor = FmsBackColor;
                    grid.DefaultCellStyle.BackColor = FmsBackColor;
                    grid.DefaultCellStyle.ForeColor = FmsForeColor;
                }
                ChangeControlColors(control, control.Controls);
            }
        }

        /// <summary>Flat buttons show the theme's colours when the mouse is over or down on them.</summary>
        public static void SetButtonFocusColors(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is Button button && button.FlatStyle == FlatStyle.Flat)
                {
                    button.FlatAppearance.MouseOverBackColor = FmsBackColor;
                    button.FlatAppearance.MouseDownBackColor = FmsBackColor;
                }
                SetButtonFocusColors(control.Controls);
            }
        }

        /// <summary>True under Mono, whose WinForms some editors work around.</summary>
        public static bool IsMono { get; } = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Mono's grid cannot add a row to a bound table through its own new row: it throws inside
        /// OnUserAddedRow, and Return makes blank rows. Under Mono the table of names itself keeps
        /// one blank row at its end, unsorted (a sorted one edits other rows than those typed in),
        /// for the user to type a new name into.
        /// </summary>
        public static void KeepNewNameRow(DataGridView dgv, DataTable table)
        {
            if (!IsMono) return;
            dgv.AllowUserToAddRows = false;
            (dgv.DataSource as BindingSource)?.RemoveSort();
            dgv.Columns["Name"].SortMode = DataGridViewColumnSortMode.NotSortable;
            void AddBlankRow()
            {
                if (!table.Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Deleted && IsBlank(r))) table.Rows.Add();
            }
            AddBlankRow();
            dgv.CellValueChanged += (s, e) => dgv.BeginInvoke((Action)AddBlankRow);
        }

        /// <summary>The rows to save: all of them, less the blank row KeepNewNameRow keeps.</summary>
        public static DataRow[] NamedRows(DataTable table) =>
            table.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Deleted || !IsBlank(r)).ToArray();

        /// <summary>
        /// Writes the names' edits. An edit the database refuses is shown, stays in the window to be
        /// put right, and false is returned.
        /// </summary>
        public static bool SaveNames(System.Data.Common.DbDataAdapter adapter, DataTable table, string caption)
        {
            try
            {
                adapter.Update(NamedRows(table));
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("The changes could not be saved.  The error was: \n\r" + ex.Message,
                    $"{caption} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>A row without a name; an edit of it that Mono ends without typing leaves "".</summary>
        private static bool IsBlank(DataRow row) => string.IsNullOrEmpty(row["Name"] as string);

        /// <summary>Draws a flat button's border in the text colour, or grey while it is disabled.</summary>
        public static void PaintButton(object sender, PaintEventArgs e)
        {
            if (!(sender is Button button)) return;
            button.FlatAppearance.BorderSize = 0;
            ControlPaint.DrawBorder(e.Graphics, button.ClientRectangle,
                button.Enabled ? FmsForeColor : FmsDisabledColor, ButtonBorderStyle.Solid);
        }
    }
}
