/*
 * Starts and stops the scanner from the Scan button and handles the hold, skip, lock-out and flag
 * buttons. It also handles the target-level, delay and range settings and the scan group list.
 * Starting a scan does these steps in order: check the chosen target, load the group's unlocked
 * frequencies into _scanFreqTable or fix the frequency range, save and override the radio's tuning
 * limit and style, size the spectrum buffers, then launch ScanLauncher on a background task.
 * Stopping a scan writes the saved tuning settings back and hands the queued records in _logFreqs
 * to the queue manager. _scanFreqTable and _logFreqs are locked on themselves around the changes
 * made to them here. The action buttons' click handlers are attached only while a scan runs, and
 * they report through DecisionEvent and FrequencyActivity.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Radio;
using Timer = System.Timers.Timer;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrPanel : UserControl
    {        
        /// <summary>
        /// Tunes the radio to newFreq, then polls every 100 ms until the host reports that
        /// frequency. count starts at 1 and goes up after each sleep, so the give-up branch runs
        /// when count reaches 20, about 1.9 s after tuning. It posts a four-part explanation
        /// through ScanDisplayDecision, where only the first part has newFreq true. A match at any
        /// earlier check ends the loop without a message.
        /// </summary>
        private void ScanSetFreq(long newFreq)
        {
            try
            {
                _controlInterface.SetFrequency(newFreq, true);
                _resetPreventFreqChangeRecursion.Start();
                int count = 1;
                do
                {
                    Thread.Sleep(100);
                    count++;
                    if (count < 20) continue;
                    ScanDisplayDecision(newFreq, "Detected but SDR# couldn't set the the radio", true);
                    ScanDisplayDecision(newFreq, "to this frequency.  Make sure that frequency is", false);
                    ScanDisplayDecision(newFreq, "in the radio's acceptable range and that any", false);
                    ScanDisplayDecision(newFreq, "database record for it is correct.", false);
                    break;
                }
                while (_controlInterface.Frequency != newFreq);
            }
            catch (ObjectDisposedException) { }
            catch (Exception exception)
            {
                // The message joins the error text and the trimmed stack trace with \n\r
                // separators; it is both logged under this method's name and shown in a dialog.
                string exMessage = $"An error occurred.  The error was: \n\r{exception.Message}\n\r{exception.StackTrace.Trim()}";
                LogError(exMessage, MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(exMessage, @"ᶠᵐˢ Frequency Manager + Scanner Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Control Methods and Events...
        /// <summary>
        /// Toggles scanning. The first part settles the new state from _isScanning and the
        /// None-group check. A stop then restores the radio and returns early. A start checks the
        /// chosen target, loads it, may set up benchmarking, saves the radio's tuning settings and
        /// launches ScanLauncher. Each failed check rolls back the controls, flags and handlers
        /// before returning.
        /// </summary>
        private void ScanButtonClick(object sender, EventArgs e)
        {
            try
            {
                //Are we stopping a scan?
                if (!_isScanning)
                {
                    if (scanGroupRB.Checked)
                    {
                        // With group scanning selected, the None entry counts as no group chosen;
                        // the click is refused before any control or flag has changed, so nothing
                        // needs rolling back.
                        int noneId = groupList.FindStringExact(Shared.NoneText);
                        if (groupList.SelectedIndex == noneId)
                        {
                            _isScanning = false;
                            _scanCanScan = false;
                            MessageBox.Show("Select a Scan Group first", @"ᶠᵐˢ Frequency Manager + Scanner Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    _isScanning = true;
                    scanButton.Text = @"Stop";
                }
                else
                {
                    _isScanning = false;
                    scanButton.Text = @"Scan";
                }

                // From here on _scanCanScan carries the new state; it decides every following
                // branch and which way SetScanButtonEventHandlers goes.
                _scanCanScan = _isScanning;

                scanTargetPanel.Enabled = !_scanCanScan;
                menuPreferences.Enabled = !_scanCanScan;

                if (_scanCanScan) //preparing to start scan
                {
                    scanLowerFreqNud.Enabled = false;
                    scanUpperFreqNud.Enabled = false;
                    groupList.Enabled = false;
                    scanHoldButton.Enabled = true;
                    scanSkipButton.Enabled = true;
                    scanFlagButton.Enabled = true;
                    scanLockOutButton.Enabled = true;
                    toolsButton.Enabled = false;
                    scanFreqPanel.Enabled = false;
                    scanGroupPanel.Enabled = false;
                    toolsButton.ForeColor = Shared.FmsDisabledColor;
                    scanHoldButton.ForeColor = Shared.FmsForeColor;
                    scanSkipButton.ForeColor = Shared.FmsForeColor;
                    scanLockOutButton.ForeColor = Shared.FmsForeColor;
                    scanFlagButton.ForeColor = Shared.FmsForeColor;                    
                }
                else //preparing to stop scan
                {
                    ResetScannerControls();
                }

                // Must follow the assignment above: with _scanCanScan true the action buttons'
                // handlers are attached, with false they are removed.
                SetScanButtonEventHandlers();

                _scanIsScanningFreqRange = false;

                IsScanning = _scanCanScan;

                //Are we stopping a scan?
                if (!_scanCanScan) //preparing to stop scan
                {
                    // Stop path: clears the busy flag, resets the timers, unmutes, and passes the
                    // pending _logFreqs queue to the queue manager if it isn't already running; a
                    // failure to start it is swallowed so the stop still completes.
                    _scanBusyScanning = false;
                    _scanWatchdog.Reset();
                    _scanCutoff.Reset();
                    _scanBenchmarkTimer.Stop();
                    _queueTimer.Stop();
                    AudioUnmute();
                    _isHolding = false;
                    scanHoldButton.Text = @"Hold";
                    try
                    {
                        //Run the queue manager
                        if (!_queueMgr.IsBusy) _queueMgr.RunWorkerAsync(_logFreqs);
                    }
                    catch
                    {
                        // ignored
                    }

                    // Writes back the tuning limit and style saved when this scan started, and
                    // re-reads the step size because range normalization divides by _stepSize.
                    _controlInterface.TuningLimit = _savedTuningLimit;
                    _controlInterface.TuningStyle = _savedTuningStyle;
                    _stepSize = _controlInterface.StepSize;
                    scanSkipButton.Enabled = false;
                    scanLockOutButton.Enabled = false;
                    scanFlagButton.Enabled = false;
                    scanButton.Text = @"Scan";
                    FireScannerStateChangeEvent();
                    return;
                } //We were stopping a scan

                //Remaining here means that we're starting a scan

                //Check for valid entries
                if (scanFreqRB.Checked)
                {
                    // Equal or inverted bounds are refused; controls, flags and handlers are put
                    // back to their idle state by hand before the error is shown.
                    if (scanUpperFreqNud.Value <= scanLowerFreqNud.Value)
                    {
                        _isScanning = false;
                        _scanCanScan = false;
                        scanLowerFreqNud.Enabled = true;
                        scanUpperFreqNud.Enabled = true;
                        groupList.Enabled = true;
                        scanHoldButton.Enabled = false;
                        scanSkipButton.Enabled = false;
                        scanFlagButton.Enabled = false;
                        scanLockOutButton.Enabled = false;
                        toolsButton.Enabled = true;
                        scanFreqPanel.Enabled = true;
                        scanGroupPanel.Enabled = true;
                        toolsButton.ForeColor = Shared.FmsForeColor;
                        scanHoldButton.ForeColor = Shared.FmsForeColor;
                        scanSkipButton.ForeColor = Shared.FmsForeColor;
                        scanLockOutButton.ForeColor = Shared.FmsForeColor;
                        scanFlagButton.ForeColor = Shared.FmsForeColor;
                        scanButton.Text = @"Scan";
                        scanGroupPanel.Enabled = true;
                        scanFreqPanel.Enabled = true;
                        // Undoes the start as the empty-group check below does.
                        SetScanButtonEventHandlers();
                        scanTargetPanel.Enabled = menuPreferences.Enabled = true;
                        IsScanning = false;
                        MessageBox.Show("Lower Frequency must be less than Upper Frequency", "ᶠᵐˢ Frequency Manager + Scanner Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Range scans start the queue timer here; cancelling the benchmark prompt
                    // below stops it again.
                    _queueTimer.Start();
                }

                if (scanGroupRB.Checked)
                {
                    //Clear the frequency table
                    lock (_scanFreqTable)
                    {
                        // The table is cleared here and again inside LoadScanFreqTable; a load
                        // error that happens before any rows are filled leaves it empty, and the
                        // check below then aborts the start.
                        _scanFreqTable.Rows.Clear();
                    }

                    //Load the frequency table from the DB for the selected group
                    LoadScanFreqTable();
                    lock (_scanFreqTable)
                    {
                        // An empty group means every member is locked or the group has none; the
                        // start is fully rolled back and _dataSet is cleared.
                        if (_scanFreqTable.Rows.Count == 0)
                        {
                            _isScanning = false;
                            _scanCanScan = false;
                            ResetScannerControls();
                            SetScanButtonEventHandlers();
                            scanTargetPanel.Enabled = menuPreferences.Enabled = true;
                            IsScanning = false;
                            scanButton.Text = @"Scan";
                            MessageBox.Show(@"That group has no frequencies, or has no unlocked frequencies",
                                @"ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            _dataSet = null;
                            return;
                        }
                    }
                    // Starts at -1 so the first ScanGetNextStation call increments the pointer to
                    // row 0.
                    _scanFreqPtr = -1;
                }
                else
                {
                    //frequency range Scanning
                    _scanIsScanningFreqRange = true;
                    // Example with a 12,500 Hz step: a lower bound of 100,003,000 gives 8000.24
                    // steps and an upper bound of 100,105,000 gives 8008.4. These quotients pass
                    // through Shared.RoundDownFreq and RoundUpFreq and are multiplied back by
                    // _stepSize. Writing the NUD values raises their ValueChanged handlers, which
                    // save the new bounds to the config.
                    if (_scanNormalizeFreqs)
                    {
                        scanLowerFreqNud.Value = (decimal)((Shared.RoundDownFreq((double)scanLowerFreqNud.Value / _stepSize)) * _stepSize);
                        scanUpperFreqNud.Value = (decimal)((Shared.RoundUpFreq((double)scanUpperFreqNud.Value / _stepSize)) * _stepSize);
                    }
                    // Convert.ToInt64 rounds any fractional hertz to the nearest whole value, with
                    // exact halves going to the even number.
                    _lowFreq = Convert.ToInt64(scanLowerFreqNud.Value);
                    _hiFreq = Convert.ToInt64(scanUpperFreqNud.Value);
                }

                //Check for benchmarking; enable if required
                if (_scanEnableBenchmark)
                {
                    const string message = "You have configured the scanner for benchmarking.  "
                                           + "When you click the OK button the benchmark will run for 10 seconds and will then display the scanning speed." +
                                           "\n\r\n\rStop all unnecessary processes on your computer before starting the benchmark.";

                    if (MessageBox.Show(message, @"ᶠᵐˢ Frequency Manager + Scanner Information",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                    {
                        // Cancelling undoes the start as the empty-group check above does.
                        _isScanning = false;
                        _scanCanScan = false;
                        _queueTimer.Stop();
                        ResetScannerControls();
                        SetScanButtonEventHandlers();
                        scanTargetPanel.Enabled = menuPreferences.Enabled = true;
                        IsScanning = false;
                        scanButton.Text = @"Scan";
                        return;
                    }

                    // On OK, the benchmark forces range mode over 50,000,000 to 900,000,000 Hz, a
                    // 0 dB target and squelch 100, and keeps the old squelch in
                    // _scanBenchmarkOrigSquelch. The range and target handlers return early while
                    // benchmarking, so the user's stored settings stay as they were.
                    scanFreqRB.Checked = true;
                    scanLowerFreqNud.Value = 50 * 1000 * 1000;
                    scanUpperFreqNud.Value = 900 * 1000 * 1000;
                    _lowFreq = Convert.ToInt64(scanLowerFreqNud.Value);
                    _hiFreq = Convert.ToInt64(scanUpperFreqNud.Value);
                    targetDb.Value = 0;
                    _scanBenchmarkOrigSquelch = _controlInterface.SquelchThreshold;
                    _controlInterface.SquelchThreshold = 100;
                    _controlInterface.Perform();
                    Refresh();
                }

                //Start the timer for the queue manager
                _queueTimer.Enabled = true;

                // Listeners hear IsScanning true before the radio is started and before the tuning
                // settings are changed.
                FireScannerStateChangeEvent();

                //Preventing the spectrum display from freezing during a steep drop in signal level requires this code
                CalcSpectrumAnalyzerTextRectangles();

                //Save some controls and set them as we like
                if (!_controlInterface.IsPlaying)
                {
                    // The radio is started only if it isn't playing, and the UI thread then blocks
                    // a full second before the tuning settings are read.
                    _controlInterface.StartRadio();
                    Thread.Sleep(1000);
                }
                // The host's tuning limit and style are saved before they are overridden; the stop
                // path writes these saved values back.
                _savedTuningLimit = _controlInterface.TuningLimit;
                _controlInterface.TuningLimit = 0.5f;
                _savedTuningStyle = _controlInterface.TuningStyle;
                _controlInterface.TuningStyle = TuningStyle.None;

                //Go to the first frequency if we're scanning a range
                if (scanFreqRB.Checked)
                {
                    // Range scans tune to the lower bound first; this can block the UI thread for
                    // up to about 1.9 s inside ScanSetFreq.
                    ScanSetFreq(_lowFreq);
                }

                scanButton.Text = @"Stop";

                // Taken at every start, since the host reports a TunableBandwidth change only
                // when it happens; every spectrum index calculation uses these.
                _tunableBandwidth = _controlInterface.TunableBandwidth;
                // Example: a tunable bandwidth of 2,000,000 Hz gives a half size of 1,000,000.
                // With an FFT resolution of 4,096, the scale is 4096 / 2,000,000 = 0.002048 bins
                // per hertz. The cast makes this a floating-point division.
                _scanHalfSpectrumSize = _tunableBandwidth / 2;
                _scanResolutionScale = (float)_controlInterface.FFTResolution / _tunableBandwidth;

                // High-resolution mode sizes the bin buffer to the larger of the FFT resolution
                // and the bandwidth, and otherwise to the smaller. With the numbers above that is
                // 2,000,000 or 4,096 floats, allocated fresh at each start.
                _scanSpectrumBins = _scanHiRes
                    ? new float[Math.Max(_controlInterface.FFTResolution, _tunableBandwidth)]
                    : new float[Math.Min(_controlInterface.FFTResolution, _tunableBandwidth)];

                if (_scanEnableBenchmark)
                {
                    // The loop count is zeroed so the benchmark counts only this run.
                    _scanBenchmarkLoopCount = 0;

                    //Start scanner benchmarking
                    _scanBenchmarkTimer.Start();
                    _benchmarkStopwatch.Start();
                }

                //Tell the scanner to start
                _scanCanScan = true;
                // _scanCanScan is set before the launcher is queued; ScanLauncher runs on a
                // thread-pool thread, so this handler returns without waiting for it.
                Task.Run(ScanLauncher);
            }
            catch (Exception exception)
            {
                // Errors are only logged here; no dialog is shown, and any state already applied
                // stays as it is.
                LogError(
                    $"An error occurred.  The error was: \n\r{exception.Message}\n\r{exception.StackTrace.Trim()}",
                    MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns the panel to its idle look: target inputs and tools are enabled, the four action
        /// buttons are disabled and grayed, and hold is cleared with its label back to Hold. It
        /// doesn't touch _isScanning, _scanCanScan or the click handlers, so callers set those
        /// themselves.
        /// </summary>
        private void ResetScannerControls()
        {
            entryInstructionsLabel.ForeColor = Shared.FmsForeColor;
            lowerFreqLabel.ForeColor = Shared.FmsForeColor;
            upperFreqLabel.ForeColor = Shared.FmsForeColor;
            scanGroupLabel.ForeColor = Shared.FmsForeColor;
            groupList.ForeColor = Shared.FmsForeColor;
            scanLowerFreqNud.Enabled = true;
            scanUpperFreqNud.Enabled = true;
            groupList.Enabled = true;
            scanHoldButton.Enabled = false;
            scanHoldButton.ForeColor = Shared.FmsDisabledColor;
            scanHoldButton.Text = @"Hold";
            _isHolding = false;
            scanSkipButton.Enabled = false;
            scanLockOutButton.Enabled = false;
            scanFlagButton.Enabled = false;
            scanFreqPanel.Enabled = true;
            scanGroupPanel.Enabled = true;
            toolsButton.Enabled = true;
            toolsButton.ForeColor = Shared.FmsForeColor;
            scanSkipButton.ForeColor = Shared.FmsDisabledColor;
            scanLockOutButton.ForeColor = Shared.FmsDisabledColor;
            scanFlagButton.ForeColor = Shared.FmsDisabledColor;
        }

        /// <summary>
        /// Handlers are added or removed to match _scanCanScan. Removing a handler that isn't
        /// attached does nothing, but adding is not checked. Each call made with _scanCanScan true
        /// must therefore be matched by one made with it false, or a click would run its handler
        /// twice.
        /// </summary>
        private void SetScanButtonEventHandlers()
        {
            // Button event handlers (This is to prevent clicking when the button is grayed out.)
            if (_scanCanScan)
            {
                // Button event handlers
                scanHoldButton.Click += ScanHoldButtonClick;
                scanSkipButton.Click += ScanSkipButtonClick;
                scanLockOutButton.Click += ScanLockOutButtonClick;
                scanFlagButton.Click += ScanFlagButtonClick;
            }
            else
            {
                // Disable button event handlers (This is to prevent clicking when the button is grayed out.)
                scanHoldButton.Click -= ScanHoldButtonClick;
                scanSkipButton.Click -= ScanSkipButtonClick;
                scanLockOutButton.Click -= ScanLockOutButtonClick;
                scanFlagButton.Click -= ScanFlagButtonClick;
            }
        }

        private void FireScannerStateChangeEvent()
        {
            //Tell anyone who is interested that the scanner has started/stopped
            if (ScannerStateChanged == null) return;
            // A new args object is built on each call and carries the current _scanCanScan; with
            // no subscribers nothing is built.
            _scannerStateChangedEventArgs = new ScannerStateChangedEventArgs { IsScanning = _scanCanScan };
            ScannerStateChanged(this, _scannerStateChangedEventArgs);
        }

        /// <summary>
        /// Both mute helpers do nothing unless audio muting is enabled for scanning;
        /// Application.DoEvents then processes pending window messages before the caller goes on.
        /// </summary>
        private void AudioMute()
        {
            if (!_scanEnableAudioMute) return;
            _controlInterface.AudioIsMuted = true;
            Application.DoEvents();
        }

        private void AudioUnmute()
        {
            if (!_scanEnableAudioMute) return;
            _controlInterface.AudioIsMuted = false;
            Application.DoEvents();
        }

        /// <summary>
        /// Fills _scanFreqTable with the selected group's unlocked stations, found through the
        /// groupfreq link table and ordered by frequency, then call sign. The group Id comes from
        /// groupList.SelectedValue as a bound parameter.
        /// </summary>
        private void LoadScanFreqTable()
        {
            //Gets the list of ACTIVE records for the frequency scanner
            try
            {
                using (SQLiteCommand command =
                       new SQLiteCommand("select d.Id, " +
                                         "d.Frequency as Frequency, " +
                                         "d.Center as Center, " +
                                         "d.Mode as Mode, " +
                                         "d.[Filter Type] as FilterType, " +
                                         "d.Shift as Shift, " +
                                         "d.[Shift Enabled] as ShiftEnabled, " +
                                         "d.Description as Description, " +
                                         "d.Service as Service, " +
                                         "d.[Filter Bandwidth] as FilterBandwidth, " +
                                         "d.[Filter Order] as FilterOrder, " +
                                         "d.Squelch as Squelch, " +
                                         "d.[Squelch Enabled] as SquelchEnabled, " +
                                         "d.Notes as Notes, " +
                                         "d.[CW Shift] as CWShift, " +
                                         "d.Protocol, " +
                                         "d.[Call Sign] as CallSign, " +
                                         "d.City as City, " +
                                         "d.Country as Country, " +
                                         "SpectrumDisplay " +
                                         "from data as d " +
                                         "join groupfreq as g on d.id = g.freqid " +
                                         "where d.Locked = 0 and g.groupid = @groupId " +
                                         "order by Frequency, CallSign", _conn))
                {

                    using (SQLiteDataAdapter da = new SQLiteDataAdapter(command))
                    {
                        command.Parameters.AddWithValue("@groupId", groupList.SelectedValue);
                        lock (_scanFreqTable)
                        {
                            // Clear and Fill run under one lock, so a reader that takes the same
                            // lock never sees a half-loaded table. DefaultView.Sort changes only
                            // the view: ScanGetNextStation indexes Rows, which keep the query's
                            // order. AcceptChanges marks the loaded rows as unchanged.
                            _scanFreqTable.Rows.Clear();
                            da.Fill(_scanFreqTable);
                            _scanFreqTable.DefaultView.Sort = "Frequency ASC";
                            _scanFreqTable.AcceptChanges();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are shown rather than thrown, and callers go on with whatever the table
                // then holds.
                MessageBox.Show($"An error occurred.  The error was: \n\r{exception.Message}\n\r{exception.StackTrace.Trim()}",
                    @"ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Captures the current tuning as an unidentified station record and queues it in _logFreqs
        /// for the queue manager; flagged and locked are stored as 1 or 0.
        /// </summary>
        private void EnqueueFreqRecord(bool flagged = false, bool locked = false)
        {
            // The host's filter type name is parsed into WindowType, and its value less one
            // indexes _filterTypes, so a value of 1 maps to entry 0. A name that isn't a
            // WindowType member makes Enum.Parse throw.
            int filterType = (int)(WindowType)Enum.Parse(typeof(WindowType), _controlInterface.FilterType.ToString()) - 1;

            // _logFreqs is also handed to the queue manager on stop, so records are enqueued under
            // its own lock.
            lock (_logFreqs)
            {
                // Date uses the invariant sortable "s" pattern (yyyy-MM-ddTHH:mm:ss); Heard starts
                // at 1, and Protocol and Service carry the unidentified text.
                FreqRecord freqData = new FreqRecord
                {
                    Frequency = _controlInterface.Frequency,
                    Center = _controlInterface.CenterFrequency,
                    Description = _freqUnidFoundMessage,
                    Mode = GetCurrentMode(),
                    Protocol = Shared.UnidText,
                    Callsign = string.Empty,
                    Service = Shared.UnidText,
                    ShiftEnabled = Convert.ToInt32(_controlInterface.FrequencyShiftEnabled),
                    Shift = _controlInterface.FrequencyShift,
                    FilterBandwidth = _controlInterface.FilterBandwidth,
                    FilterOrder = _controlInterface.FilterOrder,
                    FilterType = _filterTypes[filterType],
                    SquelchEnabled = Convert.ToInt32(_controlInterface.SquelchEnabled),
                    Squelch = _controlInterface.SquelchThreshold,
                    CwShift = _controlInterface.CWShift,
                    Notes = string.Empty,
                    Date = DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture),
                    Flagged = Convert.ToInt32(flagged),
                    Locked = Convert.ToInt32(locked),
                    StepSize = _controlInterface.StepSize,
                    Heard = 1,
                    Source = "PelvaZa"
                };

                _logFreqs.Enqueue(freqData);
                return;
            }
        }

        #endregion

        #region Event Handlers...

        /// <summary>
        /// The delay is entered in seconds and kept in milliseconds, so 2.5 s becomes 2,500; the
        /// seconds value is what gets saved.
        /// </summary>
        private void SecDelayValueChanged(object sender, EventArgs e)
        {
            _delayMs = Convert.ToInt64(secDelay.Value * 1000);
            FmsConfig.SaveSetting("ScanSecDelay", secDelay.Value);
        }

        /// <summary>
        /// Steps through _scanFreqTable.Rows in the table's own order. Example: with 3 rows and the
        /// pointer at 2, the next call moves it to 3, wraps it to 0 and returns the first row.
        /// </summary>
        private DataRow ScanGetNextStation()
        {
            _scanFreqPtr++;
            // Wraps to the first row after the last, so the group scan loops forever; with an
            // empty or shortened table the read below throws, the table is reloaded and the loop
            // keeps retrying.
            if (_scanFreqPtr >= _scanFreqTable.Rows.Count)
            {
                _scanFreqPtr = 0;
            }
            DataRow curRow = null;
            while (curRow == null)
            {
                try
                {
                    lock (_scanFreqTable)
                    {
                        // Only the row fetch is locked; the count check above isn't, so a reload
                        // between them shows up below as an index error.
                        curRow = _scanFreqTable.Rows[_scanFreqPtr];
                    }
                }
                catch (Exception ex) when (ex is RowNotInTableException || ex is IndexOutOfRangeException)
                {
                    // Only these two row errors trigger a reload; any other exception goes up to
                    // the caller.
                    LoadScanFreqTable();
                    _scanFreqPtr = 0;
                }
            }
            return curRow;
        }

        /// <summary>
        /// Rebinds groupList to a fresh group list and keeps the user's choice by looking up the
        /// previous selection's Name in the new list. If that name is gone, the None entry is
        /// selected and _isScanning is cleared.
        /// </summary>
        private void LoadScanGroupList()
        {
            //feed the data to the groupList listbox
            DataView dv = Shared.GetGroupList(); 
            
            string previousGroupName = string.Empty;
            if (groupList.Items.Count > 0)
            {
                // No current selection is treated the same as None.
                DataRowView drv = (DataRowView)groupList.SelectedItem;
                if (drv == null)
                {
                    previousGroupName = Shared.NoneText;
                }
                else
                {
                    previousGroupName = drv.Row["Name"].ToString();
                }
            }
            groupList.DataSource = dv;
            groupList.DisplayMember = "Name";
            groupList.ValueMember = "Id";
            int pos = groupList.FindStringExact(previousGroupName);
            if (pos > -1)
            {
                groupList.SelectedIndex = pos;
            }
            else
            {
                groupList.SelectedIndex = groupList.FindStringExact(Shared.NoneText);
                _isScanning = false;
            }
        }

        /// <summary>
        /// Queues the current frequency as flagged; the scan carries on without skipping.
        /// </summary>
        private void ScanFlagButtonClick(object sender, EventArgs e)
        {
            EnqueueFreqRecord(true, false);
        }

        /// <summary>
        /// Queues the frequency as locked, reports it and then skips it; LoadScanFreqTable's query
        /// leaves out rows whose Locked is set.
        /// </summary>
        private void ScanLockOutButtonClick(object sender, EventArgs e)
        {
            EnqueueFreqRecord(false, true);
            ScanDisplayDecision(_controlInterface.Frequency, "You Ignored this frequency ", false);
            ScanSkipThisFrequency();
        }

        /// <summary>
        /// When an activity record is pending, it is reported with reason Skip before the skip is
        /// requested; FireFrequencyActivity then clears it.
        /// </summary>
        private void ScanSkipButtonClick(object sender, EventArgs e)
        {
            if (_scanFrequencyActivityEventArgs != null)
            {
                _scanFrequencyActivityEventArgs.LogReason = "Skip";
                FireFrequencyActivity();
            }
            ScanDisplayDecision(_controlInterface.Frequency, "Skip button clicked", false);
            ScanSkipThisFrequency();
        }

        /// <summary>
        /// Sets the skip request and clears busy and hold together; ScanHoldButtonClick checks
        /// _scanSkipFreq before posting a release message.
        /// </summary>
        private void ScanSkipThisFrequency()
        {
            _scanSkipFreq = true;
            _scanFreqIsBusy = false;
            _isHolding = false;
        }

        /// <summary>
        /// Leaving the field applies a typed value; nothing happens during benchmarking, while
        /// _spectrum is null, or when the value is 0.
        /// </summary>
        private void TargetDbLeave(object sender, EventArgs e)
        {
            if (_scanEnableBenchmark) return;
            if (_spectrum == null) return;
            if (targetDb.Value == 0)
            {
                return;
            }
            FixTargetDb();
        }

        /// <summary>
        /// The target level is kept as a negative dB figure; a positive entry is negated, so 30
        /// becomes -30 and _targetDb becomes 30.
        /// </summary>
        private void FixTargetDb()
        {
            //User entered a positive dB value, make it negative
            if (targetDb.Value > 0) targetDb.Value = -targetDb.Value;
            // An emptied box is taken as 0.
            if (targetDb.Text == string.Empty) targetDb.Value = 0;
                        
            // Setting targetDb.Value above can raise TargetDbValueChanged and call this method
            // again with the negated value. That second pass changes nothing, so both fields end
            // up the same.
            _targetDb = (float)Math.Abs(targetDb.Value);
            _scanTargetSigStrength = (float)targetDb.Value;
            // The negative value is the one saved.
            FmsConfig.SaveSetting("ScanMinimumDb", targetDb.Value);
            _controlInterface.Perform();
        }

        /// <summary>
        /// Changes from the spinner arrows apply at once. A change that follows a KeyDown only
        /// clears the flag and is skipped, which leaves typed entries to TargetDbLeave so they
        /// aren't negated midway.
        /// </summary>
        private void TargetDbValueChanged(object sender, EventArgs e)
        {
            if (_scanEnableBenchmark) return;
            if (_spectrum == null) return;
            if (targetDb.Value == 0)
            {
                return;
            }
            if (_targetDbKeyPressed)
            {
                _targetDbKeyPressed = false;
                return;
            }
            FixTargetDb();
        }

        private void TargetDbKeyKeyDown(object sender, KeyEventArgs e) => _targetDbKeyPressed = true;

        /// <summary>
        /// Saves the group by its display name rather than its Id; nothing is saved while the panel
        /// is loading.
        /// </summary>
        private void GroupListSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_inLoadEvent) return;
            FmsConfig.SaveSetting("ScanSelectedGroup", groupList.Text);
        }

        /// <summary>
        /// Both range handlers save the bound, whether typed or normalized, except while loading or
        /// benchmarking.
        /// </summary>
        private void ScanLowerFreqNudValueChanged(object sender, EventArgs e)
        {
            if (_inLoadEvent || _scanEnableBenchmark) return;
            FmsConfig.SaveSetting("ScanLowerFreq", scanLowerFreqNud.Value);
        }

        private void ScanUpperFreqNudValueChanged(object sender, EventArgs e)
        {
            if (_inLoadEvent || _scanEnableBenchmark) return;
            FmsConfig.SaveSetting("ScanUpperFreq", scanUpperFreqNud.Value);
        }

        /// <summary>
        /// Toggles hold. Releasing restarts the cutoff and watchdog timers only if they are enabled
        /// and not already running. Holding resets them when enabled, so time spent held doesn't
        /// add to either.
        /// </summary>
        private void ScanHoldButtonClick(object sender, EventArgs e)
        {
            if (_isHolding)
            {
                _isHolding = false;
                scanHoldButton.Text = @"Hold";
                if (_scanEnableCutoff && !_scanCutoff.IsRunning) _scanCutoff.Start();
                if (_scanEnableWatchdog && !_scanWatchdog.IsRunning) _scanWatchdog.Start();
                // While a skip is pending (_scanSkipFreq set), no release message is posted.
                if (!_scanSkipFreq) ScanDisplayDecision(_controlInterface.Frequency, "Release button clicked", false);

                return;
            }

            _isHolding = true;
            
            if (_scanEnableCutoff) _scanCutoff.Reset();
            if (_scanEnableWatchdog) _scanWatchdog.Reset();
            
            scanHoldButton.Text = @"Rls";

            ScanDisplayDecision(_controlInterface.Frequency, "Hold button clicked", false);
        }

        // Encapsulated invocation of the DecisionEvent, but with the option of changing the way it's invoked in the future.
        private void ScanDisplayDecision(long freq, string decision, bool newFreq)
        {
            // Decisions are dropped entirely during benchmarking, and exceptions thrown by
            // subscribers are swallowed so they can't reach the caller.
            if (_scanEnableBenchmark) return; //can't use this during benchmark

            var decArgs = new DecisionEventArgs { Freq = freq, Decision = decision, NewFreq = newFreq };

            try
            {
                DecisionEvent?.Invoke(this, decArgs);
            }
            catch { }
        }

        /// <summary>
        /// Completes the pending activity record with the radio's current mode, shift, filter,
        /// squelch, step and delay settings. It then looks up whether a stored station matches and
        /// raises FrequencyActivity.
        /// </summary>
        private void FireFrequencyActivity()
        {
            if (FrequencyActivity == null || _scanFrequencyActivityEventArgs == null) return;

            _scanFrequencyActivityEventArgs.ReceptionEnd = DateTime.Now;
            _scanFrequencyActivityEventArgs.Mode = GetCurrentMode();
            _scanFrequencyActivityEventArgs.Shift = (int)_controlInterface.FrequencyShift;
            _scanFrequencyActivityEventArgs.ShiftEnabled = _controlInterface.FrequencyShiftEnabled;
            _scanFrequencyActivityEventArgs.CwShift = _controlInterface.CWShift;
            _scanFrequencyActivityEventArgs.FilterBandwidth = _controlInterface.FilterBandwidth;
            _scanFrequencyActivityEventArgs.FilterType = _controlInterface.FilterType.ToString();
            _scanFrequencyActivityEventArgs.Squelch = _controlInterface.SquelchThreshold;
            _scanFrequencyActivityEventArgs.SquelchEnabled = _controlInterface.SquelchEnabled;
            // The cast truncates the delay, so 2.5 s is reported as 2.
            _scanFrequencyActivityEventArgs.TimeoutSeconds = (int)secDelay.Value;
            _scanFrequencyActivityEventArgs.CwShift = _controlInterface.CWShift;
            _scanFrequencyActivityEventArgs.StepSize = _controlInterface.StepSize;
            _scanFrequencyActivityEventArgs.Description = _currDescription;

            // The filter uses DataTable expression syntax; doubling single quotes keeps a
            // description such as Pilot's Net intact as 'Pilot''s Net'.
            string filter = $"Frequency = {_controlInterface.Frequency} " +
                            $"and Description = '{_currDescription.Replace("'", "''")}'";

            DataRow[] result = StationTableSelect(filter, false);

            // Only the first match supplies Flagged and Locked; with no match, the activity is
            // reported as unidentified with both false.
            if (result.Length > 0)
            {
                _scanFrequencyActivityEventArgs.Flagged = Convert.ToInt64(result[0]["Flagged"]) != 0;
                _scanFrequencyActivityEventArgs.Locked = Convert.ToInt64(result[0]["Locked"]) != 0;
            }
            else
            {
                _scanFrequencyActivityEventArgs.Flagged = false;
                _scanFrequencyActivityEventArgs.Locked = false;
                _scanFrequencyActivityEventArgs.Description = _freqUnidFoundMessage;
            }

            //Send an event telling the outside world what just happened
            FrequencyActivity?.Invoke(this, _scanFrequencyActivityEventArgs);
            // The record is cleared after it is raised, so a further call returns at the guard
            // until new args are created.
            _scanFrequencyActivityEventArgs = null;
        }
        #endregion
    }
}
