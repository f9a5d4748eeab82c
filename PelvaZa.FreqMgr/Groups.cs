/*
 * Presents a dialog for editing the group list stored in the SQLite table Groups through a grid,
 * and writes the edits back. The constructor applies the passed theme and restores the saved
 * window size and location. Load then fills a DataTable through an adapter, binds it to the grid
 * and builds the adapter's write commands. Edits are saved each time the grid is validated and
 * again on closing, and each successful save raises GroupsUpdated. Deleting a group first removes
 * its rows in GroupFreq.
 */
#region Using Directives

using System.Drawing;
using System.Data.SQLite;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Radio;
using System;
using System.Linq;
using System.Data;
using System.ComponentModel;

#endregion Using Directives

namespace PelvaZa.FreqMgr
{
    /// <summary>
    /// Group Edit
    /// </summary>
    internal sealed class Groups : Form
    {
        #region Declarations

        private const string PluginDisplayName = "ᶠᵐˢ Frequency Manager+Scanner";
        /// <summary>
        /// Settings key under which Shared reads and writes this window's size and location.
        /// </summary>
        private const string ConfigKey = "GroupsWindow";

        private SQLiteDataAdapter _dataAdapter;
        private DataTable _dataTable;
        private BindingSource _bSource;

        private string _currThemeName;

        private ThemeData _themeData;

        private IContainer components;
        private DataGridView dgv;
        private Panel closePanel;
        private Button closeButton;

        /// <summary>
        /// Raised after a successful save and after a group's GroupFreq rows are deleted; the args
        /// carry no data.
        /// </summary>
        internal event EventHandler<GroupsUpdatedEventArgs> GroupsUpdated;

        public static string Copyright { get; } = "Copyright © Alex Sample 2022";

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        #endregion Declarations

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Groups"/> class.
        /// </summary>
        internal Groups(ThemeData theme)
        {
            // Must run first, because the grid and panel used below are created here.
            InitializeComponent();
            _themeData = theme;

            _currThemeName = theme.FmsThemeName;

            dgv.DefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.DefaultCellStyle.BackColor = theme.FmsBackColor;
            dgv.AlternatingRowsDefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = theme.FmsBackColor;
            // Replaces the designer's row header width of 51.
            dgv.RowHeadersWidth = 32;

            Shared.ChangeControlColors(this, Controls);
            Shared.ChangeFormColors(this, theme.FmsThemeName);
            Shared.SetButtonFocusColors(Controls);

            dgv.PerformLayout();

            // An empty size or location means nothing was saved, so the designer values stay; the
            // designer's Manual start position lets a restored Location take effect.
            Shared.GetWindowSettings(ConfigKey, out Size _configSize, out Point _configLocation);             // -V3147
            if (!_configSize.IsEmpty)
            {
                Size = _configSize;
            }
            if (!_configLocation.IsEmpty)
            {
                Location = _configLocation;
            }
        }

        #endregion Constructors

        #region Utility Methodss

        private bool SaveData()
        {
            // When SaveNames reports failure, false is returned without raising the event, and
            // GroupsFormClosing then cancels the close.
            if (!Shared.SaveNames(_dataAdapter, _dataTable, PluginDisplayName)) return false;

            // The event fires only after Update returns. If Update fails, listeners are not told.
            if (GroupsUpdated == null)
            {
                return true;
            }
            GroupsUpdated(this, new GroupsUpdatedEventArgs());
            return true;
        }

        internal void CloseGroups()
        {
            Close();
        }

        #endregion Utility Methods

        #region Events

        // Event Handers ==========================================================

        private void DgvKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Only acts when a row is selected; MultiSelect is off, so at most one row is
                // selected.
                case Keys.Delete when dgv.SelectedRows.Count > 0:
                    if (MessageBox.Show(dgv.SelectedRows[0].Cells["Name"].EditedFormattedValue + "\n\r" + "Are you sure you want to delete this Group?", PluginDisplayName + " Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    {
                        // Marking the key handled keeps the grid from removing the row when the
                        // user cancels.
                        e.Handled = true;
                        break;
                    }
                    // A row that was never saved has a null Id, which Convert.ToString turns into
                    // an empty string, so no GroupFreq rows can refer to it and the delete is
                    // skipped.
                    if (Convert.ToString(dgv.SelectedRows[0].Cells["Id"].Value) != string.Empty)
                    {
                        using var conn = Shared.GetSqlConnection();
                        using var cmd = new SQLiteCommand("delete from GroupFreq where GroupId = @groupId", conn);
                        cmd.Parameters.AddWithValue("@groupId", dgv.SelectedRows[0].Cells["Id"].Value);
                        // Only the links in GroupFreq are removed here; the Groups row itself
                        // leaves the DataTable through the grid's own Delete handling and reaches
                        // the database on the next SaveData.
                        cmd.ExecuteNonQuery();
                        GroupsUpdated?.Invoke(this, new GroupsUpdatedEventArgs());
                    }
                    break;
            }
        }

        private void GroupsLocationChanged(object sender, EventArgs e)
        {
            try
            {
                Shared.SaveWindowSettings(ConfigKey, Size, Location);
            }
            catch
            {
                // ignored
            }
        }

        private void GroupsSizeChanged(object sender, EventArgs e)
        {
            try
            {
                Shared.SaveWindowSettings(ConfigKey, Size, Location);
            }
            catch
            {
                // ignored
            }
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void GroupsResize(object sender, EventArgs e)
        {
            // The grid is docked to the top, so its height is set by hand to fill the space above
            // the close panel, e.g. a client height of 403 minus the 71-pixel panel gives 332.
            dgv.Height = ClientRectangle.Height - closePanel.Height;
        }

        private void GroupsFormClosing(object sender, FormClosingEventArgs e)
        {
            // A failed save keeps the form open so the edits are not lost; window settings are
            // saved only once the data is saved.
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
                // ignored
            }
        }

        private void DgvValidated(object sender, EventArgs e)
        {
            SaveData();
        }

        private void PaintButton(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void Groups_Shown(object sender, EventArgs e)
        {
            // Changing the size raises Resize after the form is shown, so GroupsResize fits the
            // grid to the real client area.
            SuspendLayout();
            Width += 1;
            Height += 1;
            // Back to the size it opened in, so the size saved on each change does not grow.
            Width -= 1;
            Height -= 1;
            ResumeLayout();
        }

        private void Groups_Load(object sender, EventArgs e)
        {
            // The adapter keeps this connection and uses it again when SaveNames writes the table
            // back.
            _dataAdapter = new SQLiteDataAdapter("select Id, Name from Groups order by Name", Shared.GetSqlConnection());

            _dataTable = new DataTable();
            _dataAdapter.Fill(_dataTable);

            _bSource = new BindingSource { DataSource = _dataTable };

            dgv.DataSource = _bSource;

            var idColumn = dgv.Columns["Id"];
            if (idColumn is not null)
            {
                idColumn.Visible = false;
            }

            var nameColumn = dgv.Columns["Name"];
            if (nameColumn is not null)
            {
                nameColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            }
            // Sorts the bound view by Name and shows the matching glyph, so the grid starts in the
            // same order the query returns.
            dgv.Sort(dgv.Columns["Name"], ListSortDirection.Ascending);
            nameColumn = dgv.Columns["Name"];
            if (nameColumn is not null)
            {
                nameColumn.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
            // Called only after sorting, so the row for entering a new name is kept with the data
            // already in its final order.
            Shared.KeepNewNameRow(dgv, _dataTable);

            // The builder attaches itself to the adapter and generates insert, update and delete
            // commands from the select, which the save relies on; it needs no further reference.
            var commandBuilder = new SQLiteCommandBuilder(_dataAdapter);

            // Attached here rather than in the designer, so the size and location restored in the
            // constructor do not trigger a settings write.
            SizeChanged += GroupsSizeChanged;
            LocationChanged += GroupsLocationChanged;
            dgv.KeyDown += DgvKeyDown;

            Shared.ChangeFormColors(this, _currThemeName);
            Shared.ChangeControlColors(this, Controls);
        }

        public void UpdateTheme(ThemeData theme)
        {
            // Each value is written both to the Shared statics used by the color helpers and to
            // this form's ThemeData, so later recoloring uses the new theme.
            Shared.FmsThemeIsDark   = theme.FmsThemeIsDark;
            _themeData.FmsThemeIsDark = theme.FmsThemeIsDark;

            Shared.FmsForeColor     = theme.FmsForeColor;
            _themeData.FmsForeColor   = theme.FmsForeColor;

            Shared.FmsBackColor     = theme.FmsBackColor;
            _themeData.FmsBackColor   = theme.FmsBackColor;

            Shared.FmsPanlColor     = theme.FmsPanlColor;
            _themeData.FmsPanlColor   = theme.FmsPanlColor;

            _currThemeName          = theme.FmsThemeName;
            _themeData.FmsThemeName = _currThemeName;

            dgv.DefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.DefaultCellStyle.BackColor = theme.FmsBackColor;
            dgv.AlternatingRowsDefaultCellStyle.ForeColor = theme.FmsForeColor;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = theme.FmsBackColor;

            // The grid cell colors are set above before the form and control colors are reapplied.
            Shared.ChangeFormColors(this, _currThemeName);
            Shared.ChangeControlColors(this, Controls);

            dgv.PerformLayout();
        }

        #endregion Events

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var alternatingCellStyle = new DataGridViewCellStyle();
            dgv = new DataGridView();
            closePanel = new Panel();
            closeButton = new Button();
            ((ISupportInitialize)dgv).BeginInit();
            closePanel.SuspendLayout();
            SuspendLayout();
            //
            // dgv
            //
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
            dgv.Validated += DgvValidated;
            //
            // closePanel
            //
            closePanel.BackColor = SystemColors.Control;
            closePanel.Controls.Add(closeButton);
            closePanel.Dock = DockStyle.Bottom;
            closePanel.Location = new Point(0, 332);
            closePanel.Margin = new Padding(4, 5, 4, 5);
            closePanel.Name = "closePanel";
            closePanel.Size = new Size(379, 71);
            closePanel.TabIndex = 1;
            //
            // closeButton
            //
            closeButton.Anchor = AnchorStyles.None;
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Location = new Point(140, 18);
            closeButton.Margin = new Padding(4, 5, 4, 5);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(100, 35);
            closeButton.TabIndex = 0;
            closeButton.Text = "Close";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += CloseButtonClick;
            closeButton.Paint += PaintButton;
            //
            // Groups
            //
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(379, 403);
            Controls.Add(closePanel);
            Controls.Add(dgv);
            Margin = new Padding(4, 5, 4, 5);
            Name = "Groups";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.Manual;
            Text = "ᶠᵐˢ Edit Groups";
            FormClosing += GroupsFormClosing;
            Load += Groups_Load;
            Shown += Groups_Shown;
            Resize += GroupsResize;
            ((ISupportInitialize)dgv).EndInit();
            closePanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion Designer

    }
}
