/*
 * Applies stored records and shortcuts to the SDR# radio and opens the editing dialogs for the
 * panel. ImportRadioSettings pushes a FreqRecord into the control interface and then reloads the
 * cached station table. Keyboard shortcuts, the F1–F10 preset buttons and clipboard copy/paste
 * also move the radio frequency. The browse window runs on its own thread (set to STA on Windows
 * NT), and the groups, protocols and services dialogs run on thread-pool tasks; each is tracked in
 * a field that is set while its dialog is open and cleared when ShowDialog returns. Selections and
 * edits from the browse and edit dialogs flow back through ImportRadioSettings. Presets are held
 * in memory as "frequency|center" strings indexed by the preset tag minus one, and are saved to
 * config with the description appended.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Common;
using SDRSharp.Radio;
using Timer = System.Timers.Timer;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrCollapsiblePanel : UserControl
    {
        #region Public methods

        /// <summary>
        /// Applies a stored record to the radio and refreshes the tables that depend on it. With
        /// updateRadio false, as after a browse-form edit, the radio and the current-text fields
        /// are left alone, and only the table reloads, grid positioning and Perform run. A record
        /// whose Frequency is 0 or less is handled the same way even when updateRadio is true.
        /// </summary>
        internal void ImportRadioSettings(FreqRecord settings, bool updateRadio)
        {
            // Once the form is closing nothing is touched, so a late event from a sub-form cannot
            // drive the radio or the database.
            if (_formClosing)
            {
                return;
            }
            try
            {
                // Cleared on every call and set again below only when the radio is retuned to a
                // frequency that has more than one row.
                _scanMultipleRecordsExist = false;

                if (updateRadio && settings.Frequency > 0)
                {
                    // The flag is raised before the center frequency changes, and
                    // _resetPreventFreqChangeRecursion is started right after that write.
                    _preventFreqChangeRecursion = true;

                    // UserDefined tuning is selected before CenterFrequency is written, the same
                    // order PresetMouseClick uses.
                    _controlInterface.TuningStyle = TuningStyle.UserDefined;
                    _controlInterface.CenterFrequency = settings.Center;
                    _resetPreventFreqChangeRecursion.Start();

                    // Mode, filter, shift, squelch, CW shift and step size are applied before the
                    // tuned frequency, so SetFrequency is the last radio write. ShiftEnabled and
                    // SquelchEnabled are stored as integers, and Convert.ToBoolean turns any
                    // non-zero value into true.
                    SetCurrentMode(settings.Mode);
                    _controlInterface.FilterBandwidth = settings.FilterBandwidth;
                    _controlInterface.FilterType = GetFilterType(settings.FilterType);
                    _controlInterface.FrequencyShift = settings.Shift;
                    _controlInterface.FrequencyShiftEnabled = Convert.ToBoolean(settings.ShiftEnabled);
                    _controlInterface.FilterOrder = settings.FilterOrder;
                    _controlInterface.SquelchThreshold = settings.Squelch;
                    _controlInterface.SquelchEnabled = Convert.ToBoolean(settings.SquelchEnabled);
                    _controlInterface.CWShift = settings.CwShift;
                    _controlInterface.StepSize = settings.StepSize;
                    // Raised again right before SetFrequency, so the flag is true at that call
                    // whatever changed it during the setter calls above.
                    _preventFreqChangeRecursion = true;
                    _controlInterface.SetFrequency(settings.Frequency, false);

                    // These fields hold the text of the record last tuned. EditButtonClick uses
                    // the description to find the matching row and pre-fills the editor from the
                    // rest, and MenuSetClick saves the description with a preset.
                    _currDescription = settings.Description;
                    _currProtocol = settings.Protocol;
                    _currService = settings.Service;
                    _currCallsign = settings.Callsign;
                    _currNotes = settings.Notes;
                    _currDate = settings.Date;
                    try
                    {
                        // Counts the rows that share this frequency; two or more set the flag. Any
                        // database error is swallowed and leaves the flag false.
                        var sql = "select count(*) from data where frequency = @frequency";

                        using var cmd = new SQLiteCommand(sql, _conn);
                        cmd.Parameters.AddWithValue("@frequency", settings.Frequency);
                        if (Convert.ToInt32(cmd.ExecuteScalar()) > 1)
                        {
                            _scanMultipleRecordsExist = true;
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
                // The station table is reloaded on every call, including when updateRadio is
                // false, so a browse-form edit is reflected in the cache.
                LoadStationTable();
                // The scan frequency table is reloaded only when scanning by group and scanning is
                // allowed.
                if (scanGroupRB.Checked && _scanCanScan)
                {
                    LoadScanFreqTable();
                }
                // If the browse window is open, its grid moves to the record's frequency.
                _browseForm?.PositionGrid(settings.Frequency);

                // Perform is called on every path that reaches here, whether or not the radio
                // settings changed.
                _controlInterface.Perform();
            }
            catch (ArgumentOutOfRangeException)
            {
                // The SDR# setters throw ArgumentOutOfRangeException without naming the setting,
                // so the message can only ask the user to check all values; this case is not
                // logged.
                MessageBox.Show($"SDR# refused one of your settings as being invalid but didn't say which one.  \n\r\n\r" +
                    $"Verify that all values are 'reasonable' SDR# radio settings and try again.",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Any other failure is logged with the method name and shown with its message and
                // stack trace.
                var error = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
                LogError(error, MethodBase.GetCurrentMethod().Name);
                MessageBox.Show("An error occurred: " + error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds the in-memory station table from the whole data table. Columns whose names
        /// contain spaces are aliased, for example [call sign] to CallSign, so code reading the
        /// DataTable can use names without spaces. The old table is disposed and replaced with a
        /// new instance rather than cleared. Errors are logged and shown.
        /// </summary>
        internal void LoadStationTable()
        {
            try
            {
                lock (_stationTable)
                {
                    using var da = new SQLiteDataAdapter(
                        "select frequency,description,service,id, protocol, [call sign] CallSign, mode, notes, locked, flagged, [filter bandwidth] as FilterBandwidth, " +
                        "Heard, StepSize, City, Country, Shift, [Shift Enabled] as ShiftEnabled, [Filter Order] as FilterOrder, Squelch, [Filter Type] as FilterType, " +
                        "[Squelch Enabled] as SquelchEnabled, [CW Shift] as CWShift, Source, Center from data", _conn);
                    if (_stationTable != null)
                    {
                        _stationTable.Dispose();
                        _stationTable = null;
                    }
                    _stationTable = new DataTable();

                    da.Fill(_stationTable);
                }
            }
            catch (Exception ex)
            {
                var error = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
                LogError(error, MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the enum name of the current detector type, or null when the value has no name,
        /// as Enum.GetName does.
        /// </summary>
        internal string GetCurrentMode()
        {
            return Enum.GetName(typeof(DetectorType), _controlInterface.DetectorType);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Converts stored mode text to a DetectorType by removing hyphens and parsing the rest as
        /// an enum name, case-sensitively. A null or unknown name throws inside the try and is
        /// ignored, leaving the detector unchanged. The form-closing check keeps this from touching
        /// the radio during shutdown.
        /// </summary>
        private void SetCurrentMode(string modeText)
        {
            if (_formClosing)
            {
                return;
            }
            try
            {
                _controlInterface.DetectorType = (DetectorType)Enum.Parse(typeof(DetectorType), modeText.Replace("-", string.Empty));
            }
            catch (Exception)
            {
                // sometimes weird modes are set
            }
        }

        /// <summary>
        /// Routes key presses from the parent form into ProcessCmdKey. A message carrying
        /// WmSyskeydown is built because ProcessCmdKey ignores anything that is not a key-down
        /// message.
        /// </summary>
        private void ParentFormKeyDown(object sender, KeyEventArgs e)
        {
            var msg = new Message { Msg = WmSyskeydown };
            ProcessCmdKey(ref msg, e.KeyData);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg != WmKeydown && msg.Msg != WmSyskeydown) return false;
            var me = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

            switch (keyData)
            {
                case Keys.F1:
                    var lbl1 = new Label { Tag = "1" };
                    PresetMouseClick(lbl1, me);
                    break;

                case Keys.F2:
                    var lbl2 = new Label { Tag = "2" };
                    PresetMouseClick(lbl2, me);
                    break;

                case Keys.F3:
                    var lbl3 = new Label { Tag = "3" };
                    PresetMouseClick(lbl3, me);
                    break;

                case Keys.F4:
                    var lbl4 = new Label { Tag = "4" };
                    PresetMouseClick(lbl4, me);
                    break;

                case Keys.F5:
                    var lbl5 = new Label { Tag = "5" };
                    PresetMouseClick(lbl5, me);
                    break;

                case Keys.F6:
                    var lbl6 = new Label { Tag = "6" };
                    PresetMouseClick(lbl6, me);
                    break;

                case Keys.F7:
                    var lbl7 = new Label { Tag = "7" };
                    PresetMouseClick(lbl7, me);
                    break;

                case Keys.F8:
                    var lbl8 = new Label { Tag = "8" };
                    PresetMouseClick(lbl8, me);
                    break;

                case Keys.F9:
                    var lbl9 = new Label { Tag = "9" };
                    PresetMouseClick(lbl9, me);
                    break;

                case Keys.F10:
                    // F10 maps to preset 10; its Tag is "10", not "0".
                    var lbl0 = new Label { Tag = "10" };
                    PresetMouseClick(lbl0, me);
                    break;

                case Keys.E | Keys.Control | Keys.Alt:
                    editButton.PerformClick();
                    break;

                // Rounds up to the next multiple of the step size. With 145,512,500 and a 25,000
                // step, 5820.5 steps rounds up to 5821, giving 145,525,000. A frequency already on
                // a multiple stays where it is.
                case Keys.PageUp | Keys.Control | Keys.Alt:
                    var frq1 = (double)_controlInterface.Frequency;
                    var steps1 = (double)_controlInterface.StepSize;
                    var newfrq1 = Math.Ceiling(frq1 / steps1) * steps1;
                    _controlInterface.Frequency = Convert.ToInt64(newfrq1);
                    break;

                // Rounds down to a multiple of the step size, so the same 145,512,500 with a
                // 25,000 step becomes 145,500,000.
                case Keys.PageDown | Keys.Control | Keys.Alt:
                    var frq2 = (double)_controlInterface.Frequency;
                    var steps2 = (double)_controlInterface.StepSize;
                    var newfrq2 = Math.Floor(frq2 / steps2) * steps2;
                    _controlInterface.Frequency = Convert.ToInt64(newfrq2);
                    break;

                case Keys.I | Keys.Control | Keys.Alt:
                    var info = new string[5];

                    info[0] = "Version: " + ProductVersion;
                    // The modified time comes from the file of the running assembly.
                    var fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    info[1] = $"Last Modified: {fi.LastWriteTime}";
                    info[2] = "Database: " + Shared.DbFileName;

                    try
                    {
                        // Reads Rev from the Version table; any failure shows an
                        // unreadable-database message instead.
                        using var cmd = new SQLiteCommand("select Rev from Version", _conn);
                        var rev = Convert.ToInt32(cmd.ExecuteScalar());
                        info[3] = $"Database Version: {rev}";
                    }
                    catch (Exception)
                    {
                        info[3] = "Database Version: Unable to read the database!";
                    }

                    var sdrRunningMode = string.Empty;

                    // Pointer size tells whether the process runs as 64-bit or 32-bit; any other
                    // size leaves the text empty.
                    if (IntPtr.Size == 8)
                    {
                        sdrRunningMode = "x64";
                    }
                    else if (IntPtr.Size == 4)
                    {
                        sdrRunningMode = "x86";
                    }

                    info[4] = "Running mode: " + sdrRunningMode;

                    var msg2 = $"Frequency Manager + Scanner {Copyright}\n{info[0]}\n{info[1]}\n{info[2]}\n" +
                               $"{info[3]}\n{info[4]}";
                    try
                    {
                        // The tooltip stays for 5 seconds beside the group box, and display errors
                        // are ignored.
                        _appInfo.Show(msg2, this, new Point(fmGroupBox.Width, 20), 5000);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    break;
            }
            return false;
        }

        #endregion Private methods

        #region ScanControl Events

        /// <summary>
        /// Copies the radio's step size into _stepSize and makes it the increment of the scan lower
        /// and upper frequency boxes, so their arrows move by one tuning step.
        /// </summary>
        private void GetStepSize()
        {
            _stepSize = _controlInterface.StepSize;
            scanLowerFreqNud.Increment = _stepSize;
            scanUpperFreqNud.Increment = _stepSize;
        }

        #endregion ScanControl Events

        #region MF Form Events

        /// <summary>
        /// Gives the panel itself keyboard focus.
        /// </summary>
        private void ForceFocus(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Selects all the text of the NumericUpDown that raised the event; the sender must be a
        /// NumericUpDown, or the cast throws.
        /// </summary>
        private static void NudSelectAll(object sender, EventArgs e)
        {
            var nd = (NumericUpDown)sender;
            nd.Select(0, nd.Text.Length);
        }

        /// <summary>
        /// Copies the current frequency as plain digits, and the invariant culture keeps
        /// culture-specific formatting out of the clipboard text. The confirmation appears just
        /// right of the clicked control, and errors in showing it are ignored.
        /// </summary>
        private void CopyFreqClick(object sender, EventArgs e)
        {
            Clipboard.SetText(_controlInterface.Frequency.ToString(CultureInfo.InvariantCulture));
            var ctl = (Control)sender;
            try
            {
                _copyResult.Show("Copied OK", this, new Point(ctl.Left + ctl.Width + 5, ctl.Top - 3), 2000);
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// Tunes the radio to a frequency taken from clipboard text. Nothing happens while
        /// scanning, when there is no text on the clipboard, or when the text is not a number in
        /// the current culture. Short numbers are scaled up: a value below 1000 is taken as
        /// megahertz, so 145.5 becomes 145,500,000.
        /// </summary>
        private void PasteFreqClick(object sender, EventArgs e)
        {
            if (IsScanning) return;
            var data = Clipboard.GetDataObject();
            if (data == null) return;
            if (!data.GetDataPresent(DataFormats.Text)) return;

            // Leading zeros are trimmed before parsing, and NumberStyles.Any also accepts group
            // separators and currency symbols.
            if (!decimal.TryParse(((string)data.GetData(DataFormats.Text))!.Trim().TrimStart('0'), NumberStyles.Any, CultureInfo.CurrentCulture, out var frq)) return;
            if (frq < 1000) frq *= 1000000;
            // A value from 1000 up to 9999 is taken as megahertz typed without its point, like
            // those below. 1455, for example, becomes 145,500,000.
            if (frq < 10000) frq *= 100000;
            // Values from 10,000 to 99,999 and from 100,000 to 999,999 are scaled into the same
            // range, so 14550 and 145500 both become 145,500,000.
            if (frq < 100000) frq *= 10000;
            if (frq < 1000000) frq *= 1000;

            _appInfo.Show("Waiting for SDR# ", this, new Point(pasteFreq.Left, pasteFreq.Top - 20), 7000);
            // ScanSetFreq runs on a thread-pool task, so the click handler returns without waiting
            // for SDR# to retune. The tooltip above announces the wait for up to 7 seconds.
            Task.Run((Action)(() => ScanSetFreq(Convert.ToInt64(frq))));
        }

        private void CopyFreqMouseHover(object sender, EventArgs e)
        {
            try
            {
                _appInfo.Show("Copy the current Frequency to the clipboard", this, new Point(copyFreq.Left, copyFreq.Top - 20), 2000);
            }
            catch
            {
                // ignored
            }
        }

        private void PasteFreqMouseHover(object sender, EventArgs e)
        {
            try
            {
                _appInfo.Show("Paste a Frequency into the Radio", this, new Point(pasteFreq.Left, pasteFreq.Top - 20), 2000);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Opens the tools menu at the button's right edge.
        /// </summary>
        private void ToolsButtonClick(object sender, EventArgs e)
        {
            var r = toolsButton.DisplayRectangle;
            toolsMenu.Show((Control)sender, new Point(r.Left + r.Width, r.Top));
        }

        /// <summary>
        /// Highlights the preset and shows its frequency, with thousands separators, and its
        /// description. Tags run from "1" to "10" and index the preset arrays from 0. An empty
        /// entry, or one starting with a NUL character, shows no tooltip, but the highlight stays
        /// until PresetMouseLeave.
        /// </summary>
        private void PresetMouseHover(object sender, EventArgs e)
        {
            var preset = (Control)sender;
            preset.BackColor = SystemColors.ActiveBorder;
            // show tooltip for presets
            var idx = Convert.ToInt16(preset.Tag) - 1;

            if (string.IsNullOrEmpty(_presetFreqs[idx])) return;
            if (_presetFreqs[idx][0] == '\0') return;
            var freqCtr = _presetFreqs[idx].Split('|');
            // Only the first "|" part, the tuned frequency, is shown; the center part is left out.
            var presetText = $"F{preset.Tag}: {Convert.ToInt64(freqCtr[0]):N0}\n{_presetDescriptions[idx]}";
            try
            {
                // The tooltip is placed three preset heights above the button, offset by the group
                // box's left edge.
                _presetInfo.Show(presetText, this, new Point(fmGroupBox.Left + preset.Left, preset.Top - (preset.Height * 3) - 5), 2000);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Restores the themed background after the hover or right-click highlight.
        /// </summary>
        private void PresetMouseLeave(object sender, EventArgs e)
        {
            var preset = (Control)sender;
            preset.BackColor = Shared.FmsBackColor;
            preset.Refresh();
        }

        /// <summary>
        /// A right click opens the Set/Clear menu for this preset, and any other click tunes to the
        /// stored preset. The menu items take the preset's Tag, so MenuSetClick and MenuClearClick
        /// know which slot to change. ProcessCmdKey also calls this with a synthetic Label and a
        /// left click.
        /// </summary>
        private void PresetMouseClick(object sender, MouseEventArgs e)
        {
            var preset = (Control)sender;
            if (e.Button == MouseButtons.Right)
            {
                preset.BackColor = SystemColors.ActiveBorder;
                var r = preset.DisplayRectangle;
                presetMenu.Items[0].Text = "Set " + preset.Text;
                presetMenu.Items[0].Tag = preset.Tag;
                presetMenu.Items[1].Text = "Clear " + preset.Text;
                presetMenu.Items[1].Tag = preset.Tag;
                presetMenu.Show(sender as Control, new Point(r.Left, r.Top + r.Height));
                return;
            }
            var idx = Convert.ToInt16(preset.Tag) - 1;

            if (string.IsNullOrEmpty(_presetFreqs[idx])) return;
            // The entry format is "frequency|center", as written by MenuSetClick; an empty slot or
            // a frequency of 0 does nothing.
            var freqCtr = _presetFreqs[idx].Split('|');
            var freq = Convert.ToInt64(freqCtr[0]);
            var center = Convert.ToInt64(freqCtr[1]);
            if (freq == 0) return;
            _controlInterface.TuningStyle = TuningStyle.UserDefined;   // have to switch this to user!
            // The center is set first and the tuned frequency last, matching the order in
            // ImportRadioSettings.
            _controlInterface.CenterFrequency = center;
            _controlInterface.Frequency = freq;
        }

        /// <summary>
        /// Stores the radio's current frequency and center in the slot named by the menu item's
        /// Tag, with _currDescription as its label. The saved setting has a third "|" part, the
        /// description, which the in-memory string does not carry.
        /// </summary>
        private void MenuSetClick(object sender, EventArgs e)
        {
            var mi = (ToolStripMenuItem)sender;
            var ctl = Convert.ToInt16(mi.Tag) - 1;
            _presetFreqs[ctl] = $"{_controlInterface.Frequency}|{_controlInterface.CenterFrequency}";
            _presetDescriptions[ctl] = _currDescription;
            Config.SaveSetting($"Preset{mi.Tag}",
                               _controlInterface.Frequency.ToString(CultureInfo.InvariantCulture) + "|" +
                               _controlInterface.CenterFrequency.ToString(CultureInfo.InvariantCulture) + "|" + _currDescription);
        }

        /// <summary>
        /// Empties the slot's frequency and description in memory and saves an empty setting for
        /// it.
        /// </summary>
        private void MenuClearClick(object sender, EventArgs e)
        {
            var mi = (ToolStripMenuItem)sender;
            var ctl = Convert.ToInt16(mi.Tag) - 1;
            _presetFreqs[ctl] = string.Empty;
            _presetDescriptions[ctl] = string.Empty;
            Config.SaveSetting($"preset{mi.Tag}", string.Empty);
        }

        #endregion MF Form Events

        #region subForm Events

        #region Browse form

        /// <summary>
        /// Mode names passed to the browse window and to the editor's record.
        /// </summary>
        internal string[] Modes { get; set; }

        /// <summary>
        /// Runs on the thread started by BrowseButtonCheckChanged. ShowDialog blocks that thread
        /// until the browse window closes, and then the field is cleared. Handlers are wired before
        /// the window is shown, so selections and edits come back to this panel. Any exception is
        /// swallowed.
        /// </summary>
        private void BrowseWindowLauncher()
        {
            try
            {
                _browseForm = new Browse(_controlInterface.Frequency, this, Modes)
                {
                    Icon = _parentFormIcon,
                };

                _browseForm.FormClosing += BrowseFormFormClosing;
                _browseForm.StationSelected += BrowseFormStationSelected;
                _browseForm.StationEdited += BrowseFormStationEdited;
                Shared.ChangeColors(_browseForm.Controls);
                _browseForm.Cursor = Cursors.WaitCursor;
                _browseForm.ShowDialog();
                _browseForm = null;
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            // ReSharper restore EmptyGeneralCatchClause
            {
            }
        }

        /// <summary>
        /// Checking the button opens the browse window on a new thread unless one is already open,
        /// and the thread is set to STA on Windows NT. Unchecking the button asks the open window
        /// to close. Button colours follow the theme.
        /// </summary>
        private void BrowseButtonCheckChanged(object sender, EventArgs e)
        {
            try
            {
                if (browseButton.Checked)
                {
                    if (_browseForm != null) return;

                    var t = new Thread(BrowseWindowLauncher);
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        t.SetApartmentState(ApartmentState.STA);
                    }
                    t.Start();
                    if (!Shared.ThemeIsDark)
                    {
                        browseButton.BackColor = Shared.ThemeGrayColor;
                    }
                }
                else
                {
                    _browseForm?.CloseBrowse();
                    if (Shared.ThemeIsDark)
                    {
                        browseButton.BackColor = Shared.ThemeDarkColor;
                    }
                    else
                    {
                        browseButton.BackColor = Shared.ThemeLightColor;
                    }
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// A null record means the edited row was deleted, so only the station table is reloaded.
        /// Otherwise the record is imported without retuning the radio.
        /// </summary>
        private void BrowseFormStationEdited(object sender, StationEditedEventArgs e)
        {
            if (e.Record == null)
            {
                // record was deleted
                LoadStationTable();
                return;
            }

            ImportRadioSettings(e.Record, false);
        }

        /// <summary>
        /// A selected station retunes the radio to its stored settings.
        /// </summary>
        private void BrowseFormStationSelected(object sender, StationSelectedEventArgs e)
        {
            ImportRadioSettings(e.Record, true);
        }

        /// <summary>
        /// Unchecking the button resets its colour through BrowseButtonCheckChanged, and clearing
        /// the field lets a later check open a new window.
        /// </summary>
        private void BrowseFormFormClosing(object sender, FormClosingEventArgs e)
        {
            browseButton.Checked = false;
            _browseForm = null;
        }

        #endregion Browse form

        #region Edit form

        /// <summary>
        /// Opens the editor for the current radio state. It first looks for a row with the current
        /// frequency and _currDescription; when one is found, every column fills the record, which
        /// keeps fields such as location and schedule. Tuning fields are then overwritten with live
        /// radio values and the current text fields, so the editor shows what the radio is doing
        /// now. On OK the result is applied to the radio and added to or updated in the browse
        /// grid, and the tables are reloaded whether or not OK was pressed.
        /// </summary>
        private void EditButtonClick(object sender, EventArgs e)
        {
            try
            {
                var exists = false;

                FreqRecord record = new();

                // get current data and pre-fill dialog
                var sql = "select * from Data where frequency = @frequency and description = @description";
                using (var cmd = new SQLiteCommand(sql, _conn))
                {
                    cmd.Parameters.AddWithValue("@frequency", _controlInterface.Frequency);
                    cmd.Parameters.AddWithValue("@description", _currDescription);
                    using var da = new SQLiteDataAdapter(cmd);
                    _dataSet = new DataSet();
                    da.Fill(_dataSet);
                }
                // Only the first matching row is used when several rows share the frequency and
                // description.
                if (_dataSet.Tables[0].Rows.Count > 0)
                {
                    exists = true;
                    var sr = _dataSet.Tables[0].Rows[0];
                    record.Id = Convert.ToInt32(sr["Id"].ToString());
                    record.Frequency = Convert.ToInt64(sr["Frequency"]);
                    record.Center = Convert.ToInt64(sr["Center"]);
                    record.Description = sr["Description"].ToString();
                    record.Mode = sr["Mode"].ToString();
                    record.Protocol = sr["Protocol"].ToString();
                    record.Callsign = sr["Call Sign"].ToString();
                    record.Service = sr["Service"].ToString();
                    record.ShiftEnabled = Convert.ToInt32(sr["Shift Enabled"]);
                    record.Shift = Convert.ToInt64(sr["Shift"]);
                    record.FilterBandwidth = Convert.ToInt32(sr["Filter Bandwidth"]);
                    record.FilterOrder = Convert.ToInt32(sr["Filter Order"]);
                    record.SquelchEnabled = Convert.ToInt32(sr["Squelch Enabled"]);
                    record.Squelch = Convert.ToInt32(sr["Squelch"]);
                    record.CwShift = Convert.ToInt32(sr["CW Shift"]);
                    record.Notes = sr["Notes"].ToString();
                    record.Date = !string.IsNullOrEmpty(sr["Date"].ToString()) ? sr["Date"].ToString() : _currDate;
                    record.Locked = Convert.ToBoolean(sr["Locked"]);
                    record.Flagged = Convert.ToBoolean(sr["Flagged"]);
                    record.Azimuth = sr["Azimuth"].ToString();
                    record.City = sr["City"].ToString();
                    record.Country = sr["Country"].ToString();
                    record.Days = sr["Days"].ToString();
                    record.Heard = Convert.ToBoolean(sr["Heard"]);
                    record.Language = sr["Language"].ToString();
                    record.Lat = sr["Lat"].ToString();
                    record.Long = sr["Long"].ToString();
                    // An empty Power becomes 0 instead of failing conversion.
                    record.Power = string.IsNullOrEmpty(sr["Power"].ToString()) ? 0 : Convert.ToInt32(sr["Power"]);
                    record.StartTime = sr["StartTime"].ToString();
                    record.StopTime = sr["StopTime"].ToString();
                    record.Target = sr["Target"].ToString();
                    record.StepSize = Convert.ToInt32(sr["StepSize"]);
                    record.Source = sr["Source"].ToString();
                }

                // set current radio vals in form
                record.Frequency = _controlInterface.Frequency;
                record.Center = _controlInterface.CenterFrequency;
                record.Description = _currDescription;
                record.Mode = GetCurrentMode();
                // An empty protocol or service is shown as Shared.UnidText.
                record.Protocol = _currProtocol.Length > 0 ? _currProtocol : Shared.UnidText;
                record.Callsign = _currCallsign;
                record.Service = _currService.Length > 0 ? _currService : Shared.UnidText;
                record.ShiftEnabled = Convert.ToInt32(_controlInterface.FrequencyShiftEnabled);
                record.Shift = _controlInterface.FrequencyShift;
                record.FilterBandwidth = _controlInterface.FilterBandwidth;
                record.FilterOrder = _controlInterface.FilterOrder;
                record.SquelchEnabled = Convert.ToInt32(_controlInterface.SquelchEnabled);
                record.Squelch = _controlInterface.SquelchThreshold;
                record.CwShift = _controlInterface.CWShift;
                record.Notes = _currNotes;
                record.Date = _currDate;
                record.StepSize = _controlInterface.StepSize;

                // The filter type's enum name is parsed as a WindowType, and its value minus one
                // indexes _filterTypes, so a value of 1 maps to the first entry. The same index is
                // also passed to the editor.
                var idx = (int)Enum.Parse(typeof(WindowType), _controlInterface.FilterType.ToString()) - 1;
                record.FilterType = _filterTypes[idx];
                record.ModesList = Modes;
                // show edit windows with current info if it exists
                using var edit = new Edit(record, _filterTypes, idx, GetCurrentMode()) { Icon = _parentFormIcon };
                Shared.ChangeColors(edit.Controls);
                // Nothing is applied when the dialog is cancelled.
                if (edit.ShowDialog() == DialogResult.OK)
                {
                    // save values from editor
                    record = edit.RecordData;

                    // set radio new or existing record values
                    ImportRadioSettings(edit.RecordData, true);

                    // Applying with updateRadio true has already reloaded the station table and,
                    // when scanning by group, the scan table.
                    if (_browseForm != null)
                    {
                        // The grid row is updated only when the row existed and the editor was not
                        // adding a new record; otherwise a row is added.
                        if (exists && edit.IsAddingRecord == false)
                        {
                            _browseForm.GridRowUpdate(record, true);
                        }
                        else
                        {
                            _browseForm.GridRowAdd(record, true);
                        }
                    }
                }
                // Here the scan table is reloaded when scanning by frequency, the case that
                // ImportRadioSettings does not cover.
                if (scanFreqRB.Checked && _scanCanScan)
                {
                    LoadScanFreqTable();
                }

                LoadStationTable();
            }
            catch (Exception ex)
            {
                // ReSharper disable once LocalizableElement
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion Edit form

        #region Groups form

        /// <summary>
        /// Opens the groups dialog on the calling task's thread. The field guard allows only one
        /// dialog at a time, and the field is cleared when the dialog closes. Errors are swallowed.
        /// </summary>
        private void GroupWindowLauncher()
        {
            try
            {
                if (_groupForm != null) return;
                _groupForm = new Groups
                {
                    Icon = _parentFormIcon
                };

                _groupForm.GroupsUpdated += GroupFormGroupsUpdated;

                Shared.ChangeColors(_groupForm.Controls);
                _groupForm.ShowDialog();
                _groupForm = null;
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            // ReSharper restore EmptyGeneralCatchClause
            {
            }
        }

        /// <summary>
        /// Launches the dialog on a thread-pool task, so the handler returns without waiting for
        /// the dialog to close.
        /// </summary>
        private void EditGroups(object sender, EventArgs e)
        {
            try
            {
                Task.Run((Action)GroupWindowLauncher);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// After groups change, the selected group's name is remembered, the group list is reloaded
        /// and the same name is reselected, falling back to Shared.NoneText when it no longer
        /// exists. Then this panel's own GroupsUpdated event is raised.
        /// </summary>
        private void GroupFormGroupsUpdated(object sender, PelvaZa.Common.GroupsUpdatedEventArgs e)
        {
            try
            {
                var currGroup = Shared.NoneText;

                var item = (DataRowView)groupList.SelectedItem;
                if (item != null)
                {
                    currGroup = item.Row["Name"].ToString();
                }
                LoadScanGroupList();
                SetGroupListSelection(currGroup);
                GroupsUpdated?.Invoke(this, new GroupsUpdatedEventArgs());
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// FindStringExact returns -1 when no item matches the name, and in that case the none
        /// entry is selected instead.
        /// </summary>
        private void SetGroupListSelection(string currGroup)
        {
            groupList.SelectedIndex = groupList.FindStringExact(currGroup, 0);

            if (groupList.SelectedIndex == -1)
            {
                groupList.SelectedIndex = groupList.FindStringExact(Shared.NoneText, 0);
                groupList.Text = Shared.NoneText;
                return;
            }

            groupList.Text = currGroup;
        }

        #endregion Groups form

        #region Protocols form

        /// <summary>
        /// Follows the same single-instance pattern as the groups dialog, and deletions reload the
        /// browse grid through ProtocolDeleted.
        /// </summary>
        private void ProtocolWindowLauncher()
        {
            try
            {
                if (_protocolForm != null) return;
                _protocolForm = new Protocols
                {
                    Icon = _parentFormIcon
                };
                _protocolForm.RowDeleted += ProtocolDeleted;
                Shared.ChangeColors(_protocolForm.Controls);
                _protocolForm.ShowDialog();
                _protocolForm.Refresh();
                _protocolForm = null;
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            // ReSharper restore EmptyGeneralCatchClause
            {
            }
        }

        private void EditProtocols(object sender, EventArgs e)
        {
            try
            {
                Task.Run((Action)ProtocolWindowLauncher);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// LoadDgv is called with 0 only when the browse window is open.
        /// </summary>
        private void ProtocolDeleted(object sender, EventArgs e)
        {
            _browseForm?.LoadDgv(0);
        }

        #endregion Protocols form

        #region Services form

        /// <summary>
        /// Follows the same single-instance pattern as the protocols dialog, for services.
        /// </summary>
        private void ServicesWindowLauncher()
        {
            try
            {
                if (_serviceForm != null) return;
                _serviceForm = new Services
                {
                    Icon = _parentFormIcon
                };
                _serviceForm.RowDeleted += ServiceDeleted;
                Shared.ChangeColors(_serviceForm.Controls);
                _serviceForm.ShowDialog();
                _serviceForm = null;
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            // ReSharper restore EmptyGeneralCatchClause
            {
            }
        }

        private void ServiceDeleted(object sender, EventArgs e)
        {
            _browseForm?.LoadDgv(0);
        }

        /// <summary>
        /// Runs ServicesWindowLauncher on a thread-pool task.
        /// </summary>
        private void EditServices(object sender, EventArgs e)
        {
            try
            {
                Task.Run(() => ServicesWindowLauncher());
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        #endregion Services form

        #endregion subForm Events

        #region Scanner form

        /// <summary>
        /// PasteFreqClick does nothing while this is true.
        /// </summary>
        public bool IsScanning { get; set; }

        #endregion Scanner form
    }
}
