/*
 * Shows every frequency record from the SQLite database in a grid that the user can filter, edit,
 * delete, flag and send to the radio. The constructor builds the grid columns and binds the group
 * list, BrowseLoad restores the window, and BrowseShown runs the first LoadDgv, which refills a
 * fresh _dataSet, rebinds the grid, reapplies the sort and the filter controls, and positions on a
 * frequency. Edits, deletes and flag changes write SQL first, then reload through LoadDgv and
 * raise StationEdited. Events from FreqMgrPanel keep the scan state and current frequency up to
 * date. In live-track mode, the panel can also move the selection and push added or changed rows
 * straight into the bound table.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using PelvaZa.Common;

namespace PelvaZa.FreqMgr
{
    public sealed partial class Browse : Form
    {
        /// <summary>
        /// Short alias for right alignment, used by PrepareDgv on the numeric columns and their
        /// headers.
        /// </summary>
        private const DataGridViewContentAlignment MiddleRight = DataGridViewContentAlignment.MiddleRight;
        /// <summary>
        /// Text of the item that means "no filter" in both combo boxes. ApplyFilters skips a combo
        /// whose text equals it, and the clear buttons and GroupsUpdated select it with
        /// FindStringExact.
        /// </summary>
        private const string NeitherText = "All";
        /// <summary>
        /// Appended to the title of every error box this window shows.
        /// </summary>
        private const string PluginDisplayName = "ᶠᵐˢ Frequency Manager+Scanner";
        private bool _isResizing;
        /// <summary>
        /// Copy of the panel's scanner state, set in the constructor and by
        /// FreqMgrScannerStateChanged. Together with _liveTrack it decides whether Edit, Delete,
        /// Refresh, Send and the context menu may act.
        /// </summary>
        private bool _isScanning;
        /// <summary>
        /// Starts true, so ApplyFilters does nothing until LoadGroupList has bound the group combo
        /// once. It is set again while the combo is rebound and while EditStationEdited raises
        /// StationEdited.
        /// </summary>
        private bool _loadingGroups = true;
        /// <summary>
        /// Its DoWork is PositionGridByFreqAndDesc. PositionGrid(freq, desc) starts it only when it
        /// is idle, so a request that arrives while it is busy is dropped.
        /// </summary>
        private readonly BackgroundWorker _positionGridByFreqAndDesc = new BackgroundWorker();
        /// <summary>
        /// The grid's rows live in Tables[0]. LoadDgv replaces the whole DataSet on every load, so
        /// a table, view or row taken from it is only valid until the next load.
        /// </summary>
        private DataSet _dataSet;
        private readonly FreqMgrPanel _freqMgrPanel;
        /// <summary>
        /// Frequency passed in by the caller. BrowseShown loads the grid and selects the row with
        /// this frequency.
        /// </summary>
        private readonly long _firstFreq;
        /// <summary>
        /// Mode names passed unchanged to every Edit dialog this window opens.
        /// </summary>
        private readonly string[] _modesList;
        /// <summary>
        /// Scratch list of RowFilter clauses, rebuilt by each ApplyFilters, with _filterCount as
        /// the next free slot. Ten slots match the most clauses ApplyFilters can add: one each for
        /// freq/desc, group and flags, plus seven text boxes.
        /// </summary>
        private string[] _filters;
        private int _filterCount;
        /// <summary>
        /// One instance reused for every send to the radio. SaveRowValues overwrites its fields and
        /// StationSelected hands out this same object.
        /// </summary>
        private readonly FreqRecord _selectedRecord = new FreqRecord();
        /// <summary>
        /// The Edit dialog that is open, mirrored in _freqMgrPanel.EditForm. Both are set to null
        /// when the dialog is cancelled, when a bulk edit ends and when the window closes.
        /// </summary>
        internal Edit EditForm;
        /// <summary>
        /// Last frequency reported by FreqChange, kept even when live track is off. Refresh reloads
        /// the grid positioned on it.
        /// </summary>
        private long _currFreq;
        private readonly SDRSharp.Common.ISharpControl _controlInterface;
        /// <summary>
        /// Row styles for flagged and ignored records. DgvCellFormatting assigns these shared
        /// objects to rows, so SetFlaggedColors and SetLockedColors recolor every such row at once.
        /// </summary>
        internal DataGridViewCellStyle FlaggedFreqFormat = new DataGridViewCellStyle();
        internal DataGridViewCellStyle LockedFreqFormat = new DataGridViewCellStyle();
        /// <summary>
        /// Replaced in the constructor by the grid's own DefaultCellStyle object, so changing its
        /// colors recolors the grid directly.
        /// </summary>
        internal DataGridViewCellStyle DefaultCellFormat = new DataGridViewCellStyle();
        private string _currThemeName;
        /// <summary>
        /// Serializes LoadDgv, the RowFilter change in ApplyFilters, both positioning methods and
        /// the teardown in BrowseFormClosing. Monitor locks are reentrant, so LoadDgv can call
        /// ApplyFilters and PositionGrid while it holds the lock.
        /// </summary>
        private readonly object _gridLocker = new object();
        /// <summary>
        /// Live-track mode, read from config in BrowseLoad and toggled and saved by LiveTrackClick.
        /// While it is off, FreqChanged, PositionGrid(freq, desc), GridRowAdd and GridRowUpdate do
        /// nothing.
        /// </summary>
        private bool _liveTrack;
        /// <summary>
        /// Button captions for the two live-track states. The "ON" text is also the designer
        /// default.
        /// </summary>
        private const string WmLiveTrackOn = "Live Track ON";
        private const string WmLiveTrackOff = "Live Track";
        private ThemeData _themeData = new ThemeData();
        /// <summary>
        /// Record of the last single-row edit. EditRows builds it from the grid and
        /// EditStationEdited replaces it with the record the Edit form reports.
        /// </summary>
        private FreqRecord _editRec;
        /// <summary>
        /// Configuration keys: the first holds the live-track flag, the second the window size and
        /// location.
        /// </summary>
        private const string LiveTrackConfigKey = "BrowseLiveTrack";
        private const string WindowConfigKey = "BrowseWindow";

        /// <summary>
        /// Read by WinForms when the window handle is created. The result starts from the base
        /// parameters, so the existing styles stay.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // ORs one extra extended-style bit onto the base value, leaving all other bits as
                // they were.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>
        /// Clears the row filter on the current table's default view, so the grid shows every
        /// loaded row again. The filter text boxes keep their text.
        /// </summary>
        private void ResetBrowseLiveFilter()
        {
            // Locks the DataSet object held at this moment. After a reload the field points to a
            // new object, and a new lock object.
            lock (_dataSet)
            {
                _dataSet.Tables[0].DefaultView.RowFilter = "";
            }
        }

        /// <summary>
        /// Setup order matters: controls first, then an empty table, the filter combos, the grid
        /// columns, the colors and the event hookups. Any exception is shown in a message box and
        /// the constructor still returns, leaving a partly set up window.
        /// </summary>
        internal Browse(long currFrq, FreqMgrPanel fm, string[] modesList, SDRSharp.Common.ISharpControl control,
            ThemeData theme)
        {
            try
            {
                InitializeComponent();
                _firstFreq = currFrq;
                _freqMgrPanel = fm;
                _modesList = modesList;
                _controlInterface = control;

                Shared.BuildStepSizeTable();

                // An empty table exists before the first LoadDgv, so code that locks _dataSet or reads
                // Tables[0] never meets null.
                _dataSet = new DataSet();
                _dataSet.Tables.Add(new DataTable());

                // Index 0 is "All", the first of the designer's three items.
                flagsFilter.SelectedIndex = 0;
                // Binds the group combo and ends with _loadingGroups false, so from here on
                // ApplyFilters is live.
                LoadGroupList();

                // The grid stays hidden until BrowseShown has loaded and positioned it. Meanwhile
                // the "Loading..." label shows.
                dgv.Visible = false;
                PrepareDgv();

                // Initial scan state. Later changes arrive through ScannerStateChanged.
                _isScanning = fm.IsScanning;

                // Row colors come from settings, with a system color as the default when a key is
                // missing.
                LockedFreqFormat.BackColor = FmsConfig.GetColorSetting("LockedFreqBackColor", SystemColors.ControlDark);
                LockedFreqFormat.ForeColor = FmsConfig.GetColorSetting("LockedFreqForeColor", SystemColors.ButtonHighlight);
                FlaggedFreqFormat.BackColor = FmsConfig.GetColorSetting("FlaggedFreqBackColor", SystemColors.Info);
                FlaggedFreqFormat.ForeColor = FmsConfig.GetColorSetting("FlaggedFreqForeColor", SystemColors.ControlText);

                // DefaultCellStyle is a reference type, so this is the grid's live style and not a
                // copy. The object made by the field initializer is dropped.
                DefaultCellFormat = dgv.DefaultCellStyle;
                DefaultCellFormat.ForeColor = theme.FmsForeColor;
                DefaultCellFormat.BackColor = theme.FmsBackColor;

                // These three handlers are removed again in BrowseClosing.
                _freqMgrPanel.ScannerStateChanged += FreqMgrScannerStateChanged;
                _freqMgrPanel.GroupsUpdated += GroupsUpdated;
                _freqMgrPanel.FreqChange += FreqChanged;
                _positionGridByFreqAndDesc.DoWork += PositionGridByFreqAndDesc;

                LocationChanged += BrowseLocationChanged;
                Closing += BrowseClosing;

                // The theme name and data are kept for UpdateTheme and for the Edit dialogs opened
                // later.
                _currThemeName = theme.FmsThemeName;
                _themeData = theme;
                // Applies the theme to the form and then to every control in its tree.
                // SetRbTabColors then overrides the colors of the tab strip.
                Shared.ChangeFormColors(this, _currThemeName);
                Shared.ChangeControlColors(this, Controls);
                SetRbTabColors();
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in Browse ctor: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        internal event EventHandler<StationEditedEventArgs> StationEdited;

        internal event EventHandler<StationSelectedEventArgs> StationSelected;

        /// <summary>
        /// Called by the panel on each frequency change. The value is always stored, and the grid
        /// only moves in live-track mode. With a description, rows must match both frequency and
        /// description. With an empty one, the first row with that frequency is chosen.
        /// </summary>
        private void FreqChanged(object sender, FreqMgrPanel.FreqChangeEventArgs e)
        {
            _currFreq = e.Frequency;
            if (!_liveTrack)
            {
                return;
            }

            // Only the exact empty string takes the frequency-only branch; a null description goes
            // to the first branch.
            if (e.Description != string.Empty)
            {
                var obj = new object[] { e.Frequency, e.Description };
                // Called directly, not through the worker, so a request is never dropped for being
                // busy. The array layout [frequency, description] must match what
                // PositionGridByFreqAndDesc unpacks.
                PositionGridByFreqAndDesc(this, new DoWorkEventArgs(obj));
            }
            else
            {
                PositionGrid(e.Frequency);
            }
        }

        /// <summary>
        /// Runs once, after the window is first displayed, so the loading label is visible while
        /// the data loads.
        /// </summary>
        private void BrowseShown(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            loadingLabel.Refresh();

            // Checking Filters and then Actions raises both CheckedChanged handlers in turn. The
            // Actions panel ends on top and enabled, and the Filters panel ends disabled behind
            // it.
            browseFiltersRB.Checked = true;
            browseActionsRB.Checked = true;

            // The height is set before loading, so the first PositionGrid scrolls within the final
            // grid size.
            dgv.Height = ClientRectangle.Height - controlsPanel.Height;
            LoadDgv(_firstFreq);
            System.Threading.Thread.Sleep(100);
            dgv.RowHeadersWidth = 32;
            dgv.PerformLayout();
            dgv.Select();
            dgv.Focus();
            System.Threading.Thread.Sleep(100);
            dgv.Visible = true;
            // Positions again now that the grid is visible, since scrolling a hidden grid may not
            // take effect.
            PositionGrid(_firstFreq);
            // Changing the width and setting it back raises SizeChanged twice, so
            // BrowseSizeChanged recenters the panels and recomputes the grid height.
            Width += 1;
            Width -= 1;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Restores the saved window, the live-track flag and the panel layout before the window is
        /// first shown. Errors go to a message box and the rest of the method is skipped.
        /// </summary>
        private void BrowseLoad(object sender, EventArgs e)
        {
            try
            {
                Shared.GetWindowSettings(WindowConfigKey, out var sz, out var loc);
                // The size is used only when both a size and a location were saved and both
                // coordinates are above -32000. The location is checked on its own below.
                if (!sz.IsEmpty && !loc.IsEmpty && loc.X > -32000 && loc.Y > -32000)
                {
                    Size = sz;
                }

                if (!loc.IsEmpty && loc.X > -32000 && loc.Y > -32000)
                {
                    Location = loc;
                }

                // A missing setting reads as false, so live track is off on the first run.
                _liveTrack = FmsConfig.GetBooleanSetting(LiveTrackConfigKey);
                if (_liveTrack)
                {
                    liveTrack.Text = WmLiveTrackOn;
                }
                else
                {
                    liveTrack.Text = WmLiveTrackOff;
                }

                // The group list is bound by now, so "All" can be found in it.
                groupFilter.SelectedIndex = groupFilter.FindStringExact(NeitherText);

                // Replaces the designer height of 386. From now on BrowseSizeChanged uses 145 when
                // it sizes the grid.
                controlsPanel.Height = 145;
                choicesPanel.Parent = controlsPanel;
                // Both panels get the width and top of the tab strip and sit under it in the same
                // place. BringToFront and the radio-button handlers decide which one is seen.
                ActionsPanel.Width = choicesPanel.Width;
                ActionsPanel.Top = choicesPanel.Top + choicesPanel.Height;
                ActionsPanel.BringToFront();

                FiltersPanel.Width = choicesPanel.Width;
                FiltersPanel.Top = choicesPanel.Top + choicesPanel.Height;
                Refresh();

                Shared.SetButtonFocusColors(Controls);

                controlsPanel.BringToFront();
                controlsPanel.Visible = true;
                controlsPanel.Refresh();

                // Centers the label horizontally with integer division. For example, a width of
                // 1070 and a label of 118 give 535 - 59 = 476.
                loadingLabel.Left = (Width / 2) - (loadingLabel.Width / 2);
                loadingLabel.Top = 100;
                loadingLabel.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in Browse Load: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Flips Flagged for every selected row that is not Ignored, all inside one transaction,
        /// then reloads and tries to restore the scroll position and selection. StationEdited is
        /// raised with null even when an error was shown.
        /// </summary>
        private void FlaggedMenuClick(object o, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                return;
            }

            dgv.SuspendLayout();
            try
            {
                var saveScroll = dgv.FirstDisplayedScrollingRowIndex;
                // The first selected row's frequency is where LoadDgv positions the reloaded grid.
                var saveFreq = Convert.ToInt64(dgv.SelectedRows[0].Cells["Frequency"].Value);
                int saveRowIndex;
                using (var conn = Shared.GetSqlConnection())
                {
                    using (var trans = conn.BeginTransaction())
                    {
                        saveRowIndex = dgv.SelectedRows[0].Index;
                        foreach (DataGridViewRow row in dgv.SelectedRows)
                        {
                            // An ignored record is left unchanged, so a record never ends up both
                            // flagged and ignored through this menu.
                            if (Convert.ToInt64(row.Cells["Locked"].Value) == 1)
                            {
                                continue;
                            }

                            var sql = new SQLiteCommand("update data set flagged = @flagged where Id = @freqId", conn);
                            // 0 becomes 1, and any other stored value becomes 0. For example, a
                            // flagged row (1) is written back as 0.
                            var checkState = (Convert.ToInt64(row.Cells["Flagged"].Value) == 0) ? 1 : 0;
                            sql.Parameters.AddWithValue("@flagged", checkState);
                            sql.Parameters.AddWithValue("@freqId", Convert.ToInt32(row.Cells["Id"].Value));
                            sql.ExecuteNonQuery();
                        }

                        trans.Commit();
                    }
                }

                // Reloading reapplies the saved sort and the filter controls. Under a "Flagged"
                // filter, a row that was just unflagged therefore disappears.
                LoadDgv(saveFreq);

                // The saved index and scroll position refer to the old row list. They are
                // reapplied as numbers, not by record.
                if (dgv.Rows.Count > 0)
                {
                    dgv.FirstDisplayedScrollingRowIndex = saveScroll;
                    dgv.ClearSelection();
                    try
                    {
                        dgv.Rows[saveRowIndex].Selected = true;
                    }
                    catch (Exception)
                    {
                        // Used when the saved index is now past the end, for example after the
                        // filter dropped rows. A failure here goes to the outer catch and its
                        // message box.
                        dgv.Rows[saveScroll].Selected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in FlaggedMenuClick: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Runs after the catch, so layout is resumed even when the update failed.
            dgv.ResumeLayout(true);
            // null tells listeners that flags changed, without naming one record.
            StationEdited?.Invoke(this, new StationEditedEventArgs(null));
        }

        /// <summary>
        /// Mirror of FlaggedMenuClick for the Locked column, shown to the user as "Ignored".
        /// Flagged rows are skipped, and a failed fallback selection is ignored quietly.
        /// </summary>
        private void LockedMenuClick(object o, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                return;
            }

            dgv.SuspendLayout();
            try
            {
                var saveScroll = dgv.FirstDisplayedScrollingRowIndex;
                var saveFreq = Convert.ToInt64(dgv.SelectedRows[0].Cells["Frequency"].Value);
                int saveRowIndex;
                using (var conn = Shared.GetSqlConnection())
                {
                    using (var trans = conn.BeginTransaction())
                    {
                        saveRowIndex = dgv.SelectedRows[0].Index;
                        foreach (DataGridViewRow row in dgv.SelectedRows)
                        {
                            // A flagged record is left unchanged, so Ignored and Flagged stay
                            // mutually exclusive through this menu.
                            if (Convert.ToInt64(row.Cells["Flagged"].Value) == 1)
                            {
                                continue;
                            }

                            var sql = new SQLiteCommand("update data set locked = @locked where Id = @freqId", conn);
                            // 0 becomes 1 and anything else becomes 0, as with Flagged.
                            var checkState = (Convert.ToInt64(row.Cells["Locked"].Value) == 0) ? 1 : 0;
                            sql.Parameters.AddWithValue("@locked", checkState);
                            sql.Parameters.AddWithValue("@freqId", Convert.ToInt32(row.Cells["Id"].Value));
                            sql.ExecuteNonQuery();
                        }

                        trans.Commit();
                    }
                }

                LoadDgv(saveFreq);

                if (dgv.Rows.Count > 0)
                {
                    try
                    {
                        // Here the scroll restore is inside the try too, so an out-of-range scroll
                        // index also falls through to the fallback.
                        dgv.FirstDisplayedScrollingRowIndex = saveScroll;
                        dgv.ClearSelection();
                        dgv.Rows[saveRowIndex].Selected = true;
                    }
                    catch (Exception)
                    {
                        try
                        {
                            dgv.Rows[saveScroll].Selected = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in IgnoredMenuClick: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            dgv.ResumeLayout(true);

            StationEdited?.Invoke(this, new StationEditedEventArgs(null));
        }

        /// <summary>
        /// Tears down before the window goes away. It clears the edit-form references, detaches
        /// from the panel, writes the column layout to a file next to the assembly, and finally
        /// clears the panel's reference to this window.
        /// </summary>
        private void BrowseClosing(object sender, CancelEventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            EditForm = null;
            _freqMgrPanel.EditForm = null;
            // The panel lives on, so it no longer calls this closed window.
            _freqMgrPanel.ScannerStateChanged -= FreqMgrScannerStateChanged;
            _freqMgrPanel.GroupsUpdated -= GroupsUpdated;
            _freqMgrPanel.FreqChange -= FreqChanged;
            // Taken as a list first, so the file is written from plain values rather than from
            // live grid columns.
            var cols = dgv.Columns.Cast<DataGridViewColumn>().Select(c => new ColInfo
            {
                Name = c.Name,
                Index = c.DisplayIndex,
                Width = c.Width
            }).ToList();

            try
            {
                var columnFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                 @"\PelvaZa.FreqMgr.Browse.dat";
                // Removed first, so a failed write leaves no old layout behind.
                if (File.Exists(columnFile))
                {
                    File.Delete(columnFile);
                }

                var sb = new StringBuilder();
                foreach (var col in cols)
                {
                    // For example "Description,2,300". AppendLine adds a second line break, so
                    // entries are separated by blank lines, and GetColumnSettings skips those.
                    var line = $"{col.Name},{col.Index},{col.Width}" + Environment.NewLine;
                    sb.AppendLine(line);
                }

                // The using declaration disposes the writer at the end of the try block, which
                // flushes the text to the file.
                using var outFile = new StreamWriter(columnFile);
                outFile.Write(sb.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in Saving Your Column Settings: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Reached even when saving failed, because the catch above only reports.
            _freqMgrPanel.BrowseForm = null;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Applies the layout saved when the window closed, one "Name,DisplayIndex,Width" entry per
        /// line. Before the first close there is no file, and the default layout stays. A line
        /// that cannot be applied ends the loop in the catch. Entries already applied stay.
        /// </summary>
        private void GetColumnSettings()
        {
            try
            {
                var columnFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                 @"\PelvaZa.FreqMgr.Browse.dat";
                if (!File.Exists(columnFile)) return;

                // Applied from the leftmost place on, so each column moved into its place no
                // longer shifts one already placed.
                foreach (var line in File.ReadAllLines(columnFile).Where(l => l.Length > 0).OrderBy(l => Convert.ToInt32(l.Split(',')[1])))
                {
                    // For example "Description,2,300" moves the Description column to display
                    // position 2 and sets its width to 300. Names refer to the column Name set in
                    // PrepareDgv.
                    var vals = line.Split(',');
                    dgv.Columns[vals[0]].DisplayIndex = Convert.ToInt32(vals[1]);
                    dgv.Columns[vals[0]].Width = Convert.ToInt32(vals[2]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    @"Error in Loading Your Browse column Settings. Default settings will be used. " + ex.Message +
                    "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saved on every move under the same key that BrowseLoad reads. BrowseFormClosing saves
        /// once more on close.
        /// </summary>
        private void BrowseLocationChanged(object sender, EventArgs e)
        {
            Shared.SaveWindowSettings(WindowConfigKey, Size, Location);
        }

        /// <summary>
        /// Acts only on a single selected row. Its values are copied into the reused _selectedRecord, and
        /// StationSelected receives that same instance every time.
        /// </summary>
        private void DgvDoubleClick(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid is empty, and a multi-row selection is refused.
            if ((dgv.CurrentRow == null) || dgv.CurrentRow.Index <= -1 || (dgv.SelectedRows.Count > 1))
            {
                return;
            }

            // If copying the row fails, the error box has already been shown and no event is
            // raised.
            if (!SaveRowValues()) return;
            StationSelected?.Invoke(this, new StationSelectedEventArgs(_selectedRecord));
        }

        /// <summary>
        /// Runs for each cell as it is painted. It picks the row style from the hidden Locked and
        /// Flagged values and rewrites the displayed value of a few columns. Underlying data is
        /// never changed.
        /// </summary>
        private void DgvCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                var col = dgv.Columns[e.ColumnIndex].Name;
                try
                {
                    // Convert.ToBoolean turns a stored 1 into true. A DBNull value throws, and the
                    // inner catch skips the styling.
                    if (Convert.ToBoolean(dgv.Rows[e.RowIndex].Cells["Locked"].Value))
                    {
                        dgv.Rows[e.RowIndex].DefaultCellStyle = LockedFreqFormat;
                    }

                    // Checked after Locked, so a row marked both would show the flagged colors.
                    if (Convert.ToBoolean(dgv.Rows[e.RowIndex].Cells["Flagged"].Value))
                    {
                        dgv.Rows[e.RowIndex].DefaultCellStyle = FlaggedFreqFormat;
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                // Stored 0/1 flags show as blank or "Yes". For example, "1" shows "Yes" and "0"
                // shows an empty cell.
                if (col == @"Squelch Enabled" || col == @"Shift Enabled" || col == @"Heard")
                {
                    try
                    {
                        // A null value throws here, the catch ignores it, and the cell shows its
                        // raw value.
                        var val = e.Value.ToString();
                        if (val == "0" || string.IsNullOrEmpty(val))
                        {
                            e.Value = string.Empty;
                        }
                        else
                        {
                            e.Value = "Yes";
                        }
                    }
                    catch
                    {
                        // ignored
                    }

                    return;
                }

                if (col == @"Power")
                {
                    try
                    {
                        // A power of 0 is shown as blank. A non-numeric value throws and is left
                        // as it is.
                        if (Convert.ToInt32(e.Value) == 0)
                        {
                            e.Value = string.Empty;
                        }
                    }
                    catch
                    {
                        // ignored
                    }

                    return;
                }

                // Every column other than those handled above is shown unchanged.
                if (col != "Last Update")
                {
                    return;
                }

                if (!string.IsNullOrEmpty(e.Value.ToString()))
                {
                    // The query returns text from SQLite's DateTime(), in the form "YYYY-MM-DD
                    // HH:MM:SS". Converting it with the current culture lets the cell show a date
                    // value.
                    e.Value = Convert.ToDateTime(e.Value);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in DGVCellFormatting: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Works only with exactly one row selected, and not while scanning in live-track mode.
        /// DgvDoubleClick checks the selection again and raises StationSelected.
        /// </summary>
        private void SendToRadioButtonClick(object sender, EventArgs e)
        {
            // The non-short-circuit & gives the same result as && on two bools.
            if (_isScanning & _liveTrack)
            {
                return;
            }

            if (dgv.SelectedRows.Count != 1)
            {
                return;
            }
            DgvDoubleClick(new object(), EventArgs.Empty);
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shared by the Delete button, the context menu and the Delete key. After confirmation it
        /// removes each selected record and its group and schedule links in one transaction, then
        /// reloads the grid.
        /// </summary>
        private void DeleteButtonClick(object sender, EventArgs e)
        {
            // Moves focus off the grid to the Actions panel.
            ActionsPanel.Focus();
            if (_isScanning && _liveTrack)
            {
                return;
            }

            try
            {
                if (dgv.SelectedRows.Count <= 0)
                {
                    return;
                }

                var saveFreq = Convert.ToInt64(dgv.SelectedRows[0].Cells["Frequency"].Value);
                var id = Convert.ToInt64(dgv.SelectedRows[0].Cells["Id"].Value);
                var saveScroll = dgv.FirstDisplayedScrollingRowIndex;
                var saveRowIndex = dgv.SelectedRows[0].Index;
                // Only the first selected row's Id is checked. A non-positive Id there cancels the
                // whole delete.
                if (id <= 0)
                {
                    return;
                }

                DialogResult dr;
                if (dgv.SelectedRows.Count == 1)
                {
                    // EditedFormattedValue uses the column's N0 format, so 145500000 is shown as
                    // "145,500,000Hz" under a culture that uses commas.
                    dr = MessageBox.Show(
                        $"{dgv.SelectedRows[0].Cells["Frequency"].EditedFormattedValue}Hz\n\r" +
                        $"{dgv.SelectedRows[0].Cells["Description"].Value}\n\r\n\r" +
                        @"Are you sure you want to delete this Frequency?",
                        @"Delete Frequency", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
                else
                {
                    dr = MessageBox.Show($"DELETE  {dgv.SelectedRows.Count}  FREQUENCIES\n\r\n\r" +
                                         @"Are you sure you want to delete these Frequencies?",
                        @"Delete Frequencies", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }

                if (dr != DialogResult.OK)
                {
                    return;
                }

                using (var conn = Shared.GetSqlConnection())
                {
                    using (var trans = conn.BeginTransaction())
                    {
                        // For each record: the data row, its GroupFreq links and its
                        // ScheduleDetails rows. All are committed together after the loop, or none
                        // are if an exception skips the Commit.
                        foreach (DataGridViewRow row in dgv.SelectedRows)
                        {
                            var sql = new SQLiteCommand("delete from Data where Id = @id", conn);
                            var rowId = Convert.ToInt64(row.Cells["Id"].Value);
                            sql.Parameters.AddWithValue("@id", rowId);
                            sql.ExecuteNonQuery();
                            sql = new SQLiteCommand("delete from GroupFreq where freqId = @id", conn);
                            sql.Parameters.AddWithValue("@id", rowId);
                            sql.ExecuteNonQuery();
                            sql = new SQLiteCommand("delete from ScheduleDetails where FreqId = @id", conn);
                            sql.Parameters.AddWithValue("@id", rowId);
                            sql.ExecuteNonQuery();
                        }

                        trans.Commit();
                        // Closed inside the using blocks, before the transaction and connection
                        // are disposed.
                        conn.Close();
                    }
                }

                LoadDgv(saveFreq);

                // The scroll is restored only when it was not at the top. With a saved scroll of
                // 0, the position chosen by LoadDgv's PositionGrid stays.
                if ((dgv.Rows.Count > 0) && (saveScroll > 0))
                {
                    try
                    {
                        dgv.FirstDisplayedScrollingRowIndex = saveScroll;
                        dgv.Rows[saveRowIndex].Selected = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                // null tells listeners that records were deleted, without naming one.
                StationEdited?.Invoke(this, new StationEditedEventArgs(null));
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    @"Error in Browse DeleteButtonClick: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ApplyFilterClick(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        /// <summary>
        /// Each single-field clear button only empties its control. The grid keeps the old filter
        /// until Apply Filters is clicked or LoadDgv reapplies the controls.
        /// </summary>
        private void ClearFreqFilterClick(object sender, EventArgs e)
        {
            freqFilter.Text = string.Empty;
        }

        /// <summary>
        /// Shows every loaded row again and resets all filter controls to empty or "All". It then
        /// positions the grid on the panel's current frequency.
        /// </summary>
        private void ClearFilters()
        {
            try
            {
                #region ResetBrowseLiveFilter

                ResetBrowseLiveFilter();
                if (_dataSet != null)
                {
                    lock (_dataSet)
                    {
                        _dataSet.Tables[0].DefaultView.RowFilter = "";
                    }
                }

                #endregion

                freqFilter.Text = string.Empty;
                cityFilter.Text = string.Empty;
                countryFilter.Text = string.Empty;
                languageFilter.Text = string.Empty;
                targetFilter.Text = string.Empty;
                daysFilter.Text = string.Empty;
                startTimeFilter.Text = string.Empty;
                groupFilter.SelectedIndex = groupFilter.FindStringExact(NeitherText);
                flagsFilter.SelectedIndex = flagsFilter.FindStringExact(NeitherText);
                sourceFilter.Text = string.Empty;

                // After the filter is cleared, the count is the full number of loaded records.
                SetWindowText(dgv.RowCount);

                // With nothing loaded there is no row to position on.
                if (dgv.RowCount == 0)
                {
                    return;
                }

                dgv.ClearSelection();
                PositionGrid(_freqMgrPanel.CurrFreq);
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in Browse ClearFilters: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clears the grid selection only in live-track mode. Any exception is swallowed.
        /// </summary>
        internal void DeselectCurrentRow()
        {
            try
            {
                if ((!_liveTrack) || (dgv.SelectedRows.Count <= 0))
                {
                    return;
                }

                dgv.ClearSelection();
            }
            catch (Exception)
            {
                /* ignore */
            }
        }

        /// <summary>
        /// Blocked while scanning in live-track mode. Focus moves to the Actions panel before the
        /// dialog opens.
        /// </summary>
        private void EditButtonClick(object sender, EventArgs e)
        {
            ActionsPanel.Focus();
            if (_isScanning && _liveTrack)
            {
                return;
            }

            EditRows();
        }

        /// <summary>
        /// One selected row opens the Edit dialog on a record built from that row. Its result comes
        /// back through EditStationEdited while the dialog is open. Several rows open the bulk Edit
        /// dialog with their Ids, and on OK the grid is reloaded and the old row positions are
        /// selected again.
        /// </summary>
        private void EditRows()
        {
            if (dgv.SelectedRows.Count <= 0)
            {
                return;
            }

            try
            {
                if (dgv.SelectedRows.Count == 1)
                {
                    var selRow = dgv.SelectedRows[0];
                    // Cells are read by column name, including hidden columns. The Id, Locked,
                    // Flagged, StepSizeValue and SpectrumDisplay columns supply raw values.
                    // UpdatingRec true marks the record as an update, which EditStationEdited
                    // later checks.
                    _editRec = new FreqRecord
                    {
                        Id = Convert.ToInt32(selRow.Cells["Id"].Value),
                        Frequency = Convert.ToInt64(selRow.Cells["Frequency"].Value),
                        Center = Convert.ToInt64(selRow.Cells["Center"].Value),
                        Description = selRow.Cells["Description"].Value.ToString(),
                        Mode = selRow.Cells["Mode"].Value.ToString(),
                        Protocol = selRow.Cells["Protocol"].Value.ToString(),
                        Callsign = selRow.Cells["Call Sign"].Value.ToString(),
                        Service = selRow.Cells["Service"].Value.ToString(),
                        ShiftEnabled = Convert.ToInt32(selRow.Cells["Shift Enabled"].Value),
                        Shift = Convert.ToInt64(selRow.Cells["Shift"].Value),
                        FilterType = selRow.Cells["Filter Type"].Value.ToString(),
                        FilterBandwidth = Convert.ToInt32(selRow.Cells["Filter Bandwidth"].Value),
                        FilterOrder = Convert.ToInt32(selRow.Cells["Filter Order"].Value),
                        SquelchEnabled = Convert.ToInt32(selRow.Cells["Squelch Enabled"].Value),
                        Squelch = Convert.ToInt32(selRow.Cells["Squelch"].Value),
                        CwShift = Convert.ToInt32(selRow.Cells["CW Shift"].Value),
                        Notes = selRow.Cells["Notes"].Value.ToString(),
                        Date = selRow.Cells["Last Update"].Value.ToString(),
                        Flagged = Convert.ToInt32(selRow.Cells["Flagged"].Value),
                        Locked = Convert.ToInt32(selRow.Cells["Locked"].Value),
                        ModesList = _modesList,
                        Heard = Convert.ToInt32(selRow.Cells["Heard"].Value),
                        City = selRow.Cells["City"].Value.ToString(),
                        Country = selRow.Cells["Country"].Value.ToString(),
                        Power = string.IsNullOrEmpty(selRow.Cells["Power"].Value.ToString()) ? 0 : Convert.ToInt32(selRow.Cells["Power"].Value),
                        Azimuth = selRow.Cells["Azimuth"].Value.ToString(),
                        Target = selRow.Cells["Target"].Value.ToString(),
                        StartTime = selRow.Cells["Start Time"].Value.ToString(),
                        StopTime = selRow.Cells["Stop Time"].Value.ToString(),
                        Days = selRow.Cells["Days"].Value.ToString(),
                        Language = selRow.Cells["Language"].Value.ToString(),
                        Lat = selRow.Cells["Latitude"].Value.ToString(),
                        Long = selRow.Cells["Longitude"].Value.ToString(),
                        StepSize = Convert.ToInt32(selRow.Cells["StepSizeValue"].Value),
                        Source = selRow.Cells["Source"].Value.ToString(),
                        SpectrumDisplay = Convert.ToInt32(selRow.Cells["SpectrumDisplay"].Value),
                        UpdatingRec = true
                    };

                    // Takes the first filter-type entry whose text contains the row's value, then
                    // its index. An empty FilterType is contained in every string, so it picks
                    // index 0, and text found in no entry gives -1.
                    var val = Array.Find(Shared.FilterTypeArray, s => s.Contains(_editRec.FilterType));
                    var filtSel = Array.IndexOf(Shared.FilterTypeArray, val);
                    // The using block disposes the dialog when it closes, whatever the result.
                    using (EditForm = new Edit(_editRec, Shared.FilterTypeArray, filtSel, _editRec.Mode, _freqMgrPanel, _themeData))
                    {
                        _freqMgrPanel.EditForm = EditForm;
                        // Single-row edits report back through this event, which is handled in
                        // EditStationEdited before ShowDialog returns.
                        EditForm.StationEdited += EditStationEdited;
                        EditForm.Icon = Icon;
                        if (EditForm.ShowDialog() != DialogResult.OK)
                        {
                            EditForm = null;
                            _freqMgrPanel.EditForm = null;
                            return;
                        }
                    }
                }
                else
                {
                    Cursor = Cursors.WaitCursor;

                    // Walks from the last to the first, but fills the same slots, so both arrays
                    // follow SelectedRows order.
                    var ids = new long[dgv.SelectedRows.Count];
                    var rowIndx = new int[dgv.SelectedRows.Count];
                    for (var i = dgv.SelectedRows.Count - 1; i >= 0; i--)
                    {
                        ids[i] = Convert.ToInt64(dgv.SelectedRows[i].Cells["Id"].Value);
                        rowIndx[i] = dgv.SelectedRows[i].Index;
                    }

                    using (EditForm = new Edit(ids, Shared.FilterTypeArray, _modesList, _freqMgrPanel, _themeData))
                    {
                        _freqMgrPanel.EditForm = EditForm;
                        EditForm.Icon = Icon;
                        // The frequency of the last entry in SelectedRows. For example, with three
                        // rows selected it is SelectedRows[2].
                        var saveFreq = Convert.ToInt64(dgv.SelectedRows[rowIndx.Length - 1].Cells["Frequency"].Value);

                        if (EditForm.ShowDialog() != DialogResult.OK)
                        {
                            EditForm = null;
                            _freqMgrPanel.EditForm = null;
                            Cursor = Cursors.Default;
                            return;
                        }

                        // The reload selects the panel's frequency. The saved row indexes are then
                        // added to the selection, and an index past the end stops the loop,
                        // leaving the earlier ones selected.
                        LoadDgv(saveFreq);
                        System.Threading.Thread.Sleep(10);
                        try
                        {
                            // highlight previous selected grid rows
                            foreach (var i in rowIndx)
                            {
                                dgv.Rows[i].Selected = true;
                            }
                        }
                        catch (Exception)
                        {
                        }

                        StationEdited?.Invoke(this, new StationEditedEventArgs(null));
                        EditForm = null;
                        _freqMgrPanel.EditForm = null;
                    }
                }

                // Reached after an OK from either dialog. A cancel returns earlier.
                SetButtonStates();

                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    @"An error occurred.  The error was: " + "\n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(),
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles a save from the single-row Edit dialog, and only acts when exactly one row is
        /// selected. It reloads positioned on the saved frequency, then either restores the old
        /// scroll and row for an update, or selects the new frequency for a record added from the
        /// dialog.
        /// </summary>
        private void EditStationEdited(object sender, StationEditedEventArgs e)
        {
            if (dgv.SelectedRows.Count == 1)
            {
                var saveRowIndex = dgv.SelectedRows[0].Index;
                var saveScroll = dgv.FirstDisplayedScrollingRowIndex;
                _editRec = e.Record;
                _editRec.BrowseEditAddedRec = true;
                LoadDgv(_editRec.Frequency);
                // _loadingGroups stays true while StationEdited is raised, so any ApplyFilters
                // call made while listeners run returns at once.
                _loadingGroups = true;

                if (_editRec.UpdatingRec)
                {
                    try
                    {
                        dgv.ClearSelection();
                        dgv.FirstDisplayedScrollingRowIndex = saveScroll;
                        dgv.Rows[saveRowIndex].Selected = true;
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    PositionGrid(_editRec.Frequency);
                }

                // Unlike the menu actions, this passes the edited record itself to listeners.
                StationEdited?.Invoke(this, new StationEditedEventArgs(_editRec));
                _loadingGroups = false;
                _freqMgrPanel.EditForm = null;
            }
        }

        /// <summary>
        /// Any click re-enables Send only for a single-row selection. A right-click on a cell opens
        /// the context menu, while clicks on headers (index -1) or with other buttons stop here.
        /// </summary>
        private void DgvCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            sendToRadioButton.Enabled = dgv.SelectedRows.Count == 1;

            const MouseButtons right = MouseButtons.Right;
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0) || (e.Button != right))
            {
                return;
            }

            // Adds the clicked row to the selection without clearing it, so the menu then acts on
            // every selected row.
            dgv.Rows[e.RowIndex].Selected = true;
            var r = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
            if (_isScanning && _liveTrack)
            {
                menuEdit.Enabled = false;
                menuDelete.Enabled = false;
                menuFlagged.Enabled = false;
                menuLocked.Enabled = false;
            }
            else
            {
                menuEdit.Enabled = true;
                menuDelete.Enabled = true;
                menuFlagged.Enabled = true;
                menuLocked.Enabled = true;
            }

            // e.X and e.Y are relative to the cell, so the cell's origin is added. For example, a
            // cell at (200, 58) clicked at (10, 5) opens the menu at (210, 63) in grid
            // coordinates.
            dgvEditMenu.Show(sender as Control, new Point(r.Left + e.X, r.Top + e.Y));
        }

        private void DgvSelectionChanged(object sender, EventArgs e)
        {
            // SetButtonStates leaves the buttons untouched while more than one row is selected.
            SetButtonStates();
        }

        private void EditMenuClick(object sender, EventArgs e)
        {
            EditRows();
        }

        /// <summary>
        /// Runs the same confirmation and delete path as the Delete button.
        /// </summary>
        private void DeleteMenuClick(object sender, EventArgs e)
        {
            DeleteButtonClick(new object(), EventArgs.Empty);
        }

        /// <summary>
        /// Keeps the local copy of the scan state and updates the buttons for it.
        /// </summary>
        private void FreqMgrScannerStateChanged(object sender, FreqMgrPanel.ScannerStateChangedEventArgs e)
        {
            _isScanning = e.IsScanning;
            SetButtonStates();
        }

        /// <summary>
        /// Rebinds the group combo after the group list changed, keeping the selected group if a
        /// group of that name still exists, and otherwise returning to "All". The grid filter
        /// itself is not reapplied.
        /// </summary>
        private void GroupsUpdated(object sender, FreqMgrPanel.GroupsUpdatedEventArgs e)
        {
            var groupName = NeitherText;
            // The combo's items are DataRowView rows from the group list. The { } pattern only
            // matches a non-null item.
            if (groupFilter.SelectedItem is DataRowView { } rowView)
            {
                groupName = rowView.Row["Name"].ToString();
            }

            LoadGroupList();
            // For example, if a selected group "Air" was renamed, "Air" is no longer found, and
            // the combo falls back to "All".
            groupFilter.SelectedIndex = groupFilter.FindStringExact(groupName, 0);
            if (groupFilter.SelectedIndex == -1)
            {
                groupFilter.SelectedIndex = groupFilter.FindStringExact(NeitherText, 0);
                groupFilter.Text = NeitherText;
            }
            else
            {
                groupFilter.Text = groupName;
            }
        }

        private void ClearAllFiltersClick(object sender, EventArgs e)
        {
            ClearFilters();
        }

        private void ClearCityFilterClick(object sender, EventArgs e)
        {
            cityFilter.Text = string.Empty;
        }

        private void ClearCountryFilterClick(object sender, EventArgs e)
        {
            countryFilter.Text = string.Empty;
        }

        private void ClearLanguageFilterClick(object sender, EventArgs e)
        {
            languageFilter.Text = string.Empty;
        }

        private void ClearSourceFilterClick(object sender, EventArgs e)
        {
            sourceFilter.Text = string.Empty;
        }

        private void ClearDaysFilterClick(object sender, EventArgs e)
        {
            daysFilter.Text = string.Empty;
        }

        private void ClearStartTimeFilterClick(object sender, EventArgs e)
        {
            startTimeFilter.Text = string.Empty;
        }

        private void ClearTargetFilterClick(object sender, EventArgs e)
        {
            targetFilter.Text = string.Empty;
        }

        /// <summary>
        /// Builds one clause per filled filter control, joins them with " and " into the table
        /// view's RowFilter, and selects the rows at the panel's current frequency, or the first
        /// row. Every exception is swallowed, which leaves the previous filter in place when one is
        /// thrown before RowFilter is set.
        /// </summary>
        private void ApplyFilters()
        {
            try
            {
                // Skips the work while the group combo is being rebound, which would otherwise run
                // a filter against a half-filled list.
                if (_loadingGroups)
                {
                    return;
                }

                _filters = new string[10];
                _filterCount = 0;
                var saveFreq = _freqMgrPanel.CurrFreq;

                #region Filter Text

                if (!string.IsNullOrEmpty(freqFilter.Text))
                {
                    // AllowThousands allows only digits and group separators: under a
                    // comma-separated culture, "145,500" parses as 145500, while "146.5", "-5" or
                    // " 145" fail and are searched as text.
                    var isDigit = decimal.TryParse(freqFilter.Text, NumberStyles.AllowThousands,
                        CultureInfo.CurrentCulture, out var num);
                    try
                    {
                        if (isDigit)
                        {
                            // Matches frequencies whose text starts with the digits. For example,
                            // 145 matches 145500000 and 1450000. A decimal parsed this way holds
                            // only digits, so no escaping is needed.
                            _filters[_filterCount] = $"(FreqString LIKE '{num}*')";
                        }
                        else
                        {
                            // For example, "Tower" gives "(Description LIKE '*Tower*' OR Notes
                            // LIKE '*Tower*')".
                            _filters[_filterCount] = string.Format(
                                "(Description LIKE '*{0}*' OR Notes LIKE '*{0}*')", EscapeFilterValue(freqFilter.Text));
                        }

                        ++_filterCount;
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                #endregion

                #region Group Filter

                // The type-name text is what the combo shows for an item displayed without its
                // display member. It is treated like no selection.
                if ((groupFilter.Text != NeitherText) && (groupFilter.Text != "System.Data.DataRowView") &&
                    !string.IsNullOrEmpty(groupFilter.Text))
                {
                    // Matches anywhere in the comma-joined group names, so "Air" also matches a
                    // record whose groups are "Airport,Marine".
                    _filters[_filterCount] = $"(Groups LIKE '*{EscapeFilterValue(groupFilter.Text)}*')";
                    ++_filterCount;
                }

                #endregion

                #region Flagged/Ignored

                if ((flagsFilter.Text != NeitherText) && !string.IsNullOrEmpty(flagsFilter.Text))
                {
                    // "Flagged" filters on Flagged = 1. Any other choice ("Ignored") filters on
                    // Locked = 1.
                    _filters[_filterCount] = (flagsFilter.Text == "Flagged") ? "(Flagged = 1)" : "(Locked = 1)";
                    ++_filterCount;
                }

                #endregion

                #region Filters

                if (!string.IsNullOrEmpty(cityFilter.Text))
                {
                    BuildFilterString(cityFilter.Text, "City");
                }

                if (!string.IsNullOrEmpty(countryFilter.Text))
                {
                    BuildFilterString(countryFilter.Text, "Country");
                }

                if (!string.IsNullOrEmpty(targetFilter.Text))
                {
                    BuildFilterString(targetFilter.Text, "Target");
                }

                if (!string.IsNullOrEmpty(languageFilter.Text))
                {
                    BuildFilterString(languageFilter.Text, "Language");
                }

                if (!string.IsNullOrEmpty(daysFilter.Text))
                {
                    BuildFilterString(daysFilter.Text, "Days");
                }

                if (!string.IsNullOrEmpty(startTimeFilter.Text))
                {
                    // Brackets are needed because this column name contains a space.
                    BuildFilterString(startTimeFilter.Text, "[Start Time]");
                }
                
                if (!string.IsNullOrEmpty(sourceFilter.Text))
                {
                    BuildFilterString(sourceFilter.Text, "Source");
                }

                #endregion

                dgv.ClearSelection();

                // With no clause, ClearFilters removes any active filter, resets the controls and
                // repositions the grid.
                if (_filterCount == 0)
                {
                    ClearFilters();
                    return;
                }

                // Trims the unused slots, so Join does not add empty terms. For example, "ab" plus
                // City "Paris" gives "(Description LIKE '*ab*' OR Notes LIKE '*ab*') and (City
                // LIKE '*Paris*')".
                Array.Resize(ref _filters, _filterCount);

                var newFilters = string.Join(" and ", _filters);
                lock (_gridLocker)
                {
                    ResetBrowseLiveFilter();

                    // Setting RowFilter on the bound table's default view changes the grid's
                    // visible rows at once.
                    _dataSet.Tables[0].DefaultView.RowFilter = newFilters;
                }

                dgv.ClearSelection();
                // Every visible row with the saved frequency is selected, so duplicates of one
                // frequency are all highlighted.
                foreach (DataGridViewRow r in dgv.Rows)
                {
                    if (Convert.ToInt64(r.Cells["Frequency"].Value).Equals(saveFreq))
                    {
                        r.Selected = true;
                    }
                }

                if (dgv.SelectedRows.Count != 0)
                {
                    return;
                }

                // No match selects the first row. An empty result makes Rows[0] throw, and the
                // catch ends the method with the title unchanged.
                dgv.Rows[0].Selected = true;
                dgv.FirstDisplayedScrollingRowIndex = 0;
                SetWindowText(dgv.Rows.Count);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Adds one substring clause for a column. For example, "O'Hare" on City gives "(City LIKE
        /// '*O''Hare*')".
        /// </summary>
        private void BuildFilterString(string value, string field)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            _filters[_filterCount] = $"({field} LIKE '*{EscapeFilterValue(value)}*')";
            ++_filterCount;
        }

        /// <summary>
        /// Single quotes are doubled, and the LIKE pattern's own characters * % [ ] are bracketed,
        /// so each is matched as typed.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            // For example "50%*" becomes "50[%][*]" and "it's" becomes "it''s". Brackets are
            // bracketed too: "[" becomes "[[]".
            return System.Text.RegularExpressions.Regex.Replace(value, @"[*%\[\]]", "[$0]").Replace("'", "''");
        }

        /// <summary>
        /// Entry point for other code to close this window. It runs the usual Closing and
        /// FormClosing handlers.
        /// </summary>
        internal void CloseBrowseWindow()
        {
            Close();
        }

        /// <summary>
        /// Rebuilds the grid from the database: it saves the sort, fills a new DataSet, rebinds,
        /// restores the sort, reapplies the filter controls, positions on the given frequency and
        /// updates the title. Errors give a message box, and layout is resumed in every case.
        /// </summary>
        internal void LoadDgv(long targetFreq)
        {
            try
            {
                lock (_gridLocker)
                {
                    Cursor = Cursors.WaitCursor;
                    dgv.SuspendLayout();

                    // Frequency ascending is used when the grid has no sorted column yet, as on
                    // the first load.
                    var saveSortHeader = @"Frequency";
                    var saveSortOrder = SortOrder.Ascending;
                    if ((dgv.Columns.Count > 0) && (dgv.SortedColumn != null))
                    {
                        // The HeaderText is stored and later used as the column name in
                        // dgv.Columns[...].
                        saveSortHeader = dgv.SortedColumn.HeaderText;
                        saveSortOrder = dgv.SortOrder;
                    }

                    using (var conn = Shared.GetSqlConnection())
                    {
                        // The left joins keep records that have no group, and grouping by id gives
                        // one row per record, with group names joined by commas, for example
                        // "Air,Marine". FreqString is the frequency as text for the prefix filter,
                        // and sd is an empty column filled below for the "Show on Spectrum"
                        // display.
                        using (var cmd = new SQLiteCommand(
                                   "select d.id, d.Locked, d.Flagged, d.Frequency, " +
                                   "       d.Center, d.Description, d.Mode, d.Protocol, " +
                                   "       d.[Call Sign], d.Service, group_concat(g.Name) as Groups, d.[Shift Enabled], " +
                                   "       d.Shift, d.[Filter Type], d.[Filter Bandwidth], d.[Filter Order], " +
                                   "       d.[Squelch Enabled], d.Squelch, d.[CW Shift], d.[StepSize], " +
                                   "       d.Notes, DateTime(d.Date) as Date, " +
                                   "       cast(d.Frequency as varchar(12)) as FreqString, " +
                                   "       d.Heard, d.City, d.Country, d.Power, d.Azimuth, d.Target, " +
                                   "       d.StartTime as [Start Time], d.StopTime as [Stop Time], d.Days, d.Language, d.Lat as Latitude, d.Long as Longitude," +
                                   "       d.Source as Source, d.SpectrumDisplay as SpectrumDisplay, \"\" as sd " +
                                   "  from data as d " +
                                   "      left join groupfreq as gf on gf.freqId = d.id " +
                                   "      left join Groups as g on g.id = gf.groupid " +
                                   " group by d.id " +
                                   " order by d.Frequency, d.Description", conn))
                        {
                            using var da = new SQLiteDataAdapter(cmd);
                            lock (_dataSet)
                            {
                                // Each load replaces the DataSet, so a DataView or DataRow taken
                                // from the previous _dataSet no longer belongs to the grid.
                                _dataSet = new DataSet();
                                // The old DataSet object is not disposed here; the grid is rebound
                                // to the new one just below.
                                da.Fill(_dataSet);
                            }
                        }
                    }

                    // Marks records with SpectrumDisplay 1 as "Yes". All others keep the empty
                    // text from the query.
                    foreach (var dr in _dataSet.Tables[0].Rows.Cast<DataRow>().Where(dr =>
                                 dr["SpectrumDisplay"].ToString() == "1"))
                    {
                        dr["sd"] = "Yes";
                    }

                    // Unbinding first makes the grid drop its old columns' data before the new
                    // table is attached.
                    dgv.DataSource = null;
                    System.Threading.Thread.Sleep(100);
                    dgv.DataSource = _dataSet.Tables[0];

                    // Every sorted column except Groups is re-sorted. After a Groups sort, the
                    // rows keep the query's frequency/description order.
                    if (saveSortHeader != "Groups")
                    {
                        dgv.Columns[saveSortHeader].SortMode = DataGridViewColumnSortMode.Automatic;
                        dgv.Sort(dgv.Columns[saveSortHeader],
                            saveSortOrder == SortOrder.Ascending
                                ? System.ComponentModel.ListSortDirection.Ascending
                                : System.ComponentModel.ListSortDirection.Descending);
                        dgv.Columns[saveSortHeader].HeaderCell.SortGlyphDirection = saveSortOrder;
                    }

                    // Filters are built against the new table. This nested call reenters
                    // _gridLocker, which the reentrant lock allows.
                    ApplyFilters();

                    // Runs after ApplyFilters, so the requested frequency replaces the selection
                    // ApplyFilters made.
                    PositionGrid(targetFreq);
                    dgv.Refresh();
                    dgv.RowHeadersWidth = 32;
                    SetWindowText(dgv.Rows.Count);
                    Cursor = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    @"Error in Browse LoadDGV: " + ex.Message + ".\n\r\n\rClose and reopen the Browse window.",
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Defines every grid column by hand, with AutoGenerateColumns off so only these appear.
        /// Each Name is what the rest of the code uses in Cells[...], and each DataPropertyName is
        /// the matching column alias in LoadDgv's query. The saved layout is applied last, after
        /// every name exists.
        /// </summary>
        private void PrepareDgv()
        {
            try
            {
                dgv.DoubleBuffered(true);
                dgv.AutoGenerateColumns = false;
                dgv.RowHeadersDefaultCellStyle.Padding = new Padding(dgv.RowHeadersWidth);
                dgv.DoubleClick += DgvDoubleClick;
                dgv.CellFormatting += DgvCellFormatting;

                var cell = new DataGridViewTextBoxCell();
                var col = new DataGridViewColumn
                {
                    Name = "Frequency",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Frequency"].HeaderCell.Style.Alignment = MiddleRight;
                // N0 adds group separators and no decimals. For example, 145500000 shows as
                // "145,500,000" under a comma-separated culture.
                dgv.Columns["Frequency"].DefaultCellStyle.Format = "N0";
                dgv.Columns["Frequency"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Frequency"].DataPropertyName = "Frequency";

                col = new DataGridViewColumn
                {
                    Name = "Center",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Center"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Center"].DefaultCellStyle.Format = "N0";
                dgv.Columns["Center"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Center"].SortMode = DataGridViewColumnSortMode.Automatic;
                dgv.Columns["Center"].DataPropertyName = "Center";

                col = new DataGridViewColumn
                {
                    Name = "Description",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                // A default width, which a saved layout from GetColumnSettings replaces.
                dgv.Columns["Description"].Width = 300;
                dgv.Columns["Description"].DataPropertyName = "Description";
                col = new DataGridViewColumn
                {
                    Name = "Call Sign",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Call Sign"].DataPropertyName = "Call Sign";

                col = new DataGridViewColumn
                {
                    Name = "Heard",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Heard"].DataPropertyName = "Heard";

                col = new DataGridViewColumn
                {
                    Name = "Mode",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Mode"].DataPropertyName = "Mode";

                col = new DataGridViewColumn
                {
                    Name = "Shift Enabled",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Shift Enabled"].DataPropertyName = "Shift Enabled";

                col = new DataGridViewColumn
                {
                    Name = "Shift",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Shift"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Shift"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Shift"].DefaultCellStyle.Format = "N0";
                dgv.Columns["Shift"].DataPropertyName = "Shift";

                col = new DataGridViewColumn
                {
                    Name = "Filter Type",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Filter Type"].DataPropertyName = "Filter Type";

                col = new DataGridViewColumn
                {
                    Name = "Filter Bandwidth",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Filter Bandwidth"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Filter Bandwidth"].DefaultCellStyle.Format = "N0";
                dgv.Columns["Filter Bandwidth"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Filter Bandwidth"].DataPropertyName = "Filter Bandwidth";
                col = new DataGridViewColumn
                {
                    Name = "Filter Order",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Filter Order"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Filter Order"].DefaultCellStyle.Format = "N0";
                dgv.Columns["Filter Order"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Filter Order"].DataPropertyName = "Filter Order";

                col = new DataGridViewColumn
                {
                    Name = "Squelch Enabled",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Squelch Enabled"].DataPropertyName = "Squelch Enabled";
                col = new DataGridViewColumn
                {
                    Name = "Squelch",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Squelch"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Squelch"].DefaultCellStyle.Format = "N0";
                dgv.Columns["Squelch"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Squelch"].DataPropertyName = "Squelch";

                col = new DataGridViewColumn
                {
                    Name = "CW Shift",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["CW Shift"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["CW Shift"].DefaultCellStyle.Format = "N0";
                dgv.Columns["CW Shift"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["CW Shift"].DataPropertyName = "CW Shift";

                col = new DataGridViewColumn
                {
                    Name = "Step Size",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Step Size"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Step Size"].DefaultCellStyle.Format = "N0";
                dgv.Columns["Step Size"].DefaultCellStyle.Alignment = MiddleRight;
                // Both this visible column and the hidden StepSizeValue are bound to StepSize.
                // Code reads the raw number from StepSizeValue.
                dgv.Columns["Step Size"].DataPropertyName = "StepSize";

                col = new DataGridViewColumn
                {
                    Name = "Protocol",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Protocol"].DataPropertyName = "Protocol";

                col = new DataGridViewColumn
                {
                    Name = "Service",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Service"].DataPropertyName = "Service";

                col = new DataGridViewColumn
                {
                    Name = "Groups",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Groups"].DataPropertyName = "Groups";

                col = new DataGridViewColumn
                {
                    Name = "Notes",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Notes"].DataPropertyName = "Notes";

                col = new DataGridViewColumn
                {
                    Name = "City",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["City"].DataPropertyName = "City";

                col = new DataGridViewColumn
                {
                    Name = "Country",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Country"].DataPropertyName = "Country";

                col = new DataGridViewColumn
                {
                    Name = "Latitude",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Latitude"].HeaderCell.Style.Alignment = MiddleRight;
                // N6 shows six decimals when the cell holds a number. For example, 51.5 shows as
                // "51.500000".
                dgv.Columns["Latitude"].DefaultCellStyle.Format = "N6";
                dgv.Columns["Latitude"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Latitude"].DataPropertyName = "Latitude";

                col = new DataGridViewColumn
                {
                    Name = "Longitude",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Longitude"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Longitude"].DefaultCellStyle.Format = "N6"; 
                dgv.Columns["Longitude"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Longitude"].DataPropertyName = "Longitude";

                col = new DataGridViewColumn
                {
                    Name = "Azimuth",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Azimuth"].DataPropertyName = "Azimuth";

                col = new DataGridViewColumn
                {
                    Name = "Target",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Target"].DataPropertyName = "Target";

                col = new DataGridViewColumn
                {
                    Name = "Start Time",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Start Time"].DataPropertyName = "Start Time";

                col = new DataGridViewColumn
                {
                    Name = "Stop Time",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Stop Time"].DataPropertyName = "Stop Time";

                col = new DataGridViewColumn
                {
                    Name = "Days",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Days"].DataPropertyName = "Days";

                col = new DataGridViewColumn
                {
                    Name = "Language",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Language"].DataPropertyName = "Language";

                col = new DataGridViewColumn
                {
                    Name = "Power",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Power"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Power"].DefaultCellStyle.Alignment = MiddleRight;
                dgv.Columns["Power"].DataPropertyName = "Power";

                col = new DataGridViewColumn
                {
                    Name = "Show on Spectrum",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                // Shows the sd text filled in by LoadDgv and GridRowAdd, not the stored
                // SpectrumDisplay number.
                dgv.Columns["Show on Spectrum"].DataPropertyName = "sd";
                
                col = new DataGridViewColumn
                {
                    Name = "Source",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Source"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgv.Columns["Source"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgv.Columns["Source"].DataPropertyName = "Source";

                col = new DataGridViewColumn
                {
                    Name = "Id",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                // The hidden columns from here on (Id, Locked, Flagged, StepSizeValue,
                // SpectrumDisplay, FreqString) hold values that code reads but the user does not
                // see.
                dgv.Columns["Id"].Visible = false;
                dgv.Columns["Id"].DisplayIndex = 0;
                dgv.Columns["Id"].DataPropertyName = "Id";
                col = new DataGridViewColumn
                {
                    Name = "Locked",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Locked"].Visible = false;
                dgv.Columns["Locked"].DataPropertyName = "Locked";

                col = new DataGridViewColumn
                {
                    Name = "Flagged",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Flagged"].Visible = false;
                dgv.Columns["Flagged"].DataPropertyName = "Flagged";

                col = new DataGridViewColumn
                {
                    Name = "StepSizeValue",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["StepSizeValue"].Visible = false;
                dgv.Columns["StepSizeValue"].DataPropertyName = "StepSize";
                
                col = new DataGridViewColumn
                {
                    Name = "SpectrumDisplay",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["SpectrumDisplay"].Visible = false;
                dgv.Columns["SpectrumDisplay"].DataPropertyName = "SpectrumDisplay";

                col = new DataGridViewColumn
                {
                    Name = "Last Update",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["Last Update"].HeaderCell.Style.Alignment = MiddleRight;
                dgv.Columns["Last Update"].DefaultCellStyle.Alignment = MiddleRight;
                // The column name differs from its data name: the query's Date alias feeds "Last
                // Update".
                dgv.Columns["Last Update"].DataPropertyName = "Date";

                col = new DataGridViewColumn
                {
                    Name = "FreqString",
                    CellTemplate = cell,
                    FillWeight = 1.0f,
                    SortMode = DataGridViewColumnSortMode.Automatic
                };
                dgv.Columns.Add(col);
                dgv.Columns["FreqString"].Visible = false;
                dgv.Columns["FreqString"].DataPropertyName = "FreqString";

                cell.Dispose();
                col.Dispose();
                // Called only after all columns have been added, so every saved name can be found.
                GetColumnSettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in PrepareDGV: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Binds the group combo to the group list, showing Name and keeping Id as the value, and
        /// selects "All". _loadingGroups is cleared in the try and again after the catch, so even a
        /// failed load leaves ApplyFilters enabled.
        /// </summary>
        private void LoadGroupList()
        {
            try
            {
                _loadingGroups = true;
                // Detached first, so selection events from the old list do not run against the new
                // one.
                groupFilter.DataSource = null;
                var dv = Shared.GetGroupList();

                groupFilter.DataSource = dv;
                groupFilter.DisplayMember = @"Name";
                groupFilter.ValueMember = @"Id";
                groupFilter.SelectedIndex = groupFilter.FindStringExact(NeitherText, 0);
                _loadingGroups = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    @"Error in Browse LoadGroupList: " + ex.Message +
                    "\n\r\n\rClose the Browse window and reopen it.",
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            _loadingGroups = false;
        }

        /// <summary>
        /// Frequency-only positioning, used after loads, deletes, clears and added rows, whatever
        /// the live-track state.
        /// </summary>
        internal void PositionGrid(long targetFreq)
        {
            PositionGridByFreq(targetFreq);
        }

        /// <summary>
        /// Clears the selection, selects the first row in display order with this exact frequency
        /// and scrolls it to the top. With no match the grid is left with nothing selected, and
        /// every exception is swallowed.
        /// </summary>
        private void PositionGridByFreq(long targetFreq)
        {
            // The panel asks from its own thread; the grid is moved on this window's.
            if (dgv.InvokeRequired)
            {
                dgv.BeginInvoke(new Action(() => PositionGridByFreq(targetFreq)));
                return;
            }
            try
            {
                lock (_gridLocker)
                {
                    System.Threading.Thread.Sleep(5);
                    dgv.ClearSelection();
                    try
                    {
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            // A row whose Frequency cannot be converted throws. The inner catch
                            // ends the search, keeping any row already selected.
                            if (!Convert.ToInt64(row.Cells["Frequency"].Value).Equals(targetFreq))
                            {
                                continue;
                            }

                            row.Selected = true;
                            break;
                        }
                    }
                    catch
                    {
                        // ignored
                    }

                    if (dgv.SelectedRows.Count > 0)
                    {
                        // Puts the selected row at the top of the visible area.
                        dgv.FirstDisplayedScrollingRowIndex = dgv.SelectedRows[0].Index;
                    }

                    dgv.Refresh();
                    System.Threading.Thread.Sleep(5);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception)
            {
            }

            dgv.ResumeLayout();
        }

        /// <summary>
        /// Live-track request from outside that needs both frequency and description. It does
        /// nothing without live track, with a frequency of 0 or below, or with an empty grid, and
        /// is dropped while the worker is busy.
        /// </summary>
        internal void PositionGrid(long targetFreq, string desc)
        {
            if (!_liveTrack)
            {
                return;
            }

            if (targetFreq <= 0)
            {
                return;
            }

            if (dgv.Rows.Count == 0)
            {
                return;
            }

            var obj = new object[] { targetFreq, desc };
            if (!_positionGridByFreqAndDesc.IsBusy)
            {
                // DoWork runs on a pool thread, so the handler immediately posts the real work to
                // the window's thread and the worker finishes.
                _positionGridByFreqAndDesc.RunWorkerAsync(obj);
            }
        }

        /// <summary>
        /// Selects every unlocked row whose frequency and description both match exactly, then
        /// scrolls the first of them to the top. Called directly by FreqChanged and through the
        /// worker by PositionGrid(freq, desc).
        /// </summary>
        private void PositionGridByFreqAndDesc(object sender, DoWorkEventArgs e)
        {
            // The worker and the panel's thread hand the move to this window's thread.
            if (dgv.InvokeRequired)
            {
                dgv.BeginInvoke(new Action(() => PositionGridByFreqAndDesc(sender, e)));
                return;
            }
            // Expects [frequency, description], as built by both callers.
            var args = (object[])e.Argument;
            var freq = Convert.ToInt64(args[0]);
            var desc = (string)args[1];
            try
            {
                lock (_gridLocker)
                {
                    dgv.SuspendLayout();

                    dgv.ClearSelection();
                    try
                    {
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            // Value.Equals compares the cell object with the string, so a DBNull
                            // description never matches. Ignored rows are never chosen by live
                            // tracking.
                            if (Convert.ToInt64(row.Cells["Frequency"].Value).Equals(freq) &&
                                row.Cells["Description"].Value.Equals(desc) &&
                                (!Convert.ToBoolean(row.Cells["Locked"].Value)))
                            {
                                row.Selected = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    if (dgv.SelectedRows.Count > 0)
                    {
                        dgv.FirstDisplayedScrollingRowIndex = dgv.SelectedRows[0].Index;
                    }

                    dgv.Refresh();
                    System.Threading.Thread.Sleep(5);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception)
            {
            }

            dgv.ResumeLayout();
        }

        /// <summary>
        /// Copies the first selected row into the reused _selectedRecord. Only these fields are copied; other
        /// FreqRecord members keep what they held before. An empty StepSizeValue makes int.Parse
        /// throw and shows the error box, and false is returned.
        /// </summary>
        private bool SaveRowValues()
        {
            try
            {
                // Every value comes from the first selected row. The callers have already made
                // sure exactly one row is selected.
                _selectedRecord.Callsign = dgv.SelectedRows[0].Cells["Call Sign"].Value.ToString();
                _selectedRecord.Center = Convert.ToInt64(dgv.SelectedRows[0].Cells["Center"].Value);
                _selectedRecord.CwShift = Convert.ToInt32(dgv.SelectedRows[0].Cells["CW Shift"].Value);
                _selectedRecord.Date = dgv.SelectedRows[0].Cells["Last Update"].Value.ToString();
                _selectedRecord.Description = dgv.SelectedRows[0].Cells["Description"].Value.ToString();
                _selectedRecord.FilterBandwidth = Convert.ToInt32(dgv.SelectedRows[0].Cells["Filter Bandwidth"].Value);
                _selectedRecord.FilterOrder = Convert.ToInt32(dgv.SelectedRows[0].Cells["Filter Order"].Value);
                _selectedRecord.FilterType = dgv.SelectedRows[0].Cells["Filter Type"].Value.ToString();
                _selectedRecord.Frequency = Convert.ToInt64(dgv.SelectedRows[0].Cells["Frequency"].Value);
                _selectedRecord.Id = Convert.ToInt32(dgv.SelectedRows[0].Cells["Id"].Value);
                _selectedRecord.Mode = dgv.SelectedRows[0].Cells["Mode"].Value.ToString();
                _selectedRecord.Notes = dgv.SelectedRows[0].Cells["Notes"].Value.ToString();
                _selectedRecord.Protocol = dgv.SelectedRows[0].Cells["Protocol"].Value.ToString();
                _selectedRecord.Service = dgv.SelectedRows[0].Cells["Service"].Value.ToString();
                _selectedRecord.ShiftEnabled = Convert.ToInt32(dgv.SelectedRows[0].Cells["Shift Enabled"].Value);
                _selectedRecord.Shift = Convert.ToInt64(dgv.SelectedRows[0].Cells["Shift"].Value);
                _selectedRecord.SquelchEnabled = Convert.ToInt32(dgv.SelectedRows[0].Cells["Squelch Enabled"].Value);
                _selectedRecord.Squelch = Convert.ToInt32(dgv.SelectedRows[0].Cells["Squelch"].Value);
                _selectedRecord.Flagged = Convert.ToInt32(dgv.SelectedRows[0].Cells["Flagged"].Value);
                _selectedRecord.Locked = Convert.ToInt32(dgv.SelectedRows[0].Cells["Locked"].Value);
                // int.Parse uses the current culture. A value such as "12500" parses to 12500.
                _selectedRecord.StepSize = int.Parse(dgv.SelectedRows[0].Cells["StepSizeValue"].Value.ToString());
                _selectedRecord.City = dgv.SelectedRows[0].Cells["City"].Value.ToString();
                _selectedRecord.Country = dgv.SelectedRows[0].Cells["Country"].Value.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in SaveRowValues: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets enabled state and text color for Send, Edit, Delete and Refresh. Scanning without
        /// live track disables only Send, scanning with live track disables all four, and otherwise
        /// all four are enabled. With more than one row selected nothing changes.
        /// </summary>
        private void SetButtonStates()
        {
            if (dgv.SelectedRows.Count > 1)
            {
                return;
            }

            if (_isScanning && (!_liveTrack))
            {
                // send
                sendToRadioButton.Enabled = false;
                // The color is set alongside Enabled because PaintButton only custom-paints
                // enabled buttons.
                sendToRadioButton.ForeColor = Shared.FmsDisabledColor;
                // edit
                editButton.Enabled = true;
                deleteButton.Enabled = true;
                refreshButton.Enabled = true;
                // foreground
                editButton.ForeColor = Shared.FmsForeColor;
                deleteButton.ForeColor = Shared.FmsForeColor;
                refreshButton.ForeColor = Shared.FmsForeColor;
                return;
            }

            if (_isScanning && _liveTrack)
            {
                // send
                sendToRadioButton.Enabled = false;
                // edit
                editButton.Enabled = false;
                deleteButton.Enabled = false;
                refreshButton.Enabled = false;
                // foreground
                sendToRadioButton.ForeColor = Shared.FmsDisabledColor;
                editButton.ForeColor = Shared.FmsDisabledColor;
                deleteButton.ForeColor = Shared.FmsDisabledColor;
                refreshButton.ForeColor = Shared.FmsDisabledColor;
                return;
            }

            // send
            sendToRadioButton.Enabled = true;
            // edit
            editButton.Enabled = true;
            deleteButton.Enabled = true;
            refreshButton.Enabled = true;
            // foreground
            sendToRadioButton.ForeColor = Shared.FmsForeColor;
            editButton.ForeColor = Shared.FmsForeColor;
            deleteButton.ForeColor = Shared.FmsForeColor;
            refreshButton.ForeColor = Shared.FmsForeColor;
        }

        /// <summary>
        /// Accepts a hex color with or without a leading "#". For example, "FFFF00" becomes
        /// "#FFFF00" before Shared.GetColorFromString parses it. A null argument throws at
        /// StartsWith.
        /// </summary>
        internal void SetFlaggedColors(string foreColor, string backColor)
        {
            if (!foreColor.StartsWith("#"))
            {
                foreColor = "#" + foreColor;
            }

            if (!backColor.StartsWith("#"))
            {
                backColor = "#" + backColor;
            }

            // Changes the shared style object, so every row already using it changes color.
            FlaggedFreqFormat.BackColor = Shared.GetColorFromString(backColor);
            FlaggedFreqFormat.ForeColor = Shared.GetColorFromString(foreColor);
            dgv.PerformLayout();
        }

        /// <summary>
        /// Same as SetFlaggedColors, for the ignored rows' style.
        /// </summary>
        internal void SetLockedColors(string foreColor, string backColor)
        {
            if (!foreColor.StartsWith("#"))
            {
                foreColor = "#" + foreColor;
            }

            if (!backColor.StartsWith("#"))
            {
                backColor = "#" + backColor;
            }

            LockedFreqFormat.BackColor = Shared.GetColorFromString(backColor);
            LockedFreqFormat.ForeColor = Shared.GetColorFromString(foreColor);
            dgv.PerformLayout();
        }

        /// <summary>
        /// Blocked while scanning in live-track mode. _currFreq is 0 until the first FreqChange, so
        /// an early refresh selects nothing unless a record has frequency 0.
        /// </summary>
        private void RefreshButtonClick(object sender, EventArgs e)
        {
            if (_isScanning && _liveTrack)
            {
                return;
            }

            LoadDgv(_currFreq);
        }

        /// <summary>
        /// Updates the flag cells of the first row showing this frequency, without touching the
        /// database. Invalidate makes DgvCellFormatting repaint with the new style. A frequency not
        /// in the grid makes First throw, which is ignored.
        /// </summary>
        internal void SetFreqFlags(long freq, long locked, long flagged)
        {
            try
            {
                var idx = dgv.Rows.Cast<DataGridViewRow>().First(r => 
                    Convert.ToInt64(r.Cells["Frequency"].Value).Equals(freq)).Index;
                dgv.Rows[idx].Cells["Locked"].Value = locked;
                dgv.Rows[idx].Cells["Flagged"].Value = flagged;
                dgv.Invalidate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same lookup as SetFreqFlags, for the Last Update cell. A missing frequency is ignored.
        /// </summary>
        internal void SetFreqDate(long freq, string date)
        {
            try
            {
                var idx = dgv.Rows.Cast<DataGridViewRow>().First(r =>
                    Convert.ToInt64(r.Cells["Frequency"].Value).Equals(freq)).Index;
                dgv.Rows[idx].Cells["Last Update"].Value = date;
                dgv.Invalidate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Live-track only: appends a record to the loaded table without a reload, then selects it.
        /// Any active row filter is cleared so the new row shows, while the filter controls keep
        /// their text.
        /// </summary>
        internal void GridRowAdd(FreqRecord fr, bool updateGroups)
        {
            if (!_liveTrack)
            {
                return;
            }

            try
            {
                DataRow dr;
                lock (_dataSet)
                {
                    // NewRow takes the current table's schema, so every column from LoadDgv's
                    // query, including FreqString and sd, can be set.
                    dr = _dataSet.Tables[0].NewRow();
                }

                dr["Id"] = fr.Id;
                dr["Frequency"] = fr.Frequency;
                dr["Center"] = fr.Center;
                dr["Description"] = fr.Description;
                dr["Mode"] = fr.Mode;
                dr["Protocol"] = fr.Protocol;
                dr["Call Sign"] = fr.Callsign;
                dr["Service"] = fr.Service;
                dr["Groups"] = string.Empty;
                dr["Shift Enabled"] = fr.ShiftEnabled;
                dr["Shift"] = fr.Shift;
                dr["Filter Type"] = fr.FilterType;
                dr["Filter Bandwidth"] = fr.FilterBandwidth;
                dr["Filter Order"] = fr.FilterOrder;
                dr["StepSize"] = fr.StepSize;
                dr["Squelch Enabled"] = fr.SquelchEnabled;
                dr["Squelch"] = fr.Squelch;
                dr["CW Shift"] = fr.CwShift;
                dr["Notes"] = fr.Notes;
                dr["Date"] = fr.Date;
                dr["Locked"] = fr.Locked;
                dr["Flagged"] = fr.Flagged;
                dr["Source"] = fr.Source;
                // Invariant culture gives plain digits, for example 145500000 becomes "145500000",
                // matching the text the query's cast produces for the prefix filter.
                dr["FreqString"] = fr.Frequency.ToString(CultureInfo.InvariantCulture);
                dr["Heard"] = fr.Heard;
                dr["City"] = fr.City;
                dr["Country"] = fr.Country;
                dr["Power"] = fr.Power;
                dr["Azimuth"] = fr.Azimuth;
                dr["Target"] = fr.Target;
                dr["Start Time"] = fr.StartTime;
                dr["Stop Time"] = fr.StopTime;
                dr["Days"] = fr.Days;
                dr["Language"] = fr.Language;
                dr["Latitude"] = fr.Lat;
                dr["Longitude"] = fr.Long;
                dr["SpectrumDisplay"] = fr.SpectrumDisplay;
                dr["sd"] = string.Empty;
                if (fr.SpectrumDisplay == 1)
                {
                    dr["sd"] = "Yes";
                }

                if (updateGroups)
                {
                    using var conn = Shared.GetSqlConnection();
                    var sql =
                        new SQLiteCommand(
                            "select group_concat(g.[Name]) from Groups g join GroupFreq f on g.Id = f.GroupId " +
                            "where f.FreqId = @freqId", conn);
                    sql.Parameters.AddWithValue("@freqId", fr.Id);
                    // With no group links the aggregate gives a database null, and the cell stays
                    // null.
                    dr["Groups"] = sql.ExecuteScalar();
                }

                lock (_dataSet)
                {
                    ResetBrowseLiveFilter();
                    _dataSet.Tables[0].Rows.Add(dr);
                    // AcceptChanges marks the new row as unchanged, so the table holds no pending
                    // changes.
                    _dataSet.Tables[0].AcceptChanges();
                }

                SetWindowText(dgv.Rows.Count);
                PositionGrid(fr.Frequency);
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"An error occurred: " + ex.Message + "\n\r" + ex.StackTrace,
                    PluginDisplayName + @" Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// For example, 250 rows and a database file named freq.db give "ᶠᵐˢ Browse 250 Frequencies
        /// in 'freq.db'".
        /// </summary>
        private void SetWindowText(int rowCount)
        {
            Text = $@"ᶠᵐˢ Browse {rowCount} Frequencies in '{Path.GetFileName(Shared.DbFileName)}'";
        }

        /// <summary>
        /// Live-track only: finds the row by record Id, selects it and overwrites its cells from
        /// the record, without a reload. A missing Id or any other error is ignored.
        /// </summary>
        internal void GridRowUpdate(FreqRecord fr, bool updateGroups)
        {
            if (!_liveTrack)
            {
                return;
            }

            try
            {
                dgv.ClearSelection();
                // Looked up by Id, not frequency, so a record whose frequency changed is still
                // found.
                var idx = dgv.Rows.Cast<DataGridViewRow>().First(r => 
                    Convert.ToInt64(r.Cells["Id"].Value).Equals(fr.Id)).Index;
                dgv.Rows[idx].Selected = true;
                dgv.Rows[idx].Cells["Id"].Value = fr.Id;
                dgv.Rows[idx].Cells["Frequency"].Value = fr.Frequency;
                dgv.Rows[idx].Cells["Center"].Value = fr.Center;
                dgv.Rows[idx].Cells["Description"].Value = fr.Description;
                dgv.Rows[idx].Cells["Mode"].Value = fr.Mode;
                dgv.Rows[idx].Cells["Protocol"].Value = fr.Protocol;
                dgv.Rows[idx].Cells["Call Sign"].Value = fr.Callsign;
                dgv.Rows[idx].Cells["Service"].Value = fr.Service;
                dgv.Rows[idx].Cells["Shift Enabled"].Value = fr.ShiftEnabled;
                dgv.Rows[idx].Cells["Shift"].Value = fr.Shift;
                dgv.Rows[idx].Cells["Filter Type"].Value = fr.FilterType;
                dgv.Rows[idx].Cells["Filter Bandwidth"].Value = fr.FilterBandwidth;
                dgv.Rows[idx].Cells["Filter Order"].Value = fr.FilterOrder;
                dgv.Rows[idx].Cells["Step Size"].Value = fr.StepSize;
                dgv.Rows[idx].Cells["Squelch Enabled"].Value = fr.SquelchEnabled;
                dgv.Rows[idx].Cells["Squelch"].Value = fr.Squelch;
                dgv.Rows[idx].Cells["CW Shift"].Value = fr.CwShift;
                dgv.Rows[idx].Cells["Notes"].Value = fr.Notes;
                dgv.Rows[idx].Cells["Last Update"].Value = fr.Date;
                dgv.Rows[idx].Cells["Locked"].Value = fr.Locked;
                dgv.Rows[idx].Cells["Flagged"].Value = fr.Flagged;
                dgv.Rows[idx].Cells["Source"].Value = fr.Source;
                dgv.Rows[idx].Cells["FreqString"].Value = fr.Frequency.ToString(CultureInfo.InvariantCulture);
                dgv.Rows[idx].Cells["Heard"].Value = fr.Heard;
                dgv.Rows[idx].Cells["City"].Value = fr.City;
                dgv.Rows[idx].Cells["Country"].Value = fr.Country;
                dgv.Rows[idx].Cells["Power"].Value = fr.Power;
                dgv.Rows[idx].Cells["Azimuth"].Value = fr.Azimuth;
                dgv.Rows[idx].Cells["Target"].Value = fr.Target;
                dgv.Rows[idx].Cells["Start Time"].Value = fr.StartTime;
                dgv.Rows[idx].Cells["Stop Time"].Value = fr.StopTime;
                dgv.Rows[idx].Cells["Days"].Value = fr.Days;
                dgv.Rows[idx].Cells["Language"].Value = fr.Language;
                dgv.Rows[idx].Cells["Latitude"].Value = fr.Lat;
                dgv.Rows[idx].Cells["Longitude"].Value = fr.Long;
                dgv.Rows[idx].Cells["SpectrumDisplay"].Value = fr.SpectrumDisplay;
                // Set to empty text first, then to "Yes" when the record is shown on the spectrum,
                // matching what LoadDgv puts in sd.
                dgv.Rows[idx].Cells["Show on Spectrum"].Value = string.Empty;
                if (fr.SpectrumDisplay == 1)
                {
                    dgv.Rows[idx].Cells["Show on Spectrum"].Value = "Yes";
                }

                if (updateGroups)
                {
                    using var conn = Shared.GetSqlConnection();
                    var sql =
                        new SQLiteCommand(
                            "select group_concat(g.[Name]) from Groups g join GroupFreq f on g.Id = f.GroupId " +
                            "where f.FreqId = @freqId", conn);
                    sql.Parameters.AddWithValue("@freqId", fr.Id);
                    // A null from the query (no groups) is written to the cell as it is.
                    dgv.Rows[idx].Cells["Groups"].Value = sql.ExecuteScalar();
                }

                dgv.Invalidate();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// An empty handler keeps the grid from showing its own error dialog when a cell value
        /// cannot be shown or converted.
        /// </summary>
        private void DgvDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Resizes the grid to fill the space above the controls panel and centers the three
        /// panels. For example, a client 849 high and a panel 145 high give a grid of 702. A width
        /// of 1070 and a strip of 979 give a left of 45.
        /// </summary>
        private void BrowseSizeChanged(object sender, EventArgs e)
        {
            _isResizing = true;
            dgv.Height = ClientRectangle.Height - controlsPanel.Height - 2;
            choicesPanel.Left = (ClientSize.Width - choicesPanel.Width) / 2;
            // All three use the tab strip's width, which BrowseLoad gave to both panels.
            ActionsPanel.Left = (ClientSize.Width - choicesPanel.Width) / 2;
            FiltersPanel.Left = (ClientSize.Width - choicesPanel.Width) / 2;
            _isResizing = false;
        }

        private void ClearGroupButtonClick(object sender, EventArgs e)
        {
            groupFilter.SelectedIndex = groupFilter.FindStringExact(NeitherText);
        }

        private void ClearFlagLockButtonClick(object sender, EventArgs e)
        {
            flagsFilter.SelectedIndex = flagsFilter.FindStringExact(NeitherText);
        }

        /// <summary>
        /// Both radio buttons raise CheckedChanged when either changes, so the handler for the one
        /// being unchecked returns here. The chosen panel is moved under the tab strip and brought
        /// in front. The other one is disabled, so its hidden controls cannot take focus.
        /// </summary>
        private void BrowseActionsRB_CheckedChanged(object sender, EventArgs e)
        {
            if (!browseActionsRB.Checked)
            {
                return;
            }

            ActionsPanel.Enabled = true;
            ActionsPanel.Left = choicesPanel.Left;
            ActionsPanel.Top = choicesPanel.Top + choicesPanel.Height;
            ActionsPanel.BringToFront();
            ActionsPanel.Refresh();
            FiltersPanel.Enabled = false;
        }

        /// <summary>
        /// Mirror of BrowseActionsRB_CheckedChanged for the Filters panel.
        /// </summary>
        private void BrowseFiltersRB_CheckedChanged(object sender, EventArgs e)
        {
            if (!browseFiltersRB.Checked)
            {
                return;
            }

            FiltersPanel.Enabled = true;
            FiltersPanel.Left = choicesPanel.Left;
            FiltersPanel.Top = choicesPanel.Top + choicesPanel.Height;
            FiltersPanel.BringToFront();
            FiltersPanel.Refresh();
            ActionsPanel.Enabled = false;
        }

        /// <summary>
        /// The tab strip and both radio buttons always get the light gray background. Only in a
        /// dark theme is their text set to dark gray; in a light theme it keeps its color.
        /// </summary>
        private void SetRbTabColors()
        {
            choicesPanel.BackColor = Shared.FmsGrayColorLight;
            browseActionsRB.BackColor = Shared.FmsGrayColorLight;
            browseFiltersRB.BackColor = Shared.FmsGrayColorLight;

            if (!Shared.FmsThemeIsDark)
            {
                return;
            }

            browseActionsRB.ForeColor = Shared.FmsGrayColorDark;
            browseFiltersRB.ForeColor = Shared.FmsGrayColorDark;
        }

        /// <summary>
        /// Copies each theme value into both the Shared settings and _themeData, which later Edit
        /// dialogs receive. It then recolors the form and its controls. DefaultCellFormat is the
        /// grid's own style, so the cells change color too.
        /// </summary>
        public void UpdateTheme(ThemeData theme)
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

            DefaultCellFormat.ForeColor = theme.FmsForeColor;
            DefaultCellFormat.BackColor = theme.FmsBackColor;
            dgv.PerformLayout();
            SetRbTabColors();
        }

        public static string Copyright { get; } = "Copyright © Sample Author 2022";

        /// <summary>
        /// Disabled buttons keep the standard painting. Only enabled ones are painted by
        /// Shared.PaintButton.
        /// </summary>
        private void PaintButton(object sender, PaintEventArgs e)
        {
            if (!((Button)sender).Enabled)
            {
                return;
            }

            Shared.PaintButton(sender, e);
        }

        /// <summary>
        /// Toggles live track, updates the caption and button states, and saves the flag under the
        /// key BrowseLoad reads.
        /// </summary>
        private void LiveTrackClick(object sender, EventArgs e)
        {
            if (_liveTrack)
            {
                _liveTrack = false;
                liveTrack.Text = WmLiveTrackOff;
                SetButtonStates();
            }
            else
            {
                _liveTrack = true;
                liveTrack.Text = WmLiveTrackOn;
                SetButtonStates();
            }

            FmsConfig.SaveSetting(LiveTrackConfigKey, _liveTrack);
        }

        /// <summary>
        /// Closing is raised before FormClosing, so BrowseClosing has already saved the column
        /// layout when the grid is disposed here. A failed window-settings save is ignored.
        /// </summary>
        private void BrowseFormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                Shared.SaveWindowSettings(WindowConfigKey, Size, Location);
            }
            catch
            {
                // ignored
            }

            // Taken so that no load or positioning is running while the data and the grid are
            // released.
            lock (_gridLocker)
            {
                _dataSet.Dispose();
                dgv.DataSource = null;
                dgv.Dispose();
            }
        }

        /// <summary>
        /// Only the Delete key acts. It goes through the same confirmation and delete path as the
        /// button, and every other key is left to the grid.
        /// </summary>
        private void DgvKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
            {
                return;
            }

            DeleteButtonClick(sender, e);
        }
    }
}
