/*
 * Shows an editable grid of the Service table, filled by a SQLite data adapter with an attached
 * command builder; grid edits are written back when the grid is validated or the window closes.
 * Delete on a selected row asks for confirmation, sets each Data record using that service name to
 * the unidentified text, raises RowDeleted, and then lets the grid drop the row for the next save.
 * Size and location are restored from stored settings under one key and saved again on every move,
 * resize and close. Theme colors come in through the constructor and UpdateTheme, the latter also
 * storing them in the static Shared settings.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using PelvaZa.Common;

namespace PelvaZa.FreqMgr
{
    internal sealed class Services : Form
    {
        /// <summary>
        /// Caption prefix for every message box here; also handed to SaveNames.
        /// </summary>
        private const string PluginDisplayName = "ᶠᵐˢ Frequency Manager+Scanner";
        /// <summary>
        /// Settings key for this window's geometry, distinct from the Protocols window key.
        /// </summary>
        private const string ConfigKey = "ServicesWindow";

        /// <summary>
        /// Filled once in the constructor; SaveData later pushes the pending inserts, edits and
        /// deletions in _dataTable back to Service through it.
        /// </summary>
        private readonly SQLiteDataAdapter _dataAdapter;
        private readonly DataTable _dataTable;
        private IContainer components;
        private DataGridView dgv;
        private Panel closePanel;
        private Button closeButton;
        /// <summary>
        /// Raised once Data rows naming the deleted service have been reset, before the grid
        /// removes the row.
        /// </summary>
        public event EventHandler<EventArgs> RowDeleted;
        public static string Copyright { get; } = "Copyright © Pat Sample 2022";
        /// <summary>
        /// Composited painting double-buffers the form and its children as one, reducing flicker
        /// while resizing.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;   // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        private string _currThemeName;
        private ThemeData _themeData = new ThemeData();
        internal Services(ThemeData theme)
        {
            InitializeComponent();

            // Nothing stored yields empty values and the designer geometry stays. A saved location
            // of exactly 0,0 is empty too and is ignored. Manual start position makes an assigned
            // Location take effect.
            Shared.GetWindowSettings(ConfigKey, out Size size, out Point location);
            if (!size.IsEmpty)
            {
                Size = size;
            }

            if (!location.IsEmpty)
            {
                Location = location;
            }

            // The adapter opens and closes this connection itself for Fill and Update.
            _dataAdapter = new SQLiteDataAdapter("select * from Service order by Name", Shared.GetSqlConnection());
            _dataTable = new DataTable();
            _dataAdapter.Fill(_dataTable);

            BindingSource bSource = new BindingSource
            {
                DataSource = _dataTable
            };
            dgv.DataSource = bSource;
            // Header clicks will not re-sort; the order is fixed by the one ascending sort on Name
            // below.
            var name = dgv.Columns["Name"];
            if (name != null)
            {
                name.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            dgv.Sort(dgv.Columns["Name"], ListSortDirection.Ascending);
            name = dgv.Columns["Name"];
            if (name != null)
            {
                name.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
            Shared.KeepNewNameRow(dgv, _dataTable);

            // The builder registers itself with the adapter and derives the write commands from
            // the select, so no reference needs to be kept.
            _ = new SQLiteCommandBuilder(_dataAdapter);
            // Subscribed after restoring geometry so the restore is not written straight back.
            SizeChanged += new EventHandler(this.ServicesSizeChanged);
            LocationChanged += new EventHandler(this.ServicesLocationChanged);

            dgv.KeyDown += DgvKeyDown;

            _currThemeName = theme.FmsThemeName;
            Shared.ChangeFormColors(this, theme.FmsThemeName);
            Shared.ChangeControlColors(this, Controls);
            Shared.SetButtonFocusColors(Controls);
            dgv.DefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.DefaultCellStyle.BackColor = theme.FmsBackColor;
            dgv.AlternatingRowsDefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = theme.FmsBackColor;
            // Narrower than the 51 from InitializeComponent.
            dgv.RowHeadersWidth = 32;
            dgv.PerformLayout();
        }

        private bool SaveData()
        {
            return Shared.SaveNames(_dataAdapter, _dataTable, PluginDisplayName);
        }

        internal void CloseServices()
        {
            Close();
        }        

        private void PaintButton(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }
        /// <summary>
        /// Leaving Handled unset lets the grid's own Delete handling remove the row from
        /// _dataTable, and the next SaveData deletes it from Service. EditedFormattedValue is the
        /// cell's displayed text, including an uncommitted edit.
        /// </summary>
        private void DgvKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || dgv.SelectedRows.Count == 0)
            {
                return;
            }

            // Cancel, or closing the dialog with its close box, marks the key handled so the grid
            // keeps the row.
            if (MessageBox.Show($"{dgv.SelectedRows[0].Cells["Name"].EditedFormattedValue}\n\r" +
                "Are you sure you want to delete this Service?", $"{PluginDisplayName} Warning",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                e.Handled = true;
                return;
            }

            // ******************************************************************************
            // Update each Service field that has this Service setting to the unidentified text
            // ******************************************************************************
            try
            {
                using SQLiteConnection connection = Shared.GetSqlConnection();
                using SQLiteCommand command = new SQLiteCommand("update Data set Service = @unid where Service = @name", connection);
                // No matching Data rows is still a success; the event is raised and the row is
                // removed.
                _ = command.Parameters.AddWithValue("@unid", Shared.UnidText);
                _ = command.Parameters.AddWithValue("@name", dgv.SelectedRows[0].Cells["Name"].EditedFormattedValue);
                _ = command.ExecuteNonQuery();
                RowDeleted?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception)
            {
                _ = MessageBox.Show($"An unknown error occurred and the Service could not be deleted.  Please try again later.",
                    $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The grid keeps the row, so the next save does not delete it either.
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Runs on every step of a drag; any failure is swallowed so moving shows no error.
        /// </summary>
        private void ServicesLocationChanged(object sender, EventArgs e)
        {
            try
            {
                Shared.SaveWindowSettings(ConfigKey, Size, Location);
            }
            catch
            {
            }
        }

        private void ServicesSizeChanged(object sender, EventArgs e)
        {
            try
            {
                Shared.SaveWindowSettings(ConfigKey, Size, Location);
            }
            catch
            {
            }
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Stretches the top-docked grid over the space above the Close panel. For example, a
        /// client height of 403 minus the 71-pixel panel gives 332.
        /// </summary>
        private void ServicesResize(object sender, EventArgs e)
        {
            dgv.Height = ClientRectangle.Height - closePanel.Height;
        }

        /// <summary>
        /// If saving fails, the close is cancelled and the edits remain; geometry is stored only
        /// after a successful save.
        /// </summary>
        private void ServicesFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!SaveData())
            {
                e.Cancel = true;
                return;
            }
            try
            {
                Shared.SaveWindowSettings(ConfigKey, Size, Location);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fires when focus leaves the grid, for example on clicking Close, so closing usually
        /// calls SaveData twice.
        /// </summary>
        private void DgvValidated(object sender, EventArgs e)
        {
            SaveData();
        }

        /// <summary>
        /// A one-pixel grow raises Resize after the window is shown, letting ServicesResize fit the
        /// grid to the restored size.
        /// </summary>
        private void Services_Shown(object sender, EventArgs e)
        {
            SuspendLayout();
            Width += 1;
            Height += 1;
            // Back to the size it opened in, so the size saved on each change does not grow.
            Width -= 1;
            Height -= 1;
            ResumeLayout();
        }

        /// <summary>
        /// Copies each color into the static Shared settings and _themeData, then recolors the
        /// form. SetButtonFocusColors and RowHeadersWidth are left as the constructor set them.
        /// </summary>
        public void UpdateTheme(ThemeData theme)
        {
            // This is called to perform realtime updates as user changes colors dynamically
            {
                Shared.FmsThemeIsDark = theme.FmsThemeIsDark;
                _themeData.FmsThemeIsDark = theme.FmsThemeIsDark;

                Shared.FmsForeColor = theme.FmsForeColor;
                _themeData.FmsForeColor = theme.FmsForeColor;

                Shared.FmsBackColor = theme.FmsBackColor;
                _themeData.FmsBackColor = theme.FmsBackColor;

                Shared.FmsPanlColor = theme.FmsPanlColor;
                _themeData.FmsPanlColor = theme.FmsPanlColor;

                _currThemeName = theme.FmsThemeName;
                _themeData.FmsThemeName = _currThemeName;

                Shared.ChangeFormColors(this, _currThemeName);
                Shared.ChangeControlColors(this, Controls);
                dgv.DefaultCellStyle.ForeColor = theme.FmsForeColor;
                dgv.DefaultCellStyle.BackColor = theme.FmsBackColor;
                dgv.AlternatingRowsDefaultCellStyle.ForeColor = theme.FmsForeColor;
                dgv.AlternatingRowsDefaultCellStyle.BackColor = theme.FmsBackColor;
                dgv.PerformLayout();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the top-docked grid and the bottom Close panel and hooks up their handlers.
        /// Copying rows to the clipboard omits header text. It must run before the constructor
        /// binds data to dgv.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
            dgv = new DataGridView();
            closePanel = new Panel();
            closeButton = new Button();
            ((ISupportInitialize)dgv).BeginInit();
            closePanel.SuspendLayout();
            SuspendLayout();

            dgv.AllowUserToResizeColumns = false;
            alternatingCellStyle.BackColor = SystemColors.ControlLight;
            dgv.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.BorderStyle = BorderStyle.None;
            dgv.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Dock = DockStyle.Top;
            dgv.Location = new Point(0, 0);
            dgv.Margin = new Padding(4, 5, 4, 5);
            dgv.MultiSelect = false;
            dgv.Name = "dgv";
            dgv.RowHeadersWidth = 51;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.Size = new Size(379, 334);
            dgv.StandardTab = true;
            dgv.TabIndex = 0;
            dgv.Validated += new EventHandler(DgvValidated);

            closePanel.BackColor = SystemColors.Control;
            closePanel.Controls.Add(closeButton);
            closePanel.Dock = DockStyle.Bottom;
            closePanel.Location = new Point(0, 332);
            closePanel.Margin = new Padding(4, 5, 4, 5);
            closePanel.Name = "closePanel";
            closePanel.Size = new Size(379, 71);
            closePanel.TabIndex = 3;

            closeButton.Anchor = AnchorStyles.None;
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Location = new Point(140, 18);
            closeButton.Margin = new Padding(4, 5, 4, 5);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(100, 35);
            closeButton.TabIndex = 2;
            closeButton.Text = "Close";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new EventHandler(CloseButtonClick);
            closeButton.Paint += new PaintEventHandler(PaintButton);

            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(379, 403);
            Controls.Add(closePanel);
            Controls.Add(dgv);
            Margin = new Padding(4, 5, 4, 5);
            Name = "Services";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.Manual;
            Text = "ᶠᵐˢ Edit Services";
            FormClosing += new FormClosingEventHandler(ServicesFormClosing);
            Shown += new EventHandler(Services_Shown);
            Resize += new EventHandler(ServicesResize);
            ((ISupportInitialize)dgv).EndInit();
            closePanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
