/*
 * Connects the panel to the SDR# control interface for tuning. Radio property-change events drive
 * a lookup of the current frequency in an in-memory station table, and the first matching row
 * supplies the description, callsign and other fields and, when allowed, the radio's mode and
 * filter settings. LoadStationTable fills that table from the SQLite data table under
 * _stationTableLocker and rebuilds the frequency list drawn on the spectrum;
 * SpectrumAnalyzerFreqDesc paints that text together with scan status letters. ImportRadioSettings
 * pushes a whole record into the radio and sets _preventFreqChangeRecursion so the next lookup is
 * skipped and the imported description survives, with a timer that clears the flag otherwise.
 * Keyboard shortcuts, clipboard copy and paste, and ten preset labels offer further ways to tune.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Timer = System.Timers.Timer;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrPanel : UserControl
    {
        /// <summary>
        /// Custom paint handler for the spectrum: draws the current description at the left and,
        /// during an active scan, status letters and the signal level at the right, using the
        /// rectangles laid out by CalcSpectrumAnalyzerTextRectangles.
        /// </summary>
        private void SpectrumAnalyzerFreqDesc(CustomPaintEventArgs e)
        {
            // Every text area is painted over before drawing, including areas that get no letter
            // on this pass, so a letter shown on an earlier pass is covered once its condition no
            // longer holds.
            e.Graphics.FillRectangle(_transparentBrush, _cutoffRect);
            e.Graphics.FillRectangle(_transparentBrush, _watchdogRect);
            e.Graphics.FillRectangle(_transparentBrush, _timerRect);
            e.Graphics.FillRectangle(_transparentBrush, _multiRect);
            e.Graphics.FillRectangle(_transparentBrush, _dbRect);
            e.Graphics.FillRectangle(_transparentBrush, _descRect);

            // The description is drawn on every paint, even when not playing or scanning; a null
            // description draws as empty text.
            e.Graphics.DrawString(_currDescription ?? "", _boldFont, _descriptionBrush, _descRect, _format);

            // Status letters and the level appear only while the radio plays, a scan is active and
            // the current level is below 0; a level of 0 or more hides all of them.
            if (!_controlInterface.IsPlaying || _scanCurrentdB >= 0 || !IsScanning) return;

            // M marks more than one record on the frequency, T the not-busy timer, W the watchdog
            // and C the cutoff; each timer letter appears only while that timer's IsRunning is
            // true.
            if (_scanMultipleRecordsExist) e.Graphics.DrawString("M", _timerFont, _descriptionBrush, _multiRect, _format);
            if (_scanNotBusyTimer.IsRunning) e.Graphics.DrawString("T", _timerFont, _descriptionBrush, _timerRect, _format);
            if (_scanWatchdog.IsRunning) e.Graphics.DrawString("W", _timerFont, _descriptionBrush, _watchdogRect, _format);
            if (_scanCutoff.IsRunning) e.Graphics.DrawString("C", _timerFont, _descriptionBrush, _cutoffRect, _format);
            // The level text is drawn only when _scanCanScan is set, for example "[-72dBFS]".
            if (_scanCanScan) e.Graphics.DrawString($"[{_scanCurrentdB}dBFS]", _boldFont, _descriptionBrush, _dbRect, _format);
        }

        /// <summary>
        /// Rebuilds the fonts and the six text rectangles from the spectrum's current font and
        /// width, so it must run before SpectrumAnalyzerFreqDesc can place its text correctly.
        /// </summary>
        private void CalcSpectrumAnalyzerTextRectangles()
        {
            // Without a spectrum control the fonts and rectangles are left as they were.
            if (_spectrum == null) return;

            // The old fonts are disposed before new ones are made, so repeated calls do not keep
            // the earlier font handles alive.
            _timerFont?.Dispose();
            _boldFont?.Dispose();
            _timerFont = new Font(_spectrum.Font.FontFamily, 6);
            _boldFont = new Font(_spectrum.Font, _descriptionFontWeight);
            var textWidth = TextRenderer.MeasureText("C", _timerFont).Width;
            // Rectangles are laid out right to left. C sits 30 pixels in from the spectrum's right
            // edge, and W, T and M each end at the left edge of the previous one. All sit at y = 8
            // and are as wide as their letter measures in the 6-point font.
            _cutoffRect = new Rectangle(_spectrum.Width - 30 - textWidth, 8, textWidth, _timerFont.Height);
            textWidth = TextRenderer.MeasureText("W", _timerFont).Width;
            _watchdogRect = new Rectangle(_cutoffRect.Left - textWidth, 8, textWidth, _timerFont.Height);
            textWidth = TextRenderer.MeasureText("T", _timerFont).Width;
            _timerRect = new Rectangle(_watchdogRect.Left - textWidth, 8, textWidth, _timerFont.Height);
            textWidth = TextRenderer.MeasureText("M", _timerFont).Width;
            _multiRect = new Rectangle(_timerRect.Left - textWidth, 8, textWidth, _timerFont.Height);
            // The dB box is sized to a wide sample so any level fits. For example, a width of 800
            // with 6-pixel letters puts C at x 764, W at 758, T at 752 and M at 746, and the dB
            // box ends at 746.
            textWidth = TextRenderer.MeasureText("[-8888dBFS]", _spectrum.Font).Width;
            _dbRect = new Rectangle(_multiRect.Left - textWidth, 5, textWidth, _spectrum.Font.Height);
            // The description gets everything from x = 0 up to the left edge of the dB box.
            _descRect = new Rectangle(0, 5, _dbRect.Left, _spectrum.Font.Height);
        }

        /// <summary>
        /// Reacts to SDR# property changes by name. Theme values are mirrored into Shared and
        /// _themeData, a frequency change triggers the station lookup and the FreqChange event, and
        /// bandwidth and step changes refresh the cached scan values.
        /// </summary>
        private void ControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Each theme value is copied both into Shared and into _themeData, so later
                // UpdateTheme calls and newly themed controls read the same values.
                case "ThemeIsDark":
                    Shared.FmsThemeIsDark = _controlInterface.ThemeIsDark;
                    _themeData.FmsThemeIsDark = Shared.FmsThemeIsDark;
                    break;

                case "ThemeForeColor":
                    Shared.FmsForeColor = _controlInterface.ThemeForeColor;
                    _themeData.FmsForeColor = Shared.FmsForeColor;
                    break;

                case "ThemeBackColor":
                    Shared.FmsBackColor = _controlInterface.ThemeBackColor;
                    _themeData.FmsBackColor = Shared.FmsBackColor;
                    break;

                case "ThemePanelColor":
                    Shared.FmsPanlColor = _controlInterface.ThemePanelColor;
                    _themeData.FmsPanlColor = Shared.FmsPanlColor;
                    break;

                case "ThemeName":
                    // An unchanged theme name returns at once, which also skips the SetRbTabColors
                    // call at the end of this method.
                    if (_controlInterface.ThemeName == _currThemeName) return;
                    _currThemeName = _controlInterface.ThemeName;
                    Shared.FmsThemeName = _currThemeName;
                    _themeData.FmsThemeName = _currThemeName;
                    // While the load event is running, only the stored theme values are updated;
                    // recoloring of controls and open forms is skipped.
                    if (_inLoadEvent) break;
                    Shared.ChangeUserControlColors(this, _currThemeName);
                    Shared.ChangeControlColors(this, Controls);

                    //update preset panel colors
                    preset1.BackColor = Shared.FmsBackColor;
                    preset2.BackColor = Shared.FmsBackColor;
                    preset3.BackColor = Shared.FmsBackColor;
                    preset4.BackColor = Shared.FmsBackColor;
                    preset5.BackColor = Shared.FmsBackColor;
                    preset6.BackColor = Shared.FmsBackColor;
                    preset7.BackColor = Shared.FmsBackColor;
                    preset8.BackColor = Shared.FmsBackColor;
                    preset9.BackColor = Shared.FmsBackColor;
                    preset10.BackColor = Shared.FmsBackColor;

                    //update open forms
                    EditForm?.UpdateTheme(_themeData);
                    BrowseForm?.UpdateTheme(_themeData);
                    _groupForm?.UpdateTheme(_themeData);
                    _protocolForm?.UpdateTheme(_themeData);
                    _serviceForm?.UpdateTheme(_themeData);
                    break;

                case "CenterFrequency":
                    BuildSpectrumFrequencyList();
                    break;

                // The lookup runs under the station-table lock, so LoadStationTable cannot swap
                // the table during it. It is skipped during an active scan or when the table is
                // empty, and in that case the import flag is dropped.
                case "Frequency":
                    lock (_stationTableLocker)
                        if (!_scanBusyScanning && _stationTable.Rows.Count > 0) ProcessFreqChange();
                        // No lookup ran, so an imported description must not pick a later one.
                        else _importedRecord = false;
                    // CurrFreq and the FreqChange event follow the lookup, so subscribers get the
                    // description it just set, or the unchanged previous one when the lookup was
                    // skipped.
                    CurrFreq = _controlInterface.Frequency;
                    var templ = new FreqChangeEventArgs {Frequency = CurrFreq, Description = _currDescription};
                    FreqChange?.Invoke(this, templ);
                    break;

                case "TunableBandwidth":
                    _tunableBandwidth = _controlInterface.TunableBandwidth;
                    // For example, a tunable bandwidth of 2,000,000 Hz gives a half size of
                    // 1,000,000. The float cast makes the scale a fractional ratio rather than an
                    // integer quotient, and a zero bandwidth gives an infinite or NaN scale
                    // instead of throwing.
                    _scanHalfSpectrumSize = _tunableBandwidth / 2;
                    _scanResolutionScale = (float) _controlInterface.FFTResolution / _tunableBandwidth;
                    break;

                case "StepSize":
                    GetStepSize();
                    break;
            }

            // Runs after every handled property except the unchanged-ThemeName case, which returns
            // early.
            SetRbTabColors();
        }

        /// <summary>
        /// Timer callback that clears the flag set by ImportRadioSettings, so the flag is dropped
        /// once the timer fires even if no frequency change consumed it.
        /// </summary>
        private void ResetPreventFreqChangeRecursionElapsed(object sender, ElapsedEventArgs e)
        {
            _preventFreqChangeRecursion = false;
        }

        /// <summary>
        /// Looks up the radio's frequency in the station table, loads the first match into the
        /// _curr fields, and optionally applies that match's radio settings or retunes. It then
        /// raises FreqDataChanged and updates the browse grid.
        /// </summary>
        private void ProcessFreqChange()
        {
            // While the form is closing, nothing is looked up or changed.
            if (_formClosing) return;

            // One frequency change after an import is swallowed here. The flag is cleared and the
            // lookup is skipped, so the description and settings that ImportRadioSettings set stay
            // in place.
            if (_preventFreqChangeRecursion)
            {
                _preventFreqChangeRecursion = false;
                // The import's own frequency change is consumed here; the imported description
                // must not pick the record for a later, different frequency.
                _importedRecord = false;
                return;
            }

            try
            {
                var screenFrequency = _controlInterface.Frequency;
                // A DataTable filter expression; the frequency is a number, so it is written
                // unquoted.
                var stmt = $"Frequency = {screenFrequency}";

                DataRow[] rows;
                // While scanning a group rather than a frequency range, the second
                // StationTableSelect argument is true; in every other case it is false.
                if (_scanBusyScanning)
                    rows = StationTableSelect(stmt, !_scanIsScanningFreqRange);
                else
                    rows = StationTableSelect(stmt, false);

                // check to see if we have multiple rows on the screen frequency - we'll handle this as special cases for scanning
                _scanMultipleRecordsExist = rows.Length > 1;

                // After an import, the first select still measures whether the frequency holds
                // several records, and then the filter is narrowed to the imported description.
                // Single quotes are doubled for the filter syntax, so Tower's becomes Tower''s.
                // _importedRecord is cleared so only this one lookup uses the description.
                if (_currDescription != string.Empty && _importedRecord)
                {
                    // if a user has incorrectly entered multiple entries for the same frequency we can leverage the description to identify the most likely one to use
                    _importedRecord = false;
                    stmt = $"Frequency = {screenFrequency} and Description =  '{_currDescription?.Replace("'", "''")}'";
                }

                // The second select uses the possibly narrowed filter; without an import it
                // repeats the same query.
                if (_scanBusyScanning)
                    rows = StationTableSelect(stmt, !_scanIsScanningFreqRange);
                else
                    rows = StationTableSelect(stmt, false);

                // All current fields are reset, so text from the previous frequency cannot carry
                // over when no row matches.
                _currDescription = string.Empty;
                _currCallsign = string.Empty;
                _currProtocol = string.Empty;
                _currService = string.Empty;
                _currNotes = string.Empty;

                var city = string.Empty;
                if (rows.Length > 0)
                {
                    // if we found a matching db row, adjust radio settings
                    var newFreq = screenFrequency;
                    // The loop body ends in a break on every path, so only the first returned row
                    // is applied, even when several match.
                    foreach (var row in rows)
                    {
                        // Text reads are guarded on their own; a failure is logged and the radio
                        // settings below are still applied.
                        try
                        {
                            _currNotes = row["Notes"].ToString();
                            _currDescription = row["Description"].ToString();
                            _currCallsign = row["CallSign"].ToString();
                            _currProtocol = row["Protocol"].ToString();
                            _currService = row["Service"].ToString();
                            city = row["City"] + " " + row["Country"];
                        }
                        catch (Exception ex)
                        {
                            LogError(
                                "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" +
                                ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
                        }

                        // Stored filter names containing spaces or hyphens are rewritten in the
                        // row itself to enum member names. GetFilterType applies the same mapping
                        // and also handles Hann-Poisson.
                        switch (row["FilterType"].ToString())
                        {
                            case @"Blackman-Harris":
                                row["FilterType"] = @"Blackman";
                                break;
                            case @"Blackman-Harris 4":
                                row["FilterType"] = @"BlackmanHarris4";
                                break;
                            case @"Blackman-Harris 7":
                                row["FilterType"] = @"BlackmanHarris7";
                                break;
                        }

                        // The radio's mode, filter, shift, squelch and CW settings come from the
                        // row only when scanning is possible or the update-radio-from-database
                        // option is set; otherwise only the text fields change.
                        if (_scanCanScan || _freqUpdateRadioFromDb)
                        {
                            SetCurrentMode(row["Mode"].ToString());
                            _controlInterface.FilterBandwidth = Convert.ToInt32(row["FilterBandwidth"]);
                            _controlInterface.FilterType = GetFilterType(row["FilterType"].ToString());
                            _controlInterface.FrequencyShift = Convert.ToInt64(row["Shift"]);
                            _controlInterface.FrequencyShiftEnabled = Convert.ToBoolean(row["ShiftEnabled"]);
                            _controlInterface.FilterOrder = Convert.ToInt32(row["FilterOrder"]);
                            _controlInterface.SquelchThreshold = Convert.ToInt32(row["Squelch"]);
                            _controlInterface.SquelchEnabled = Convert.ToBoolean(row["SquelchEnabled"]);
                            _controlInterface.CWShift = Convert.ToInt32(row["CWShift"]);
                        }

                        // Retuning is skipped when the radio already sits on the row frequency or
                        // the step is 6,250 Hz or less, unless a frequency-range scan without
                        // skipping is running. It also stops when the row frequency equals the
                        // screen frequency. Otherwise ScanSetFreq tunes to the row frequency, and
                        // any exception from it simply ends the loop.
                        newFreq = Convert.ToInt64(row["Frequency"]);
                        if ((_controlInterface.Frequency == newFreq || _stepSize <= 6250) &&
                            (!_scanIsScanningFreqRange || _scanSkipFreq))
                            break;
                        if (screenFrequency == newFreq) break;
                        try
                        {
                            ScanSetFreq(newFreq);
                        }
                        catch
                        {
                            break;
                        }

                        break;
                    }

                    // The browse grid is positioned on the row frequency; during a scan that is
                    // not a frequency-range scan, the description is passed as well.
                    if (BrowseForm != null)
                    {
                        if (IsScanning && !_scanIsScanningFreqRange)
                            BrowseForm.PositionGrid(newFreq, _currDescription);
                        else
                            BrowseForm.PositionGrid(newFreq);
                    }
                }
                else
                {
                    // With no matching row, the description becomes the shared unidentified text
                    // while the other fields stay empty.
                    _currDescription = Shared.UnidText;
                }

                // MultipleRecsOnFreq reflects the first, unnarrowed select, so it counts every
                // record on the frequency and not just those matching the description.
                var templ = new FreqRecord
                {
                    Description = _currDescription, Callsign = _currCallsign, Service = _currService,
                    Protocol = _currProtocol, Notes = _currNotes, City = city,
                    MultipleRecsOnFreq = _scanMultipleRecordsExist
                };
                // Subscriber exceptions are swallowed, so they neither reach the outer error log
                // nor prevent the grid deselection below.
                try
                {
                    FreqDataChanged?.Invoke(this, templ); // notify any subscribers
                }
                catch
                {
                }

                // When nothing matched, the browse grid's selection is cleared.
                if (rows != null && BrowseForm != null && rows.Length == 0) BrowseForm.DeselectCurrentRow();
            }
            catch (Exception ex)
            {
                LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rebuilds _displayFrequencies with the records to label on the spectrum across the
        /// currently displayed RF span.
        /// </summary>
        private void BuildSpectrumFrequencyList()
        {
            // When spectrum info is turned off, the existing list is left untouched rather than
            // cleared.
            if (!_freqShowSpectrumInfo) return;

            lock (_freqShowLocker)
            {
                // The list is cleared first under its lock, so after an empty or failed select the
                // spectrum shows no frequencies.
                _displayFrequencies.Clear();
            }

            // For example, a center of 100,000,000 with an RF display bandwidth of 2,000,000 gives
            // a window of 99,000,000 to 101,000,000.
            var halfBandwidth = _controlInterface.RFDisplayBandwidth / 2;
            var leftFreq = _controlInterface.CenterFrequency - halfBandwidth;
            var rightFreq = _controlInterface.CenterFrequency + halfBandwidth;
            try
            {
                // Both bounds are inclusive, and only rows marked for spectrum display that are
                // not locked are taken.
                var stmt =
                    $"Frequency >= {leftFreq} and Frequency <= {rightFreq} and SpectrumDisplay = 1 and Locked = 0";
                var rows = StationTableSelect(stmt, false);
                if (rows == null || rows.Length == 0) return;

                lock (_freqShowLocker)
                {
                    // Starting lastFoundFreq at 0 lets the first row through. Only a row repeating
                    // the previous row's frequency is dropped, so when rows arrive grouped by
                    // frequency, each frequency is listed once with its first description.
                    long lastFoundFreq = 0;
                    foreach (var row in rows)
                    {
                        var thisFreq = Convert.ToInt64(row["Frequency"]);
                        var thisData = row["Description"].ToString();
                        if (thisFreq != lastFoundFreq)
                        {
                            var spectrumFrequency = new SpectrumFrequency {Frequency = thisFreq, Data = thisData};

                            _displayFrequencies.Add(spectrumFrequency);
                            lastFoundFreq = thisFreq;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Null or empty maps to Hamming. Four spaced or hyphenated spellings are mapped to enum
        /// names, and any other text must match a WindowType member exactly, because this
        /// Enum.Parse overload is case-sensitive and throws ArgumentException otherwise.
        /// </summary>
        private static WindowType GetFilterType(string ft)
        {
            if (string.IsNullOrEmpty(ft)) return WindowType.Hamming;
            switch (ft)
            {
                case "Blackman-Harris":
                    ft = "Blackman";
                    break;
                case "Blackman-Harris 4":
                    ft = "BlackmanHarris4";
                    break;
                case "Blackman-Harris 7":
                    ft = "BlackmanHarris7";
                    break;
                case "Hann-Poisson":
                    ft = "HannPoisson";
                    break;
            }

            return (WindowType) Enum.Parse(typeof(WindowType), ft);
        }

        /// <summary>
        /// Applies a full record to the radio when updateRadio is set and the frequency is
        /// positive. It then reloads the tables and positions the grid whether or not the radio was
        /// updated.
        /// </summary>
        internal void ImportRadioSettings(FreqRecord settings, bool updateRadio)
        {
            if (_formClosing) return;

            try
            {
                // Reset first, so an import without a radio update, or with a frequency of 0 or
                // less, reports a single record.
                _scanMultipleRecordsExist = false;
                if (updateRadio && settings.Frequency > 0)
                {
                    // _importedRecord makes the next lookup narrow by this description. The timer
                    // starts before any setting, so the recursion flag is cleared later even if no
                    // frequency change event arrives.
                    _importedRecord = true;
                    _controlInterface.TuningStyle = TuningStyle.Free;
                    _resetPreventFreqChangeRecursion.Start();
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

                    // Set just before the center and frequency are applied, so the resulting
                    // lookup is skipped and the description, protocol and other fields assigned
                    // here are the ones FreqChange and later readers see.
                    _preventFreqChangeRecursion = true;

                    _currDescription = settings.Description;
                    _currProtocol = settings.Protocol;
                    _currService = settings.Service;
                    _currCallsign = settings.Callsign;
                    _currNotes = settings.Notes;
                    _currDate = settings.Date;
                    _controlInterface.CenterFrequency = settings.Center;
                    _controlInterface.SetFrequency(settings.Frequency, false);

                    try
                    {
                        // Counts records matching both frequency and description through
                        // parameters, so quotes need no escaping. A count above 1 marks
                        // duplicates, and a failing query is ignored and leaves the flag false.
                        var sql = "select count(*) from data where frequency = @frequency and description = @description";
                        using var testCmd = new SQLiteCommand(sql, _conn);
                        testCmd.Parameters.AddWithValue("@frequency", settings.Frequency);
                        testCmd.Parameters.AddWithValue("@description", settings.Description ?? string.Empty);
                        var row = Convert.ToInt32(testCmd.ExecuteScalar());
                        if (row > 1)
                        {
                            _scanMultipleRecordsExist = true;
                        }
                    }
                    catch
                    {
                    }
                }

                // The station table is reloaded on every call, which also rebuilds the spectrum
                // frequency list.
                LoadStationTable();

                // The scan frequency table is reloaded only when group scanning is selected and
                // scanning is possible.
                if (scanGroupRB.Checked && _scanCanScan) LoadScanFreqTable();
                BrowseForm?.PositionGrid(settings.Frequency);
                _controlInterface.Perform();
            }
            catch (ArgumentOutOfRangeException)
            {
                // An ArgumentOutOfRangeException raised while applying the settings lands here
                // with a generic message, since the exception is not inspected to find which value
                // failed.
                MessageBox.Show(
                    "SDR# refused one of your settings as being invalid but didn't say which one.  \n\r\n\rVerify that all values are 'reasonable' SDR# radio settings and try again.",
                    "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                var templ = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
                LogError(templ, MethodBase.GetCurrentMethod().Name);
                MessageBox.Show($"An error occurred: {templ}", "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Replaces _stationTable with a fresh copy of every record from the database, then
        /// rebuilds the spectrum frequency list from it.
        /// </summary>
        internal void LoadStationTable()
        {
            try
            {
                lock (_stationTableLocker)
                {
                    // Bracketed columns are aliased to the names the lookups read, for example
                    // [call sign] becomes CallSign. Rows come ordered by frequency, then callsign.
                    var sql =
                        "select frequency,description,service,id, protocol, [call sign] CallSign, mode, notes, locked, flagged, [filter bandwidth] as FilterBandwidth, Heard, StepSize, City, Country, Shift, [Shift Enabled] as ShiftEnabled, [Filter Order] as FilterOrder, Squelch, [Filter Type] as FilterType, [Squelch Enabled] as SquelchEnabled, [CW Shift] as CWShift, Source, Center, SpectrumDisplay from data order by frequency, CallSign";
                    using (var stationAdapter = new SQLiteDataAdapter(sql, _conn))
                    {
                        // The old table is disposed and replaced inside the lock, so a lookup
                        // holding the same lock never sees a half-filled table.
                        if (_stationTable != null)
                        {
                            _stationTable.Dispose();
                            _stationTable = null;
                        }

                        _stationTable = new DataTable();
                        stationAdapter.Fill(_stationTable);
                        // Runs while _stationTableLocker is still held and takes _freqShowLocker
                        // inside it.
                        BuildSpectrumFrequencyList();
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
                LogError(msg, MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(msg, "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the detector's enum member name, for example "NFM".
        /// </summary>
        internal string GetCurrentMode()
        {
            return Enum.GetName(typeof(DetectorType), _controlInterface.DetectorType);
        }

        /// <summary>
        /// Hyphens are stripped before parsing, so "W-FM" becomes "WFM". A null or unknown name
        /// throws inside the try and leaves the detector unchanged.
        /// </summary>
        private void SetCurrentMode(string modeText)
        {
            if (_formClosing) return;

            try
            {
                _controlInterface.DetectorType =
                    (DetectorType) Enum.Parse(typeof(DetectorType), modeText.Replace("-", string.Empty));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Key presses from the parent form are sent through ProcessCmdKey with a synthesized
        /// system-key-down message, which passes its message filter.
        /// </summary>
        private void ParentFormKeyDown(object sender, KeyEventArgs e)
        {
            var m = new Message {Msg = WmSyskeydown};
            ProcessCmdKey(ref m, e.KeyData);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only key-down and system-key-down messages are handled; all other messages return
            // false at once.
            if (msg.Msg != WmKeydown && msg.Msg != WmSyskeydown) return false;

            // A synthetic left click stands in for the mouse, so F1 to F10 reuse the preset click
            // path.
            var mouseEvent = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

            switch (keyData)
            {
                // Each function key builds a throwaway Label whose Tag is the preset number.
                // PresetMouseClick turns that into array index Tag − 1, so F3 maps to index 2.
                case Keys.F1:
                    var f1 = new Label();
                    f1.Tag = "1";
                    PresetMouseClick(f1, mouseEvent);
                    break;

                case Keys.F2:
                    var f2 = new Label();
                    f2.Tag = "2";
                    PresetMouseClick(f2, mouseEvent);
                    break;

                case Keys.F3:
                    var f3 = new Label();
                    f3.Tag = "3";
                    PresetMouseClick(f3, mouseEvent);
                    break;

                case Keys.F4:
                    var f4 = new Label();
                    f4.Tag = "4";
                    PresetMouseClick(f4, mouseEvent);
                    break;

                case Keys.F5:
                    var f5 = new Label();
                    f5.Tag = "5";
                    PresetMouseClick(f5, mouseEvent);
                    break;

                case Keys.F6:
                    var f6 = new Label();
                    f6.Tag = "6";
                    PresetMouseClick(f6, mouseEvent);
                    break;

                case Keys.F7:
                    var f7 = new Label();
                    f7.Tag = "7";
                    PresetMouseClick(f7, mouseEvent);
                    break;

                case Keys.F8:
                    var f8 = new Label();
                    f8.Tag = "8";
                    PresetMouseClick(f8, mouseEvent);
                    break;

                case Keys.F9:
                    var f9 = new Label();
                    f9.Tag = "9";
                    PresetMouseClick(f9, mouseEvent);
                    break;

                case Keys.F10:
                    var f10 = new Label();
                    f10.Tag = "10";
                    PresetMouseClick(f10, mouseEvent);
                    break;

                // Rounds up to the next step multiple. For example, 146,523,000 with a 12,500 step
                // gives 11,721.84, which ceils to 11,722, giving 146,525,000; a frequency already
                // on a step stays put.
                case Keys.Control | Keys.Alt | Keys.PageUp:
                    double freq = _controlInterface.Frequency;
                    double stepSize = _controlInterface.StepSize;
                    var stepAbove = Math.Ceiling(freq / stepSize) * stepSize;
                    _controlInterface.Frequency = Convert.ToInt64(stepAbove);
                    break;

                // Rounds down to a step multiple. For example, 146,523,000 with a 12,500 step
                // floors to 11,721, giving 146,512,500.
                case Keys.Control | Keys.Alt | Keys.PageDown:
                    double freq2 = _controlInterface.Frequency;
                    double stepSize2 = _controlInterface.StepSize;
                    var stepBelow = Math.Floor(freq2 / stepSize2) * stepSize2;
                    _controlInterface.Frequency = Convert.ToInt64(stepBelow);
                    break;

                // Shows version, file time, database file, schema revision and process bitness in
                // a five-second tooltip.
                case Keys.Control | Keys.Alt | Keys.I:
                    var temp = new string[5];
                    temp[0] = "Version: " + ProductVersion;
                    var fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    temp[1] = $"Last Modified: {fileInfo.LastWriteTime}";
                    temp[2] = "Database: " + Shared.DbFileName;

                    try
                    {
                        // Reads the revision from the Version table; any failure shows a fixed
                        // text instead.
                        var cmd = new SQLiteCommand("select Rev from Version", _conn);
                        var revno = Convert.ToInt32(cmd.ExecuteScalar());
                        temp[3] = $"Database Version: {revno}";
                    }
                    catch (Exception)
                    {
                        temp[3] = "Database Version: Unable to read the database!";
                    }

                    var t = string.Empty;
                    // A pointer size of 8 means a 64-bit process and 4 means 32-bit; any other
                    // size leaves the text blank.
                    if (IntPtr.Size == 8) t = "x64";
                    else if (IntPtr.Size == 4) t = "x86";
                    temp[4] = "Running mode: " + t;

                    // The five array entries fill placeholders {0} to {4} in that order.
                    var message1 = "Frequency Manager + Scanner " + Copyright + "\n{0}\n{1}\n{2}\n{3}\n{4}";

                    var s = string.Format(message1, temp);

                    try
                    {
                        _appInfo.Show(s, this, new Point(fmGroupBox.Width, 20), 5000);
                    }
                    catch (Exception)
                    {
                    }

                    break;
            }

            // Returns false on every path, so keys are never reported as handled, even those acted
            // on above.
            return false;
        }

        /// <summary>
        /// Caches the step for the retune rule in ProcessFreqChange and uses it as the increment of
        /// both range-bound spinners.
        /// </summary>
        private void GetStepSize()
        {
            _stepSize = _controlInterface.StepSize;
            scanLowerFreqNud.Increment = _stepSize;
            scanUpperFreqNud.Increment = _stepSize;
        }

        private void ForceFocus(object sender, EventArgs e)
        {
            // The result of Focus is discarded; the call only moves focus to the panel.
            _ = Focus();
        }

        private static void NudSelectAll(object sender, EventArgs e)
        {
            var nud = (NumericUpDown) sender;
            // Selects the whole visible text, so typing replaces the current value.
            nud.Select(0, nud.Text.Length);
        }

        private void CopyFreqClick(object sender, EventArgs e)
        {
            // Invariant culture writes plain digits without separators, for example 146520000.
            Clipboard.SetText(_controlInterface.Frequency.ToString(CultureInfo.InvariantCulture));
            var temp = (Control) sender;
            try
            {
                // The confirmation appears just to the right of the clicked control.
                _copyResult.Show("Copied OK", this, new Point(temp.Left + temp.Width + 5, temp.Top - 3), 2000);
            }
            catch
            {
            }
        }

        private void PasteFreqClick(object sender, EventArgs e)
        {
            // Pasting is ignored while scanning.
            if (IsScanning) return;

            var data = Clipboard.GetDataObject();
            if (data == null) return;

            if (!data.GetDataPresent(DataFormats.Text)) return;

            // Whitespace and leading zeros are trimmed, and the text is parsed in the current
            // culture with any number style; text that does not parse is ignored.
            if (
                !decimal.TryParse(((string) data.GetData(DataFormats.Text)).Trim().TrimStart('0'), NumberStyles.Any,
                    CultureInfo.CurrentCulture, out var frq)) return;
            // Small values are scaled up by these cascading checks. For example, 146.52 becomes
            // 146,520,000, while 5,000 skips the first check and becomes 500,000,000; values of
            // 1,000,000 or more are used as they are.
            if (frq < 1000) frq *= 1000000;
            if (frq < 10000) frq *= 100000;
            if (frq < 100000) frq *= 10000;
            if (frq < 1000000) frq *= 1000;

            _appInfo.Show("Waiting for SDR# ", this, new Point(pasteFreq.Left, pasteFreq.Top - 20), 2000);

            // ScanSetFreq runs on a pool thread, so the click returns at once; exceptions from it
            // are not observed here.
            Task.Run(() => { ScanSetFreq(Convert.ToInt64(frq)); });
        }

        private void CopyFreqMouseHover(object sender, EventArgs e)
        {
            try
            {
                _appInfo.Show("Copy the current Frequency to the clipboard", this,
                    new Point(copyFreq.Left, copyFreq.Top - 20), 2000);
            }
            catch
            {
            }
        }

        private void PasteFreqMouseHover(object sender, EventArgs e)
        {
            try
            {
                _appInfo.Show("Paste a Frequency into the Radio", this, new Point(pasteFreq.Left, pasteFreq.Top - 20),
                    2000);
            }
            catch
            {
            }
        }

        private void ToolsButtonClick(object sender, EventArgs e)
        {
            var r = toolsButton.DisplayRectangle;
            // The tools menu opens at the top-right corner of the button's display area.
            toolsMenu.Show((Control) sender, new Point(r.Left + r.Width, r.Top));
        }

        private void PresetMouseHover(object sender, EventArgs e)
        {
            var label = (Control) sender;
            label.BackColor = SystemColors.ActiveBorder;

            // Tags 1 to 10 map to array indexes 0 to 9.
            var idx = Convert.ToInt16(label.Tag) - 1;
            if (String.IsNullOrEmpty(_presetFreqs[idx])) return;
            // An entry whose first character is the null character counts as empty, so no tooltip
            // appears.
            if (_presetFreqs[idx][0] <= '\0') return;
            // Entries are stored as frequency|center, and only the frequency is shown, with group
            // separators. For example, 146520000 shows as 146,520,000 in a culture using commas,
            // followed by the preset's description.
            var fields = _presetFreqs[idx].Split('|');
            var msg = $"F{label.Tag}: {Convert.ToInt64(fields[0]):N0}\n{_presetDescriptions[idx]}";

            try
            {
                // The tooltip sits three label heights above the hovered label, offset by the
                // group box's left edge.
                _presetInfo.Show(msg, this, new Point(fmGroupBox.Left + label.Left, label.Top - label.Height * 3 - 5),
                    2000);
            }
            catch
            {
            }
        }

        private void PresetMouseLeave(object sender, EventArgs e)
        {
            var label = (Control) sender;
            // Restores the theme back color that was replaced by the hover highlight.
            label.BackColor = Shared.FmsBackColor;
            label.Refresh();
        }

        private void PresetMouseClick(object sender, MouseEventArgs e)
        {
            var label = (Control) sender;

            // A right click opens the preset menu. Both items carry the label's Tag, so the set
            // and clear handlers know which preset to act on.
            if (e.Button == MouseButtons.Right)
            {
                label.BackColor = SystemColors.ActiveBorder;
                var rect = label.DisplayRectangle;
                presetMenu.Items[0].Text = $@"Set {label.Text}";
                presetMenu.Items[0].Tag = label.Tag;
                presetMenu.Items[1].Text = $@"Clear {label.Text}";
                presetMenu.Items[1].Tag = label.Tag;
                presetMenu.Show((Control) sender, new Point(rect.Left, rect.Top + rect.Height));
                return;
            }

            // A left click, or a function key routed from ProcessCmdKey, reads the stored
            // frequency|center entry for this preset.
            var row = Convert.ToInt16(label.Tag) - 1;
            if (String.IsNullOrEmpty(_presetFreqs[row])) return;
            var fields = _presetFreqs[row].Split('|');
            var freq = Convert.ToInt64(fields[0]);
            var center = Convert.ToInt64(fields[1]);
            // A stored frequency of 0 leaves the radio untouched.
            if (freq == 0) return;

            // Tuning style is switched to Free before the stored center and frequency are applied,
            // matching what ImportRadioSettings does.
            _controlInterface.TuningStyle = TuningStyle.Free;
            _controlInterface.CenterFrequency = center;
            _controlInterface.Frequency = freq;
        }
    }
}
