/*
 * Edits Data rows through a form built from the Fields table, where each entry names a label, a
 * FreqRecord property, a Data column and an input kind. The single-record constructor fills inputs
 * from the record by reflection; the bulk constructor greys every check box and group instead.
 * SaveClick reads each input through FieldValue, builds one parameterised insert or update from
 * the values that are set, runs SaveGroups on the same connection and commits. Group rows and list
 * items share one index order, which SaveGroups and LoadGroups depend on. For a single record, the
 * saved values are then copied back into the record and StationEdited is raised.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;

namespace PelvaZa.FreqMgr
{
    /// <summary>
    /// Edits one record, or several at once. It covers every Data column that FreqRecord carries
    /// and the record's groups. A single record is updated, or added when it is not stored yet;
    /// a bulk edit writes only the fields the user set (a blank field, a grey check box or a grey
    /// group leaves the rows as they are).
    /// </summary>
    internal sealed class Edit : Form
    {
        private const string PluginDisplayName = "ᶠᵐˢ Frequency Manager + Scanner";

        // Label, FreqRecord member, Data column, kind: T text, N number, F flag, or the list a
        // drop-down offers (M modes, W filter types, P protocols, S services, Z step sizes).
        private static readonly string[][] Fields =
        {
            new[] { "Frequency", "Frequency", "Frequency", "N" },
            new[] { "Center", "Center", "Center", "N" },
            new[] { "Description", "Description", "Description", "T" },
            new[] { "Mode", "Mode", "Mode", "M" },
            new[] { "Protocol", "Protocol", "Protocol", "P" },
            new[] { "Call Sign", "Callsign", "Call Sign", "T" },
            new[] { "Service", "Service", "Service", "S" },
            new[] { "Step Size", "StepSize", "StepSize", "Z" },
            new[] { "Filter Type", "FilterType", "Filter Type", "W" },
            new[] { "Filter Bandwidth", "FilterBandwidth", "Filter Bandwidth", "N" },
            new[] { "Filter Order", "FilterOrder", "Filter Order", "N" },
            new[] { "Shift Enabled", "ShiftEnabled", "Shift Enabled", "F" },
            new[] { "Shift", "Shift", "Shift", "N" },
            new[] { "Squelch Enabled", "SquelchEnabled", "Squelch Enabled", "F" },
            new[] { "Squelch", "Squelch", "Squelch", "N" },
            new[] { "CW Shift", "CwShift", "CW Shift", "N" },
            new[] { "Notes", "Notes", "Notes", "T" },
            new[] { "Last Update", "Date", "Date", "T" },
            new[] { "Flagged", "Flagged", "Flagged", "F" },
            new[] { "Ignored", "Locked", "Locked", "F" },
            new[] { "Heard", "Heard", "Heard", "F" },
            new[] { "Show on Spectrum", "SpectrumDisplay", "SpectrumDisplay", "F" },
            new[] { "City", "City", "City", "T" },
            new[] { "Country", "Country", "Country", "T" },
            new[] { "Power", "Power", "Power", "N" },
            new[] { "Azimuth", "Azimuth", "Azimuth", "T" },
            new[] { "Target", "Target", "Target", "T" },
            new[] { "Start Time", "StartTime", "StartTime", "T" },
            new[] { "Stop Time", "StopTime", "StopTime", "T" },
            new[] { "Days", "Days", "Days", "T" },
            new[] { "Language", "Language", "Language", "T" },
            new[] { "Latitude", "Lat", "Lat", "T" },
            new[] { "Longitude", "Long", "Long", "T" },
            new[] { "Source", "Source", "Source", "T" }
        };

        /// <summary>
        /// Keyed by the Data column name (field[2]), not the label, so lookups such as "Date" or
        /// "Filter Type" must use the column spelling.
        /// </summary>
        private readonly Dictionary<string, Control> _inputs = new();
        /// <summary>
        /// Item i stands for row i of _groupTable; both are filled in the same order in the shared
        /// constructor.
        /// </summary>
        private readonly CheckedListBox _groups = new() { Name = "groups", Dock = DockStyle.Fill, CheckOnClick = true };
        /// <summary>
        /// Null in bulk mode; set only by the single-record constructor.
        /// </summary>
        private readonly FreqRecord _rec;
        /// <summary>
        /// Null in single-record mode; its being null is how FieldValue and SaveClick tell the two
        /// modes apart.
        /// </summary>
        private readonly long[] _ids;
        /// <summary>
        /// Id and Name of every group except the one named Shared.NoneText, ordered by name.
        /// </summary>
        private readonly DataTable _groupTable = new();

        /// <summary>
        /// Raised only after a single-record save, carrying the updated record.
        /// </summary>
        public event EventHandler<StationEditedEventArgs> StationEdited;

        /// <summary>Edits one record; one that is not stored yet is added.</summary>
        internal Edit(FreqRecord rec, string[] filterTypes, int filterTypeNdx, string mode, FreqMgrPanel fm, ThemeData theme)
            : this(filterTypes, rec.ModesList ?? fm.Modes, theme)
        {
            _rec = rec;
            // A record that is not flagged as updating is treated as new, so Save will insert
            // rather than update.
            IsAddingRecord = !rec.UpdatingRec;
            Text = IsAddingRecord ? "ᶠᵐˢ Add Frequency" : "ᶠᵐˢ Edit Frequency";
            foreach (var field in Fields)
            {
                // field[1] must match a FreqRecord property name exactly, or GetProperty returns
                // null and the constructor throws.
                var value = typeof(FreqRecord).GetProperty(field[1]).GetValue(rec);
                switch (_inputs[field[2]])
                {
                    case CheckBox box:
                        // Flag columns hold numbers, so any non-zero value shows as checked.
                        box.Checked = Convert.ToInt32(value) != 0;
                        break;
                    case ComboBox combo when field[3] == "Z":
                        // The stored value is a step size, not a list position, so the matching
                        // row of the step size table is looked up to get the index.
                        combo.SelectedIndex = Shared.StepSizeTable.Rows.IndexOf(Shared.StepSizeTable.Select($"Value = {value}").FirstOrDefault());
                        break;
                    case Control input:
                        // Invariant culture keeps numbers such as Frequency free of group
                        // separators.
                        input.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
                        break;
                }
            }
            ((ComboBox)_inputs["Mode"]).Text = mode;
            ((ComboBox)_inputs["Filter Type"]).SelectedIndex = filterTypeNdx;
            // A new record has no GroupFreq links yet, so its groups all start cleared.
            if (!IsAddingRecord) LoadGroups(rec.Id);
        }

        /// <summary>Edits several records at once: every field starts unset.</summary>
        internal Edit(long[] ids, string[] filterTypes, string[] modes, FreqMgrPanel fm, ThemeData theme)
            : this(filterTypes, modes, theme)
        {
            _ids = ids;
            Text = $"ᶠᵐˢ Edit {ids.Length} Frequencies";
            foreach (var input in _inputs.Values)
            {
                // Grey means unset: FieldValue returns null for it, so that column is left out of
                // the update. ThreeState is false, so a click moves the box to checked or
                // unchecked.
                if (input is CheckBox box) box.CheckState = CheckState.Indeterminate;
            }
            // A disabled input makes FieldValue return null, so with this setting off a bulk edit
            // never touches the Date column.
            _inputs["Date"].Enabled = FmsConfig.GetBooleanSetting("FreqAllowBulkEditDateChange");
            // Grey groups are skipped by SaveGroups, so membership only changes for groups the
            // user clicks.
            for (var i = 0; i < _groups.Items.Count; i++) _groups.SetItemCheckState(i, CheckState.Indeterminate);
        }

        /// <summary>
        /// Shared layout for both modes: one label and one input per Fields entry in a two-column
        /// table, the group list on the right and Save/Cancel at the bottom.
        /// </summary>
        private Edit(string[] filterTypes, string[] modes, ThemeData theme)
        {
            // Must run before the loop, which fills the step size list from this table.
            Shared.BuildStepSizeTable();
            Size = new Size(520, 720);
            StartPosition = FormStartPosition.CenterScreen;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (var field in Fields)
            {
                // Protocol and Service lists stay editable so a name not yet in their tables can
                // be typed; the other lists accept only their items.
                Control input = field[3] switch
                {
                    "F" => new CheckBox { ThreeState = false },
                    "T" or "N" => new TextBox(),
                    _ => new ComboBox { DropDownStyle = field[3] is "P" or "S" ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList }
                };
                input.Name = field[1];
                input.Dock = DockStyle.Fill;
                if (input is ComboBox combo)
                {
                    switch (field[3])
                    {
                        // A null mode list falls back to the shared one.
                        case "M": combo.Items.AddRange(modes ?? Shared.GetModesList()); break;
                        case "W": combo.Items.AddRange(filterTypes); break;
                        case "P": combo.Items.AddRange(Names("select Name from Protocol order by Name")); break;
                        case "S": combo.Items.AddRange(Names("select Name from Service order by Name")); break;
                        case "Z": combo.Items.AddRange(Shared.StepSizeTable.Rows.Cast<DataRow>().Select(r => r["Name"]).ToArray()); break;
                    }
                }
                _inputs[field[2]] = input;
                table.Controls.Add(new Label { Text = field[0], AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(input);
            }

            using (var conn = Shared.GetSqlConnection())
            using (var adapter = new SQLiteDataAdapter("select Id, Name from Groups where Name <> @none order by Name", conn))
            {
                // Passed as a parameter so that group is excluded and never shown.
                adapter.SelectCommand.Parameters.AddWithValue("@none", Shared.NoneText);
                adapter.Fill(_groupTable);
            }
            foreach (DataRow row in _groupTable.Rows) _groups.Items.Add(row["Name"].ToString());
            var groupBox = new GroupBox { Text = "Groups", Dock = DockStyle.Right, Width = 150 };
            groupBox.Controls.Add(_groups);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var save = new Button { Name = "saveButton", Text = "Save" };
            // Only Save has a click handler; Cancel closes through its DialogResult.
            save.Click += SaveClick;
            buttons.Controls.AddRange(new Control[] { cancel, save });
            Controls.Add(table);
            Controls.Add(groupBox);
            Controls.Add(buttons);
            CancelButton = cancel;
            UpdateTheme(theme);
        }

        /// <summary>True while the editor adds a record that was not stored before.</summary>
        internal bool IsAddingRecord { get; }

        /// <summary>
        /// Close is marshalled to the UI thread when called from another thread.
        /// </summary>
        internal void CloseEditWindow()
        {
            if (InvokeRequired) BeginInvoke(new Action(Close));
            else Close();
        }

        public void UpdateTheme(ThemeData theme)
        {
            Shared.ChangeFormColors(this, theme.FmsThemeName);
            Shared.ChangeControlColors(this, Controls);
        }

        /// <summary>
        /// Reads the first column of each row as a string, for filling the Protocol and Service
        /// lists.
        /// </summary>
        private static object[] Names(string sql)
        {
            using (var conn = Shared.GetSqlConnection())
            using (var reader = new SQLiteCommand(sql, conn).ExecuteReader())
            {
                var names = new List<object>();
                while (reader.Read()) names.Add(reader.GetString(0));
                return names.ToArray();
            }
        }

        private void LoadGroups(long freqId)
        {
            using (var conn = Shared.GetSqlConnection())
            {
                var cmd = new SQLiteCommand("select GroupId from GroupFreq where FreqId = @id", conn);
                cmd.Parameters.AddWithValue("@id", freqId);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Maps a group Id to its row index, which is also its list index. An Id
                        // not in the table, such as the excluded group, is not checked.
                        var index = _groupTable.Rows.IndexOf(_groupTable.Select($"Id = {reader.GetInt64(0)}").FirstOrDefault());
                        if (index >= 0) _groups.SetItemChecked(index, true);
                    }
                }
            }
        }

        /// <summary>The value a field holds for its column, or null when it is left unset.</summary>
        private object FieldValue(string[] field)
        {
            // Returns null for unset, 1/0 for a flag, the step size value for the step list, and
            // text or a long for the rest.
            var input = _inputs[field[2]];
            switch (input)
            {
                case CheckBox box:
                    return box.CheckState == CheckState.Indeterminate ? null : (object)(box.Checked ? 1 : 0);
                case ComboBox combo when field[3] == "Z":
                    return combo.SelectedIndex < 0 ? null : Shared.StepSizeTable.Rows[combo.SelectedIndex]["Value"];
                default:
                    // A blank text field is unset only in bulk mode; for a single record it is
                    // saved.
                    if (!input.Enabled || (_ids != null && input.Text.Length == 0)) return null;
                    if (field[3] != "N") return input.Text;
                    // A single record with an empty number field stores 0, while its text fields
                    // store an empty string.
                    if (input.Text.Length == 0) return 0L;
                    // Parsed with the current culture; "145500000" gives 145500000L, while "12.5"
                    // throws and the save is refused.
                    if (long.TryParse(input.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var number)) return number;
                    throw new FormatException($"{field[0]} must be a whole number.");
            }
        }

        private void SaveClick(object sender, EventArgs e)
        {
            try
            {
                // ToList runs every FieldValue before any database work, so a bad number fails
                // before the connection opens.
                var values = Fields.Select(f => new { Field = f, Value = FieldValue(f) }).Where(v => v.Value != null).ToList();
                using (var conn = Shared.GetSqlConnection())
                using (var transaction = conn.BeginTransaction())
                {
                    var cmd = new SQLiteCommand(conn);
                    // Parameter @p{i} lines up with column i of the list below.
                    for (var i = 0; i < values.Count; i++) cmd.Parameters.AddWithValue($"@p{i}", values[i].Value);
                    // Brackets are needed because some column names, such as "Call Sign", hold
                    // spaces.
                    var columns = values.Select(v => $"[{v.Field[2]}]").ToList();
                    // One id list serves both modes; for a single record it holds the record's own
                    // Id.
                    var ids = _ids ?? new long[] { _rec.Id };
                    if (_ids == null && IsAddingRecord)
                    {
                        cmd.CommandText = $"insert into Data ({string.Join(",", columns)}) values ({string.Join(",", values.Select((v, i) => $"@p{i}"))})";
                        cmd.ExecuteNonQuery();
                        // The new row id replaces the placeholder so SaveGroups links the inserted
                        // record.
                        ids[0] = conn.LastInsertRowId;
                    }
                    else if (values.Count > 0)
                    {
                        // One command is reused for every id; only the @id value changes between
                        // runs.
                        cmd.CommandText = $"update Data set {string.Join(",", columns.Select((c, i) => $"{c} = @p{i}"))} where Id = @id";
                        cmd.Parameters.AddWithValue("@id", 0L);
                        foreach (var id in ids)
                        {
                            cmd.Parameters["@id"].Value = id;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    SaveGroups(conn, ids);
                    // Nothing is kept unless the data and group writes all succeed; an exception
                    // skips Commit.
                    transaction.Commit();

                    if (_ids == null)
                    {
                        // Copied back so the record the caller holds matches the stored row.
                        _rec.Id = (int)ids[0];
                        foreach (var v in values)
                        {
                            var property = typeof(FreqRecord).GetProperty(v.Field[1]);
                            // Values arrive as long, int or string and are converted to each
                            // property's type.
                            property.SetValue(_rec, Convert.ChangeType(v.Value, property.PropertyType, CultureInfo.InvariantCulture));
                        }
                    }
                }

                if (_rec != null) StationEdited?.Invoke(this, new StationEditedEventArgs(_rec));
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // The form stays open, so the user can correct the input and save again.
                MessageBox.Show(this, "The record was not saved: " + ex.Message, PluginDisplayName + " Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>A checked group links every record, a cleared one unlinks it; a grey one is left alone.</summary>
        private void SaveGroups(SQLiteConnection conn, long[] ids)
        {
            // Both commands are built once and reused for every group and record.
            var remove = new SQLiteCommand("delete from GroupFreq where FreqId = @freqId and GroupId = @groupId", conn);
            var add = new SQLiteCommand("insert into GroupFreq (GroupId, FreqId) values (@groupId, @freqId)", conn);
            for (var i = 0; i < _groups.Items.Count; i++)
            {
                var state = _groups.GetItemCheckState(i);
                if (state == CheckState.Indeterminate) continue;
                foreach (var id in ids)
                {
                    // A checked group deletes the link before inserting it, so a record already in
                    // the group does not gain a second link.
                    foreach (var cmd in state == CheckState.Checked ? new[] { remove, add } : new[] { remove })
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@freqId", id);
                        // The row index equals the list index, which gives the group's Id.
                        cmd.Parameters.AddWithValue("@groupId", _groupTable.Rows[i]["Id"]);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
