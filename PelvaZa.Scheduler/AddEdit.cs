/*
 * Lets the user create or edit a schedule: a name plus grid rows that each hold a local date, a
 * local time and a frequency. A positive _scheduleId means an existing schedule is loaded and
 * rewritten, and 0 means a new one. The Load handler builds the grid columns, reads the frequency
 * list into a lookup table for the combo column and, when editing, fills the rows from
 * ScheduleDetails. Save runs all its writes in one transaction and keeps the dialog open by
 * setting DialogResult to None when validation fails. CalendarColumn is the grid column used for
 * dates.
 */
namespace PelvaZa.Scheduler
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using PelvaZa.Common;
    
    public sealed partial class AddEdit : Form
    {
        private const string PluginDisplayName = "ᶠᵐˢ Scheduler";
        public static string Copyright { get; } = "Copyright © Sam Carter 2022";

        /// <summary>
        /// Greater than 0 selects edit mode in Load, Save and Shown; Save sets it to the new row id
        /// after inserting a schedule.
        /// </summary>
        private long _scheduleId;
        private string _currThemeName;
        private ThemeData? _themeData;
        /// <summary>
        /// scheduleId is 0 for a new schedule or an existing Schedules Id; theme supplies both the
        /// theme name used to recolour the form and the grid colours read in Load.
        /// </summary>
        public AddEdit(long scheduleId, ThemeData theme)
        {
            InitializeComponent();
            _scheduleId = scheduleId;
            _currThemeName = theme.FmsThemeName;
            _themeData = theme;
        }

        protected override CreateParams CreateParams // takes care of flickering
        {
            get
            {
                var cp = base.CreateParams;
                // ORs one extended-style bit into the base flags instead of replacing them, so the
                // window styles that Form sets are kept.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        private void AddEdit_Load(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // Theme colours are applied before the grid columns are built, so the grid cell styles
            // below are set after the general recolouring and take precedence over it.
            Shared.ChangeFormColors(this, _currThemeName);
            Shared.ChangeControlColors(this, Controls);
            Shared.SetButtonFocusColors(Controls);
            
            // Mono makes the form's BindingContext at its first use, by the frequency list, and
            // then moves the grid's current cell to the first one; it is made here, before the grid
            // has columns.
            _ = BindingContext;
            // Columns are rebuilt on each load: index 0 is the date, 1 the time and 2 the
            // frequency combo, and those indexes are relied on throughout the class.
            dgv.Columns.Clear();
            var date = new CalendarColumn{
                Name = "Date",
                SortMode = DataGridViewColumnSortMode.Automatic,
                HeaderText = "Local\nDate"
            };
            dgv.Columns.Add(date);
            var time = new TimeColumn
            {
                Name = "Time",
                SortMode = DataGridViewColumnSortMode.Automatic,
                HeaderText = "Local\nTime",
                Width = 60
            };
            dgv.Columns.Add(time);
            // Normal and alternating rows get the same colours, so the theme shows no row
            // striping.
            dgv.DefaultCellStyle.ForeColor = _themeData!.FmsForeColor;
            dgv.DefaultCellStyle.BackColor = _themeData.FmsBackColor;
            dgv.AlternatingRowsDefaultCellStyle.ForeColor = _themeData!.FmsForeColor;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = _themeData.FmsBackColor;
            dgv.RowHeadersWidth = 32;
            dgv.PerformLayout();

            DataTable freqTable;
            try
            {
                using var connection = Shared.GetSqlConnection();
                using var da = new SQLiteDataAdapter(
                    "select id, frequency, description from data order by frequency",
                    connection
                );
                freqTable = new DataTable{Locale = CultureInfo.InvariantCulture};
                // If this query fails, the method returns below before the frequency column exists
                // or any saved rows are loaded, leaving a grid with only the date and time
                // columns.
                da.Fill(freqTable);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(),
                    "ᶠᵐˢ Scheduler Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                Cursor = Cursors.Default;
                return;
            }

            // Lookup table for the combo column: Id matches data.id, and FreqData is the text
            // shown in the list.
            var fmStations = new DataTable();
            fmStations.Columns.Add(new DataColumn("Id", typeof(int)));
            fmStations.Columns.Add(new DataColumn("FreqData", typeof(string)));
            foreach (DataRow dataRow in freqTable.Rows)
            {
                var row = fmStations.NewRow();
                row["Id"] = dataRow.ItemArray[0]; // row id
                // Groups digits with commas. For example, 98100000 becomes "98,100,000", so the
                // row shows "98,100,000  " followed by its description.
                string tuneFreq = $"{dataRow.ItemArray[1]:##,###,###,###}"; // frequency in Hz
                row["FreqData"] = tuneFreq + "  " + dataRow.ItemArray[2]; // frequency in Hz + description
                fmStations.Rows.Add(row);
            }

            var stations = new DataGridViewComboBoxColumn
            {
                Width = 380,
                Name = "Frequency",
                FlatStyle = FlatStyle.Flat,
                DataSource = fmStations,
                DataPropertyName = "Id",
                ValueMember = "Id",
                DisplayMember = "FreqData",
                DropDownWidth = 500,
                SortMode = DataGridViewColumnSortMode.Automatic
            };
            dgv.Columns.Add(stations);
            // Mono's combo cell neither shows the text of the Id it holds nor commits the Id of the
            // text picked, and its list shows no text until a pick. These keep the Id in the cell
            // and its text on the screen; on .NET the cell already does the same.
            dgv.CellFormatting += (s, e) =>
            {
                // Only cells that hold an int Id are mapped. Text that has already been picked is
                // left as it is. An Id with no matching row formats as null.
                if (e.ColumnIndex != 2 || !(e.Value is int id)) return;
                e.Value = fmStations.Rows.Cast<DataRow>().Where(r => (int)r["Id"] == id).Select(r => r["FreqData"]).FirstOrDefault();
                e.FormattingApplied = true;
            };
            void StationToId(int row)
            {
                if (!(dgv[2, row].Value is string text)) return;
                // Turns the picked display text back into its Id. If no FreqData matches,
                // FirstOrDefault stores null, and Save then skips that row.
                dgv[2, row].Value = fmStations.Rows.Cast<DataRow>().Where(r => (string)r["FreqData"] == text).Select(r => r["Id"]).FirstOrDefault();
            }
            dgv.CellValueChanged += (s, e) =>
            {
                if (e.ColumnIndex != 2) return;
                // Mono reads the cells of the grid's new row as empty until the edit that adds the
                // row has ended, so a pick there is turned into its Id afterwards.
                if (e.RowIndex == dgv.NewRowIndex) dgv.BeginInvoke((Action)(() => StationToId(e.RowIndex)));
                else StationToId(e.RowIndex);
            };
            dgv.EditingControlShowing += (s, e) =>
            {
                // Preselects the list entry whose text equals the cell's formatted text. If there
                // is none, FindStringExact returns -1 and the list has no selection.
                if (e.Control is ComboBox list) list.SelectedIndex = list.FindStringExact(dgv.CurrentCell.FormattedValue as string);
            };

            // Only an existing schedule has saved rows to load; a new one starts with the grid's
            // empty new row.
            if (_scheduleId > 0)
            {
                try
                {

                    using (var connection = Shared.GetSqlConnection())
                    {
                        using (
                            var da = new SQLiteDataAdapter(
                                $"select StartDateTime, FreqId from ScheduleDetails where SchedId = {_scheduleId} order by Id",
                                connection
                            )
                        )
                        {
                            // The previous table is disposed and replaced, so each load reflects
                            // only the current schedule's details, in Id order.
                            _stationTable?.Dispose();
                            _stationTable = new DataTable();
                            da.Fill(_stationTable);
                            using var cmd = new SQLiteCommand($"select Name from Schedules where Id = {_scheduleId}", connection);
                            scheduleName.Text = cmd.ExecuteScalar().ToString();
                        }
                    }
                    dgv.Rows.Clear();
                    foreach (DataRow dataRow in _stationTable.Rows)
                    {
                        // StartDateTime is split at the first space into its date and time parts.
                        // Converting the time part alone yields today's date with that time, and
                        // the time cell uses only the time.
                        var split = dataRow.ItemArray[0].ToString().Split(' ');
                        var dt = Convert.ToDateTime(split[0]);
                        var tm = Convert.ToDateTime(split[1]);
                        var i = dgv.Rows.Add();
                        dgv.Rows[i].Cells[0].Value = dt;
                        dgv.Rows[i].Cells[1].Value = tm;
                        // The frequency is stored as an int so that the CellFormatting handler
                        // above recognises it and shows its text.
                        dgv.Rows[i].Cells[2].Value = Convert.ToInt32(dataRow.ItemArray[1]);
                    }
                    // The grid starts editing the first cell as the first row is added, before its
                    // values are set; the edit is given the value the cell now holds.
                    dgv.RefreshEdit();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(),
                        "ᶠᵐˢ Scheduler Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                }
            }

            Cursor = Cursors.Default;

        } // AddEdit_Load

        // local data
        private DataTable _stationTable = new DataTable();

        /// <summary>
        /// Buttons with DialogResult Cancel already close a modal dialog; Close also ends it when
        /// the form is shown modelessly.
        /// </summary>
        private void ButtonCancel_Click(
            object sender,
            EventArgs e
        )
        {
            Close();
        } // buttonCancel_Click

        private void ButtonSave_Click(
            object sender,
            EventArgs e
        )
        {
            // Setting DialogResult to None cancels the OK result set by the button, so the dialog
            // stays open for correction.
            if (string.IsNullOrEmpty(scheduleName.Text))
            {
                MessageBox.Show(
                    "Schedule Name is required",
                    "ᶠᵐˢ Scheduler Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                DialogResult = DialogResult.None;
                return;
            }

            // A count of 1 means the grid holds only its empty new row, which has no schedule data
            // in it.
            if (dgv.Rows.Count == 1)
            {
                if (dgv.Rows[0].Cells[2].Value != null)
                {
                    return;
                }

                MessageBox.Show(
                    "You must enter schedule information",
                    "ᶠᵐˢ Scheduler Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                DialogResult = DialogResult.None;
                return;
            }

            Cursor = Cursors.WaitCursor;
            var rows = 0;
            using (var connection = Shared.GetSqlConnection())
            {
                using (var trans = connection.BeginTransaction())
                {
                    try
                    {
                        SQLiteCommand cmd;
                        
                        // Editing replaces every detail row: the old ones are deleted and all rows
                        // are reinserted from the grid. Because this happens inside the
                        // transaction, a failure later rolls back the delete as well.
                        if (_scheduleId > 0)
                        {
                            cmd = new SQLiteCommand(
                                $"delete from ScheduleDetails where SchedId = {_scheduleId}",
                                connection
                            );
                            cmd.ExecuteNonQuery();
                            cmd = new SQLiteCommand(
                                $"update Schedules set name = @name where Id = {_scheduleId}",
                                connection
                            );
                            cmd.Parameters.AddWithValue("@name", scheduleName.Text);
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            cmd = new SQLiteCommand(
                                "insert into Schedules (name) values (@name)",
                                connection
                            );
                            cmd.Parameters.AddWithValue("@name", scheduleName.Text);
                            cmd.ExecuteNonQuery();
                            cmd = new SQLiteCommand(
                                "select last_insert_rowid()",
                                connection
                            );
                            // last_insert_rowid is read on the same connection right after the
                            // insert, so it returns the id of the schedule just created. That id
                            // is then used for the detail rows.
                            _scheduleId = Convert.ToInt64(cmd.ExecuteScalar());
                        }

                        var sql =
                            "insert into ScheduleDetails (SchedId, StartDateTime,FreqId) values ({0},\"{1}\",{2})";
                        foreach (DataGridViewRow dataGridViewRow in dgv.Rows)
                        {
                            var objFreq = dataGridViewRow.Cells[2].Value;
                            // Rows without a frequency, including the grid's new row, are skipped
                            // and not counted.
                            if (objFreq != null)
                            {
                                var objDate = dataGridViewRow.Cells[0].FormattedValue;
                                var objTime = dataGridViewRow.Cells[1].FormattedValue;
                                // The formatted date and time texts are joined and parsed back
                                // into one value. The seconds are written as 00, so 14:07:45 is
                                // stored as 14:07:00.
                                var dt = DateTime.Parse(objDate + " " + objTime);
                                string schedTime = $"{dt:yyyy-MM-dd HH:mm:00}";
                                cmd = new SQLiteCommand(
                                    string.Format(sql, _scheduleId, schedTime, objFreq),
                                    connection
                                );
                                cmd.ExecuteNonQuery();
                                rows++;
                            }
                        }

                        trans.Commit();
                        // Rows.Count includes the new row, hence the -1. For example, with 3
                        // filled rows plus the new row and only 2 having a frequency, 2 < 3
                        // triggers the warning. The rows that had a frequency are already
                        // committed when this shows.
                        if (rows > 0 && rows < dgv.Rows.Count - 1)
                        {
                            Cursor = Cursors.Default;
                            MessageBox.Show(
                                "One or more rows contain no frequency information",
                                "ᶠᵐˢ Scheduler Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error
                            );
                            DialogResult = DialogResult.None;
                            return;
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        // Rollback undoes the delete, update or insert made earlier in this
                        // transaction, so the stored schedule stays as it was before Save.
                        trans.Rollback();
                        MessageBox.Show(
                            "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(),
                            "ᶠᵐˢ Scheduler Error",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                        // Nothing was saved: the Close below ends the dialog as cancelled, not OK.
                        DialogResult = DialogResult.None;
                    }
                }
            }

            Cursor = Cursors.Default;
            Close();
        } // buttonSave_Click

        private void ButtonDeleteClick(
            object sender,
            EventArgs e)
        {
            // Only the first selected row is removed, and only when a whole row is selected, since
            // SelectedRows does not include rows with only a cell selected.
            if (dgv.SelectedRows.Count == 0)
            {
                return;
            }
            var selRow = dgv.SelectedRows[0];
            
            // The grid's new row cannot be removed, so selecting it does nothing.
            if (selRow.IsNewRow)
            {
                return;
            }

            dgv.Rows.Remove(selRow);

        } // buttonDeleteClick

        private void AddEdit_Shown(
            object sender,
            EventArgs e
        )
        {
            // A new schedule needs its name first, while an existing one already has a name, so
            // focus goes to the grid.
            if (_scheduleId == 0)
            {
                scheduleName.Focus();
                return;
            }
            dgv.Focus();
            return;

        }

        private void PaintButton(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void dgv_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 2)
            {
                return;
            }
            dgv.Cursor = Cursors.WaitCursor;
            // The wait cursor shows while the frequency combo prepares. BeginInvoke defers the
            // reset until queued messages are handled, and DoEvents processes the pending ones
            // before the cursor returns to default.
            dgv.BeginInvoke((MethodInvoker)(() =>
            {
                Application.DoEvents();
                dgv.Cursor = Cursors.Default;
            }));
        }

    } // public sealed partial class AddEdit : Form

    public class CalendarColumn : DataGridViewColumn
    {

        /// <summary>
        /// Rejects any template that is not a CalendarCell or derived from it; null is passed
        /// through to the base class.
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get => base.CellTemplate;
            set
            {
                // Ensure that the cell used for the template is a CalendarCell.
                if (value != null &&
                    !typeof(CalendarCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Must be a CalendarCell");
                }
                base.CellTemplate = value;
            }
        }

        public static string Copyright { get; } = "Copyright © Sam Carter 2022";

        /// <summary>
        /// Passes a new CalendarCell as the template, so every cell in the column is created from
        /// it.
        /// </summary>
        public CalendarColumn()
            : base(new CalendarCell())
        {
        }
    } // public class calendarColumn : DataGridViewColumn
    
} // namespace PelvaZa.Scheduler
