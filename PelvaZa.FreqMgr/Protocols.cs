/*
 * Shows an editable grid of the Protocol table, loaded through a SQLite data adapter whose command
 * builder writes grid edits back when the grid is validated or the window closes. Pressing Delete
 * on a selected row asks for confirmation, resets every Data record using that protocol name to
 * the unidentified text, and raises RowDeleted before the grid removes the row. Window size and
 * location are read from stored settings under one key and written back on every move, resize and
 * close. Theme colors arrive through the constructor and again through UpdateTheme, which also
 * pushes them into the static Shared settings.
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
    internal sealed class Protocols : Form
    {
        /// <summary>
        /// Caption prefix for every message box here, and also passed to SaveNames.
        /// </summary>
        private const string PluginDisplayName = "ᶠᵐˢ Frequency Manager+Scanner";
        /// <summary>
        /// Key under which Shared stores this window's size and location; Services uses its own
        /// key, so each window keeps separate geometry.
        /// </summary>
        private const string ConfigKey = "ProtocolsWindow";

        /// <summary>
        /// Filled once in the constructor; with the command builder attached, SaveData uses it to
        /// write the inserted, changed and deleted rows of _dataTable back to Protocol.
        /// </summary>
        private readonly SQLiteDataAdapter _dataAdapter;
        private readonly DataTable _dataTable;
        private IContainer components;
        private DataGridView dgv;
        private Panel closePanel;
        private Button closeButton;
        /// <summary>
        /// Raised after the Data rows naming the deleted protocol have been reset, while the grid
        /// still holds the row.
        /// </summary>
        public event EventHandler<EventArgs> RowDeleted;
        public static string Copyright { get; } = "Copyright © Pat Sample 2022";
        /// <summary>
        /// Composited painting double-buffers the form and its child controls together, which
        /// reduces flicker in the grid and the owner-painted button while resizing.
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
        internal Protocols(ThemeData theme)
        {
            InitializeComponent();

            // Empty values mean nothing is stored, so the designer size and position stay. A
            // stored location of exactly 0,0 also counts as empty and is skipped. StartPosition is
            // Manual, so an assigned Location is honored.
            Shared.GetWindowSettings(ConfigKey, out Size size, out Point location);
            if (!size.IsEmpty)
            {
                Size = size;
            }

            if (!location.IsEmpty)
            {
                Location = location;
            }

            // The adapter opens and closes this connection itself around Fill and later Update.
            _dataAdapter = new SQLiteDataAdapter("select * from Protocol order by Name", Shared.GetSqlConnection());
            _dataTable = new DataTable();
            _dataAdapter.Fill(_dataTable);

            BindingSource bSource = new BindingSource
            {
                DataSource = _dataTable
            };
            dgv.DataSource = bSource;
            // Header clicks will not re-sort; the single ascending sort below fixes the order by
            // Name.
            if (dgv.Columns["Name"] != null)
            {
                dgv.Columns["Name"].SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            dgv.Sort(dgv.Columns["Name"], ListSortDirection.Ascending);
            if (dgv.Columns["Name"] != null)
            {
                dgv.Columns["Name"].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
            Shared.KeepNewNameRow(dgv, _dataTable);

            // Constructing the builder attaches it to the adapter, which then derives INSERT,
            // UPDATE and DELETE commands from the select. No reference is kept because the adapter
            // holds it.
            _ = new SQLiteCommandBuilder(_dataAdapter);
            // Subscribed only after the stored geometry is applied, so restoring it does not
            // immediately write it back.
            SizeChanged += new EventHandler(this.ProtocolsSizeChanged);
            LocationChanged += new EventHandler(this.ProtocolsLocationChanged);

            dgv.KeyDown += DgvKeyDown;

            _currThemeName = theme.FmsThemeName;
            Shared.ChangeFormColors(this, theme.FmsThemeName);
            Shared.ChangeControlColors(this, Controls);
            Shared.SetButtonFocusColors(Controls);
            dgv.DefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.DefaultCellStyle.BackColor = theme.FmsBackColor;
            dgv.AlternatingRowsDefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = theme.FmsBackColor;
            // Narrower than the 51 set in InitializeComponent.
            dgv.RowHeadersWidth = 32;
            dgv.PerformLayout();
        }

        private bool SaveData()
        {
            return Shared.SaveNames(_dataAdapter, _dataTable, PluginDisplayName);
        }

        internal void CloseProtocols()
        {
            Close();
        }

        /// <summary>
        /// Returning without setting Handled lets the grid's own Delete handling remove the row
        /// from _dataTable, and the next SaveData deletes it from Protocol. EditedFormattedValue is
        /// the text currently shown in the cell, so an uncommitted edit is what gets shown and
        /// matched.
        /// </summary>
        private void DgvKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || dgv.SelectedRows.Count == 0)
            {
                return;
            }

            // OKCancel also returns Cancel when the dialog is closed with its close box; either
            // way the key is marked handled and the grid keeps the row.
            if (MessageBox.Show($"{dgv.SelectedRows[0].Cells["Name"].EditedFormattedValue}\n\r" +
                "Are you sure you want to delete this Protocol?", $"{PluginDisplayName} Warning",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                e.Handled = true;
                return;
            }

            // ******************************************************************************
            // Update each Protocol field that has this Protocol setting to the unidentified text
            // ******************************************************************************
            try
            {
                using SQLiteConnection connection = Shared.GetSqlConnection();
                using SQLiteCommand command = new SQLiteCommand("update Data set Protocol = @unid where Protocol = @name", connection);
                // Zero matching Data rows is not an error; RowDeleted is still raised and the row
                // still goes.
                _ = command.Parameters.AddWithValue("@unid", Shared.UnidText);
                _ = command.Parameters.AddWithValue("@name", dgv.SelectedRows[0].Cells["Name"].EditedFormattedValue);
                _ = command.ExecuteNonQuery();
                RowDeleted?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception)
            {
                _ = MessageBox.Show($"An unknown error occurred and the Protocol could not be deleted.  Please try again later.",
                    $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The grid keeps the row, so the next save does not delete it either.
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Fires for every step of a drag, so settings are written many times. Failures are
        /// swallowed so moving never shows an error.
        /// </summary>
        private void ProtocolsLocationChanged(object sender, EventArgs e)
        {
            try
            {
                Shared.SaveWindowSettings(ConfigKey, Size, Location);
            }
            catch
            {
            }
        }

        private void ProtocolsSizeChanged(object sender, EventArgs e)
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
        /// The grid is docked to the top with a fixed height, so it is stretched here to fill the
        /// space above the Close panel. With the designer client height 403 and panel height 71, it
        /// becomes 332.
        /// </summary>
        private void ProtocolsResize(object sender, EventArgs e)
        {
            dgv.Height = ClientRectangle.Height - closePanel.Height;
        }

        /// <summary>
        /// A failed save cancels the close so unsaved edits stay on screen. Geometry is saved only
        /// after the data save succeeds.
        /// </summary>
        private void ProtocolsFormClosing(object sender, FormClosingEventArgs e)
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
        /// Validation runs when focus leaves the grid, for example when Close is clicked, so a
        /// close usually reaches SaveData twice.
        /// </summary>
        private void DgvValidated(object sender, EventArgs e)
        {
            SaveData();
        }

        /// <summary>
        /// Growing by one pixel forces a Resize after the window appears, so ProtocolsResize fits
        /// the grid to the restored size.
        /// </summary>
        private void Protocols_Shown(object sender, EventArgs e)
        {
            SuspendLayout();
            Width += 1;
            Height += 1;
            // Back to the size it opened in, so the size saved on each change does not grow.
            Width -= 1;
            Height -= 1;
            ResumeLayout();
        }

        private void PaintButton(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        /// <summary>
        /// Writes each color into the static Shared settings and into _themeData, then recolors
        /// this form. Unlike the constructor, it does not call SetButtonFocusColors or change
        /// RowHeadersWidth.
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
        /// Builds the grid docked top and the Close panel docked bottom, and wires the validation,
        /// click, paint, closing, shown and resize handlers. The constructor calls it first, so dgv
        /// exists before data binding.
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
            Name = "Protocols";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.Manual;
            Text = "ᶠᵐˢ Edit Protocols";
            FormClosing += new FormClosingEventHandler(ProtocolsFormClosing);
            Shown += new EventHandler(Protocols_Shown);
            Resize += new EventHandler(ProtocolsResize);
            ((ISupportInitialize)dgv).EndInit();
            closePanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
