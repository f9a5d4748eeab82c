/*
 * Handles the panel's preset menu, opens the browse, group, protocol and service editor dialogs,
 * and runs the scanner. The browse window is shown modally on a dedicated thread, and the other
 * three editors each on a thread-pool task; their events call back into the panel to reload tables
 * and lists. ScanLauncher is the scanning loop. Each pass picks the next frequency through
 * ScanFindNextFreq, which either sweeps the spectrum snapshot or walks through group members, then
 * stays on the busy frequency while cutoff, watchdog and hang-time timers decide when to move on.
 * The scan methods share state through fields such as _scanFreqIsBusy, _scanCurrentdB,
 * _scanSkipFreq, _isHolding and _rollover, which ScanCheckSignalStrength, ScanWaitForRadioSettle
 * and ScanDoSkip set and clear. ScanCanContinue is checked throughout, so stopping the scan,
 * stopping playback or closing the form ends the loops.
 */
using System;
using System.Data;
using System.Globalization;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using PelvaZa.Common;
using SDRSharp.Common;
using SDRSharp.Radio;
using SDRSharp.PanView;
using System.Drawing;
using System.Timers;
using PelvaZa.FreqMgr;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrPanel : UserControl
    {
        #region Preset Menu Events
        /// <summary>
        /// The menu item's Tag holds the one-based preset number, so Tag 1 maps to array slot 0.
        /// The in-memory entry keeps "frequency|center", and the description goes into its own
        /// array. The saved setting joins all three with '|' under the key Preset{Tag}, with both
        /// numbers formatted in the invariant culture so they carry no locale-specific separators.
        /// </summary>
        private void MenuSetClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            int index = Convert.ToInt16(item.Tag) - 1;

            _presetFreqs[index] = _controlInterface.Frequency + "|" + _controlInterface.CenterFrequency;

            _presetDescriptions[index] = _currDescription;
            FmsConfig.SaveSetting($"Preset{item.Tag}", _controlInterface.Frequency.ToString(CultureInfo.InvariantCulture) + "|" + _controlInterface.CenterFrequency.ToString(CultureInfo.InvariantCulture) + "|" + _currDescription);
        }

        /// <summary>
        /// Empties the slot chosen by the item's one-based Tag in both arrays and saves an empty
        /// string under the same Preset{Tag} key, so the stored setting no longer holds a
        /// frequency.
        /// </summary>
        private void MenuClearClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            int index = Convert.ToInt16(item.Tag) - 1;

            _presetFreqs[index] = string.Empty;

            _presetDescriptions[index] = string.Empty;
            FmsConfig.SaveSetting($"Preset{item.Tag}", string.Empty);
        }
        #endregion

        #region Browse Events

        /// <summary>
        /// Mode names handed to each browse window when it is created.
        /// </summary>
        internal string[] Modes { get; set; }


        /// <summary>
        /// Runs on the thread started by BrowseButtonClick. ShowDialog blocks this thread until the
        /// window closes, and the using block then disposes the form. Both handlers are attached
        /// before the window is shown, so selections and edits made in it reach the panel. Any
        /// exception on this thread is swallowed.
        /// </summary>
        private void BrowseWindowLauncher()
        {
            try
            {
                using (BrowseForm = new Browse(_controlInterface.Frequency, this, Modes, _controlInterface, _themeData) { Icon = _parentFormIcon })
                {
                    BrowseForm.StationSelected += BrowseFormStationSelected;
                    BrowseForm.StationEdited += BrowseFormStationEdited;
                    BrowseForm.ShowDialog();
                }
            }
            catch { }
        }

        /// <summary>
        /// Acts as a toggle. With a browse window recorded, it asks that window to close and
        /// forgets it; otherwise it starts a new thread to show one. On Windows NT platforms the
        /// apartment state is set before Start, because Windows Forms dialogs need a
        /// single-threaded apartment and the state can't be changed once the thread runs.
        /// </summary>
        private void BrowseButtonClick(object sender, EventArgs e)
        {
            if (BrowseForm != null)
            {
                BrowseForm?.CloseBrowseWindow();
                BrowseForm = null;
            }
            else
            {
                Thread tb = new Thread(BrowseWindowLauncher);

                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    tb.SetApartmentState(ApartmentState.STA);
                }

                tb.Start();
            }

            fmGroupBox.Select();
            fmGroupBox.Focus();
        }

        /// <summary>
        /// Reloads the station table first, so both branches work with the edited data. A null
        /// Record refreshes the current frequency's details and repaints the spectrum overlay. A
        /// record is passed on to EditStationEdited with the same sender and arguments.
        /// </summary>
        private void BrowseFormStationEdited(object sender, StationEditedEventArgs e)
        {
            LoadStationTable();

            if (e.Record == null)
            {
                ProcessFreqChange();
                SpectrumAnalyzerCustomPaint(_spectrum, _spectrumGraphics);
                _controlInterface.InvalidateSpectrumGraphics();
            }
            else
            {
                EditStationEdited(sender, e);
            }
        }

        /// <summary>
        /// Applies the chosen record's settings to the radio through ImportRadioSettings.
        /// </summary>
        private void BrowseFormStationSelected(object sender, StationSelectedEventArgs e)
        {
            ImportRadioSettings(e.Record, true);
        }

        #endregion

        #region Groups

        /// <summary>
        /// Runs on a thread-pool task started by EditGroups. The _groupForm check keeps a second
        /// launch from opening another window while one is showing. The field is cleared after
        /// ShowDialog returns, so the next request can open a fresh window. Exceptions are
        /// swallowed without any message.
        /// </summary>
        private void GroupWindowLauncher()
        {
            try
            {

                if (_groupForm != null) return;

                _groupForm = new Groups(_themeData) { Icon = _parentFormIcon };
                _groupForm.GroupsUpdated += GroupFormGroupsUpdated;
                _groupForm.ShowDialog();
                _groupForm = null;
            }
            catch { }
        }

        /// <summary>
        /// Returns at once, because the dialog runs on the task. The try covers only starting the
        /// task; errors inside the window stay with the task.
        /// </summary>
        private void EditGroups(object sender, EventArgs e)
        {
            try
            {
                Task.Run(GroupWindowLauncher);

                fmGroupBox.Select();
                fmGroupBox.Focus();
            }
            catch { }
        }

        /// <summary>
        /// Keeps the group list's selection across the reload. The name of the selected row, or the
        /// none text if nothing is selected, is read before LoadScanGroupList rebuilds the list,
        /// and is then reselected by name. The panel's own GroupsUpdated event is raised afterwards
        /// with fresh arguments so its subscribers hear of the change; with no subscribers the
        /// method stops after the reselect.
        /// </summary>
        private void GroupFormGroupsUpdated(object sender, PelvaZa.Common.GroupsUpdatedEventArgs e)
        {
            try
            {
                string currGroup = Shared.NoneText;
                DataRowView cb = (DataRowView)groupList.SelectedItem;

                if (cb != null)
                {
                    currGroup = cb.Row["Name"].ToString();
                }

                LoadScanGroupList();
                SetGroupListSelection(currGroup);

                if (GroupsUpdated == null) return;
                var args = new GroupsUpdatedEventArgs();

                GroupsUpdated(this, args);
            }
            catch { }
        }

        /// <summary>
        /// FindStringExact gives -1 when no item matches, and the none entry is then selected and
        /// shown instead. Example: if the selected group was deleted in the editor, the list falls
        /// back to the none text rather than showing a stale name.
        /// </summary>
        private void SetGroupListSelection(string currGroup)
        {
            groupList.SelectedIndex = groupList.FindStringExact(currGroup);

            // The name is looked up again: Mono's bound list keeps its first item for an index
            // of -1.
            if (groupList.FindStringExact(currGroup) == -1)
            {
                groupList.SelectedIndex = groupList.FindStringExact(Shared.NoneText);
                groupList.Text = Shared.NoneText;
                return;
            }

            groupList.Text = currGroup;
        }

        #endregion

        #region Callsign Protocols

        /// <summary>
        /// Uses the same single-instance pattern as GroupWindowLauncher: the field blocks a second
        /// window while one is open and is cleared once the modal dialog returns. Deletions are
        /// reported through RowDeleted so the browse grid can reload.
        /// </summary>
        private void ProtocolWindowLauncher()
        {
            try
            {
                if (_protocolForm != null) return;

                _protocolForm = new Protocols(_themeData) { Icon = _parentFormIcon };
                _protocolForm.RowDeleted += ProtocolDeleted;
                _protocolForm.ShowDialog();
                _protocolForm.Refresh();
                _protocolForm = null;
            }
            catch { }
        }

        /// <summary>
        /// Starts the protocol editor on a thread-pool task and returns without waiting for it.
        /// </summary>
        private void EditProtocols(object sender, EventArgs e)
        {
            try
            {
                Task.Run(ProtocolWindowLauncher);

                fmGroupBox.Select();
                fmGroupBox.Focus();
            }
            catch { }
        }

        /// <summary>
        /// Reloads the browse window's grid, if one is open, so it reflects the deleted protocol
        /// row.
        /// </summary>
        private void ProtocolDeleted(object sender, EventArgs e)
        {
            BrowseForm?.LoadDgv(0);
        }
        #endregion

        #region Services
        /// <summary>
        /// Single-instance launcher for the service editor, run on a thread-pool task. Unlike the
        /// group and protocol launchers, it passes the panel and the form's controls to
        /// Shared.ChangeControlColors before showing the dialog.
        /// </summary>
        private void ServicesWindowLauncher()
        {
            try
            {
                if (_serviceForm != null) return;

                _serviceForm = new Services(_themeData) { Icon = _parentFormIcon };
                _serviceForm.RowDeleted += ServiceDeleted;
                Shared.ChangeControlColors(this, _serviceForm.Controls);
                _serviceForm.ShowDialog();
                _serviceForm = null;
            }
            catch { }
        }

        /// <summary>
        /// Reloads the browse grid, if a browse window is open, after a service row is deleted.
        /// </summary>
        private void ServiceDeleted(object sender, EventArgs e)
        {
            BrowseForm?.LoadDgv(0);
        }

        /// <summary>
        /// Starts the service editor on a thread-pool task and returns without waiting.
        /// </summary>
        private void EditServices(object sender, EventArgs e)
        {
            try
            {
                Task.Run(ServicesWindowLauncher);

                fmGroupBox.Select();
                fmGroupBox.Focus();
            }
            catch { }
        }
        #endregion

        #region Scanner

        #region Scanning
        public bool IsScanning { get; set; }

        /// <summary>
        /// Main scan loop. ProcessFreqChange is marshalled to the panel's thread with Invoke. Each
        /// outer pass resets the timers, optionally pauses, marks the description as unidentified,
        /// finds the next busy frequency, records an activity entry, and then stays on that
        /// frequency while it is busy or held. A frequency is left by a user skip, the cutoff
        /// timer, the watchdog timer, a zero hang-time setting, or the hang time running out with
        /// no new signal. Every exit except a plain skip fires a frequency activity with a log
        /// reason.
        /// </summary>
        private void ScanLauncher()
        {
            try
            {
                _scanTargetSigStrength = (float)targetDb.Value;

                AutoResetEvent pause = new AutoResetEvent(false);
                // Preferences are kept in seconds, but the stopwatches are compared in
                // milliseconds. For example, a 30 s watchdog gives 30,000 ms.
                int watchdogSkipMs = _scanWatchdogSkipSeconds * 1000;
                int cutoffSkipMs = _scanCutoffSkipSeconds * 1000;

                // Table of aero channel frequencies used by the range sweep to snap an air-band
                // hit to the nearest channel. Diff starts at 0 and is overwritten with each
                // distance before the sort.
                _icao = new DataTable();
                _icao.Columns.Add("Frequency", typeof(long));
                _icao.Columns.Add("Diff", typeof(long));

                foreach (int freq in Shared.AeroFreqs)
                {
                    DataRow dr = _icao.NewRow();
                    dr["Frequency"] = freq;
                    dr["Diff"] = 0;
                    _icao.Rows.Add(dr);
                }

                while (ScanCanContinue())
                {
                    try
                    {
                        // Timers are reset at the top of each pass, so time spent on the previous
                        // frequency can't trigger a cutoff or watchdog here.
                        _scanNotBusyTimer.Reset();
                        _scanWatchdog.Reset();
                        _scanCutoff.Reset();
                        _scanBusyScanning = true;

                        if (_scanSlowdownMs > 0)
                        {
                            ScanDisplayDecision(_controlInterface.Frequency, $"Pausing {_scanSlowdownMs}ms as set in Preferences", false);
                            pause.WaitOne(_scanSlowdownMs);
                        }

                        // Clears the station details before moving, so listeners see an
                        // unidentified record while the search runs.
                        _currDescription = Shared.UnidText;
                        var record = new FreqRecord { Description = Shared.UnidText };
                        FreqDataChanged?.Invoke(this, record);

                        ScanFindNextFreq();

                        // Invoke blocks until ProcessFreqChange has run on the panel's thread, so
                        // whatever it updates is in place before the activity record below is
                        // built.
                        Invoke(new Action(ProcessFreqChange));

                        // Stopping during the search ends the method here, before any record is
                        // built.
                        if (!ScanCanContinue()) return;

                        // Snapshot of the reception taken when the frequency is reached. Start and
                        // end both begin as now, and LogReason is filled in later, when the
                        // frequency is left.
                        _scanFrequencyActivityEventArgs = new FrequencyActivityEventArgs
                        {
                            ReceptionStart = DateTime.Now,
                            ReceptionEnd = DateTime.Now,
                            Frequency = _controlInterface.Frequency,
                            Center = _controlInterface.CenterFrequency,
                            CallSign = _currCallsign,
                            Description = _currDescription,
                            Notes = _currNotes,
                            Protocol = _currProtocol,
                            Service = _currService,
                            TimeoutSeconds = Convert.ToInt32(secDelay.Text),
                            MinimumSignalStrength = Convert.ToInt32(targetDb.Value),
                            ActualSignalStrength = _scanCurrentdB,
                            StepSize = _controlInterface.StepSize
                        };

                        ScanDisplayDecision(_controlInterface.Frequency, _currDescription, false);
                        if (_scanUpdateDateTime) EnqueueFreqRecord();
                        // Cutoff limits the total time spent on one frequency, however long the
                        // signal lasts. The watchdog is reset during hang time, so it measures
                        // only busy time.
                        if (_scanEnableCutoff)
                        {
                            _scanCutoff.Reset();
                            _scanCutoff.Start();
                        }
                        if (_scanEnableWatchdog)
                        {
                            _scanWatchdog.Reset();
                            _scanWatchdog.Start();
                        }

                        // Outer hold loop. Each pass first waits while the signal is up or the
                        // user holds, then waits through the hang time for the signal to return.
                        // It repeats only when the signal comes back within the hang time.
                        while (_scanFreqIsBusy)
                        {
                            if (!ScanCanContinue()) return;

                            if (_scanSkipFreq)
                            {
                                _scanSkipFreq = false;
                                ScanDoSkip();
                                break;
                            }

                            bool skipped = false;

                            // Holding keeps the scanner here even after the signal drops. The
                            // signal strength is sampled on every pass, which keeps
                            // _scanFreqIsBusy current. With new-frequency logging on, a record is
                            // also queued on every pass.
                            while (_scanFreqIsBusy || _isHolding)
                            {
                                if (!ScanCanContinue()) return;

                                if (_scanSkipFreq)
                                {
                                    _scanSkipFreq = false;
                                    ScanDoSkip();
                                    skipped = true;
                                    break;
                                }

                                ScanCheckSignalStrength();

                                if (_scanLogNewFreqs) EnqueueFreqRecord();

                                // Cutoff applies even while holding: once its time is reached the
                                // frequency is left. With cutoff lock-out enabled, the lock-out
                                // button is clicked before the skip.
                                if (_scanCutoff.IsRunning && _scanCutoff.ElapsedMilliseconds >= cutoffSkipMs)
                                {
                                    _scanNotBusyTimer.Reset();
                                    _scanWatchdog.Reset();

                                    if (_scanCutoffLockFreqs) scanLockOutButton.PerformClick();

                                    ScanDisplayDecision(_controlInterface.Frequency, "Cutoff timed out; scanning resumes", false);
                                    _scanFrequencyActivityEventArgs.LogReason = "Cutoff";
                                    FireFrequencyActivity();
                                    ScanDoSkip();
                                    skipped = true;
                                    break;
                                }

                                // While the user holds, a watchdog timeout only restarts the
                                // watchdog, so holding outlasts it. Otherwise the timeout is
                                // logged and the frequency skipped. This branch has no break;
                                // because ScanDoSkip clears _scanFreqIsBusy, the loop condition
                                // ends the wait.
                                if (_scanWatchdog.IsRunning && _scanWatchdog.ElapsedMilliseconds >= watchdogSkipMs)
                                {
                                    if (_isHolding)
                                    {
                                        _scanWatchdog.Restart();
                                        continue;
                                    }

                                    _scanCutoff.Reset();
                                    ScanDisplayDecision(_controlInterface.Frequency, "Watchdog timed out; scanning resumes", false);
                                    _scanFrequencyActivityEventArgs.LogReason = "Watchdog";
                                    FireFrequencyActivity();
                                    ScanDoSkip();
                                }

                                if (_scanSkipFreq)
                                {
                                    _scanSkipFreq = false;
                                    ScanDoSkip();
                                    skipped = true;
                                    break;
                                }
                            }

                            if (skipped) break;

                            if (!ScanCanContinue()) return;

                            // A hang time of zero leaves as soon as the signal drops, without
                            // waiting for it to return.
                            if (secDelay.Value == 0)
                            {
                                _scanFrequencyActivityEventArgs.LogReason = "Signal weak or ended";
                                FireFrequencyActivity();
                                break;
                            }

                            // The not-busy timer measures how long the signal has been gone.
                            // ScanDoSkip zeroes _delayMs, so after a skip this wait loop doesn't
                            // run until the assignment below restores the value from secDelay.
                            _scanNotBusyTimer.Start();

                            while (!_scanFreqIsBusy && _delayMs > 0)
                            {
                                _scanWatchdog.Reset();

                                if (!ScanCanContinue())
                                {
                                    _scanNotBusyTimer.Reset();
                                    return;
                                }

                                if (_scanSkipFreq)
                                {
                                    _scanSkipFreq = false;
                                    ScanDoSkip();
                                    skipped = true;
                                    break;
                                }

                                ScanCheckSignalStrength();

                                // Leaves only when the signal has been absent longer than the hang
                                // time and nothing holds the frequency. Example: secDelay 2 gives
                                // _delayMs 2,000, so a signal gone for 2,001 ms with no hold logs
                                // "Timed out". That break ends only this wait; the outer hold loop
                                // then exits because the frequency isn't busy.
                                if (!_scanFreqIsBusy && _scanNotBusyTimer.ElapsedMilliseconds > _delayMs && !_isHolding)
                                {
                                    ScanDisplayDecision(_controlInterface.Frequency, "Timed out waiting for more", false);
                                    _scanFrequencyActivityEventArgs.LogReason = "Timed out";
                                    FireFrequencyActivity();
                                    break;
                                }

                                // The signal is back, so the wait ends and the outer hold loop
                                // runs again.
                                if (_scanFreqIsBusy) break;
                            }

                            if (skipped) break;

                            // Restores the hang time from the control, for example 1.5 s to 1,500
                            // ms, and restarts the watchdog for the renewed busy period.
                            _delayMs = Convert.ToInt64(secDelay.Value * 1000);
                            _scanNotBusyTimer.Reset();
                            if (_scanEnableWatchdog) _scanWatchdog.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error in one pass is written to the log, and the outer loop carries
                        // on with the next pass.
                        string exception = $"The error was: {ex.Source} \n\r{ex.Message} \n\r {ex.StackTrace.Trim()}";
                        LogError(exception, MethodBase.GetCurrentMethod().Name);
                    }
                }

                _scanBusyScanning = false;
            }
            catch (Exception ex)
            {
                // Errors outside the per-pass handler, such as while building the aero table, are
                // logged and also shown to the user.
                string exception = $"An error occurred.  The error was: {ex.Source} \n\r{ex.Message} \n\r {ex.StackTrace.Trim()}";
                LogError(exception, MethodBase.GetCurrentMethod().Name);

                MessageBox.Show(exception, "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The StreamWriter constructor that takes only a path overwrites the file, so it holds
        /// only the latest entry. Each entry is a separator line, the local date and time, the
        /// method name and the text.
        /// </summary>
        private static void LogError(string text, string method)
        {
            using (var sw = new StreamWriter(FreqMgrPath + "\\PelvaZaException.txt"))
            {
                sw.AutoFlush = true;

                sw.WriteLine("===========================");
                sw.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString());
                sw.WriteLine(method);
                sw.WriteLine(text);
                sw.WriteLine("\n\r");
            }
        }

        /// <summary>
        /// Skipping zeroes the hang time, then steps past the current frequency through
        /// ScanResetForNewFreq.
        /// </summary>
        private void ScanDoSkip()
        {
            _delayMs = 0;

            ScanResetForNewFreq();
        }

        /// <summary>
        /// Clears the per-frequency state before stepping: both timers stop, the skip and busy
        /// flags are cleared, and the level is set to -1000, the floor the scan code uses for no
        /// signal. Inside the aero band with aero spacing on, the step is WM_AIRBAND_STEP_SIZE;
        /// otherwise it is _stepSize, for example 100,000,000 + 12,500 = 100,012,500.
        /// ScanWaitForRadioSettle then samples the new frequency and may set _scanFreqIsBusy again.
        /// </summary>
        private void ScanResetForNewFreq()
        {
            _scanNotBusyTimer.Stop();
            _scanWatchdog.Stop();
            _scanSkipFreq = false;
            _scanFreqIsBusy = false;

            _scanCurrentdB = -1000;

            if (_useAeroChannelSpacing && _controlInterface.Frequency >= WM_AIRBAND_LOW && _controlInterface.Frequency <= WM_AIRBAND_HIGH)
            {
                ScanSetFreq(_controlInterface.Frequency + WM_AIRBAND_STEP_SIZE);
            }
            else
            {
                ScanSetFreq(_controlInterface.Frequency + _stepSize);
            }

            ScanWaitForRadioSettle();
        }

        /// <summary>
        /// Chooses the search by the group radio button: group scanning visits stored group
        /// members, and otherwise the range between _lowFreq and _hiFreq is swept. A disposed
        /// object is only logged. Other errors are shown in a message box, and control returns to
        /// ScanLauncher, which carries on with whatever frequency is tuned.
        /// </summary>
        private void ScanFindNextFreq()
        {
            try
            {
                if (!ScanCanContinue()) return;

                if (scanGroupRB.Checked)
                {
                    ScanFindNextFreqByGroupMember();
                }
                else
                {
                    ScanFindNextFreqInRange();
                }
            }
            catch (ObjectDisposedException)
            {
                LogError("An ObjectDisposedException error occurred.", MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sweeps upward from the tuned frequency using the spectrum snapshot, rather than tuning
        /// every step. Each pass reads bins for the block above the tuned frequency and finds the
        /// first bin at or above the target. It snaps that position to an aero channel or to the
        /// step grid and passes over it if a locked station covers it. Otherwise it tunes the
        /// position and confirms the signal. With no bin over the target, the sweep jumps a whole
        /// block forward and wraps to _lowFreq past _hiFreq. Audio is muted during the sweep and
        /// unmuted when the loop ends.
        /// </summary>
        private void ScanFindNextFreqInRange()
        {
            try
            {
                if (!ScanCanContinue()) return;

                AutoResetEvent pause = new AutoResetEvent(false);
                bool found = false;

                _scanBusyScanning = true;
                _scanFreqIsBusy = false;
                _scanMultipleRecordsExist = false;

                BrowseForm?.DeselectCurrentRow();

                AudioMute();

                while (_scanCanScan && !found)
                {
                    // Holding pauses the sweep, which polls every 100 ms.
                    while (_isHolding)
                    {
                        pause.WaitOne(100);
                    }

                    float[] snapshot = null;
                    // Example: center 100,000,000, _scanHalfSpectrumSize 1,000,000, tuned
                    // 100,200,000 and step 12,500 give (101,000,000 − 100,200,000) / 12,500 = 64
                    // steps, so the block is 800,000 Hz.
                    long halfSpectrumSize = (long)Math.Round((double)(_controlInterface.CenterFrequency + _scanHalfSpectrumSize - _controlInterface.Frequency) / _stepSize, MidpointRounding.AwayFromZero) * _stepSize;  // Just get from the next step forward on the half spectrum size
                    // Example: with _scanResolutionScale 0.25, the 800,000 Hz block becomes
                    // 200,000 bins.
                    long halfSpectrumSizeScaled = Convert.ToInt64(halfSpectrumSize * _scanResolutionScale);  // when sample rate is square root scaled, resolution must be adjusted because the spectrum bins will be mostly blank

                    try
                    {
                        snapshot = _scanHiRes ? new float[halfSpectrumSize] : new float[halfSpectrumSizeScaled];   // we don't need a whole half spectrum of data
                    }
                    catch { /* ignors */ }

                    // _scanSpectrumBins is refilled on every pass, and the copy takes its last
                    // snapshot.Length values.
                    _controlInterface.GetSpectrumSnapshot(_scanSpectrumBins, 1, 0);

                    try
                    {
                        if (_scanHiRes)
                        {
                            try
                            {
                                Array.Copy(_scanSpectrumBins, _scanSpectrumBins.Length - snapshot.Length, snapshot, 0, halfSpectrumSize);  // Just get the half spectrum size from the spectrum bins
                            }
                            catch { /* ignore */ }
                        }
                        else
                        {
                            try
                            {
                                Array.Copy(_scanSpectrumBins, _scanSpectrumBins.Length - snapshot.Length, snapshot, 0, halfSpectrumSizeScaled);  // Just get the half spectrum size from the spectrum bins
                            }
                            catch { /* ignore */ }
                        }
                    }
                    catch { /* ignore */ }

                    // Walks forward until a bin reaches the target. Because j is incremented after
                    // each read, on a hit it is one past the matching bin. In benchmark mode every
                    // level is forced to -1000, so no bin ever matches and each pass only times
                    // the block jumps.
                    float level = -1000;
                    long j = 0;

                    while (level < _scanTargetSigStrength && j < snapshot.Length)
                    {
                        level = snapshot[j];

                        if (_scanEnableBenchmark) level = -1000;

                        j++;

                        if (!_isScanning) return;
                    }

                    // No bin reached the target in this block, so the sweep moves by the whole
                    // block, for example 100,200,000 + 800,000 = 101,000,000. Going past _hiFreq
                    // wraps to _lowFreq and, in benchmark mode, counts one completed loop.
                    // _rollover is set on both jumps, so the following ScanWaitForRadioSettle call
                    // returns at once; in benchmark mode that call is left out.
                    if (j == snapshot.Length)
                    {
                        long newFreq = _controlInterface.Frequency + halfSpectrumSize;

                        if (newFreq > _hiFreq)
                        {
                            if (_scanEnableBenchmark) _scanBenchmarkLoopCount++;

                            if (!_isScanning) return;

                            _rollover = true;
                            ScanSetFreq(_lowFreq);
                        }
                        else
                        {
                            if (!_isScanning) return;

                            _rollover = true;
                            ScanSetFreq(newFreq);
                        }

                        if (!_scanEnableBenchmark) ScanWaitForRadioSettle();

                        continue;
                    }

                    // Converts the bin index back to a hertz offset. At full resolution the code
                    // adds the index as hertz directly; otherwise it multiplies the index by the
                    // block-to-bins ratio. Example: 800,000 / 200,000 = 4, so j = 5,000 gives an
                    // offset of 20,000 Hz.
                    long line;

                    if (_scanHiRes)
                    {
                        line = j;
                    }
                    else
                    {
                        line = (halfSpectrumSize / halfSpectrumSizeScaled) * j;
                    }

                    // A hit beyond the top of the range is ignored, and the sweep wraps to
                    // _lowFreq.
                    if (_controlInterface.Frequency + line > _hiFreq)
                    {
                        if (!_isScanning) return;

                        _rollover = true;
                        ScanSetFreq(_lowFreq);
                        continue;
                    }

                    long testFrequency = _controlInterface.Frequency + line;
                    long freqToLogOrTune = testFrequency;

                    // On the first hit inside the aero band with aero spacing on, the receiver is
                    // switched to AM, Blackman-Harris 4, 10 kHz bandwidth, filter order 1000, with
                    // snap-to-grid and squelch off. The previous mode and filter settings are kept
                    // in the _air fields and restored in the else branch when a later hit falls
                    // outside the band.
                    if (_useAeroChannelSpacing && testFrequency >= WM_AIRBAND_LOW && testFrequency <= WM_AIRBAND_HIGH)
                    {
                        if (!_inAirBand)
                        {
                            _inAirBand = true;
                            _airMode = GetCurrentMode();
                            _airFilter = _controlInterface.FilterType;
                            _airFilterBw = _controlInterface.FilterBandwidth;
                            _airFilterOrder = _controlInterface.FilterOrder;
                            _airSnapToGrid = _controlInterface.SnapToGrid;
                            _airSquelchEnabled = _controlInterface.SquelchEnabled;

                            SetCurrentMode("AM");

                            _controlInterface.FilterType = GetFilterType("Blackman-Harris 4");
                            _controlInterface.FilterBandwidth = 10000;
                            _controlInterface.FilterOrder = 1000;
                            _controlInterface.SnapToGrid = false;
                            _controlInterface.SquelchEnabled = false;
                        }

                        try
                        {
                            // Finds the nearest aero channel: each row's Diff becomes its distance
                            // from the hit, and Select sorts by Diff so the first row is the
                            // closest. Example: rows 118,000,000 and 118,025,000 with a hit at
                            // 118,010,000 give Diffs 10,000 and 15,000, so 118,000,000 is used.
                            // The do-while reads Rows[0] before testing the count, so an empty
                            // table throws, and the catch keeps the unsnapped frequency.
                            int i = 0;

                            do
                            {
                                _icao.Rows[i][1] = Math.Abs((long)_icao.Rows[i][0] - testFrequency);

                                i++;
                            }
                            while (i < _icao.Rows.Count);

                            DataRow[] drs = _icao.Select("Frequency > 0", "Diff");

                            if (drs.Length == 0) continue;

                            freqToLogOrTune = (long)drs[0][0];
                        }
                        catch
                        {
                            // ignore
                        }
                    }
                    else
                    {
                        if (_inAirBand)
                        {
                            SetCurrentMode(_airMode);
                            _controlInterface.FilterType = _airFilter;
                            _controlInterface.FilterBandwidth = _airFilterBw;
                            _controlInterface.FilterOrder = _airFilterOrder;
                            _controlInterface.SnapToGrid = _airSnapToGrid;
                            _controlInterface.SquelchEnabled = _airSquelchEnabled;

                            _inAirBand = false;
                        }

                        // Rounds the hit to the nearest multiple of the step, with halves rounded
                        // away from zero. Example: 100,206,000 / 12,500 = 8,016.48, which rounds
                        // to 8,016, and 8,016 × 12,500 = 100,200,000.
                        if (_scanSnapToStepSize)
                        {
                            freqToLogOrTune = (int)Math.Round((double)testFrequency / _stepSize, MidpointRounding.AwayFromZero) * _stepSize;
                        }
                    }

                    decimal filterBandwidth = (_controlInterface.FilterBandwidth - 100) / 2; // Check the index against the half the size of the Filter Bandwidth 
                    string freqStart = freqToLogOrTune.ToString(CultureInfo.InvariantCulture);
                    string freqEnd = (freqToLogOrTune + filterBandwidth).ToString(CultureInfo.InvariantCulture);
                    // Example: a 10,000 Hz filter gives 4,950, so a station with Locked = 1
                    // anywhere from the snapped frequency up to 4,950 Hz above it causes the hit
                    // to be passed over.
                    DataRow[] dR = StationTableSelect($"Frequency >= {freqStart} and Frequency <= {freqEnd} and Locked = 1");

                    if (dR.Length > 0) // Locked Frequencies implicitly ignore
                    {
                        ScanDisplayDecision(freqToLogOrTune, $"{level:N0}dBFS detected but freq is Ignored", true);

                        // The sweep steps one step past the ignored frequency. Whether the aero
                        // step is used depends on the tuned frequency, not on the snapped one.
                        if (_useAeroChannelSpacing && _controlInterface.Frequency >= WM_AIRBAND_LOW && _controlInterface.Frequency <= WM_AIRBAND_HIGH)
                        {
                            ScanSetFreq(freqToLogOrTune + WM_AIRBAND_STEP_SIZE);
                        }
                        else
                        {
                            ScanSetFreq(freqToLogOrTune + _stepSize);
                        }

                        continue;
                    }

                    if (freqToLogOrTune == 0) continue;

                    // After tuning, the tuned frequency is checked again. ScanWaitForRadioSettle
                    // sets _scanFreqIsBusy if the level there reaches the target within the settle
                    // time. A busy result is read again after another 100 ms and rejected if it
                    // has fallen back below the target.
                    ScanSetFreq(freqToLogOrTune);
                    PauseForBusyTest.WaitOne(100);

                    ScanWaitForRadioSettle();

                    if (_scanFreqIsBusy)
                    {
                        Thread.Sleep(100);
                        ScanCheckSignalStrength();

                        if (_scanCurrentdB < _scanTargetSigStrength)
                        {
                            ScanDisplayDecision(freqToLogOrTune, $"{level:N0}dBFS detected but was {_scanCurrentdB:N0}dBFS after tuning", true);

                            continue;
                        }
                    }

                    // Not busy after tuning: the detected and tuned levels are reported, and the
                    // optional slowdown pause applies before the sweep resumes from this
                    // frequency.
                    if (!_scanFreqIsBusy)
                    {
                        ScanDisplayDecision(freqToLogOrTune, $"{level:N0}dBFS detected but was {_scanCurrentdB:N0}dBFS after tuning", true);

                        if (_scanSlowdownMs > 0)
                        {
                            ScanDisplayDecision(_controlInterface.Frequency, $"Pausing {_scanSlowdownMs}ms as set in Preferences", false);
                            pause.WaitOne(_scanSlowdownMs);
                        }
                    }
                    else
                    {
                        found = true;
                        ScanDisplayDecision(freqToLogOrTune, $"{_scanCurrentdB:N0}dBFS tuned", true);
                    }
                }

                AudioUnmute();
            }
            catch (ObjectDisposedException)
            {
                LogError("An ObjectDisposedException error occurred.", MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Visits group stations one at a time from ScanGetNextStation and, for each, checks the
        /// snapshot bins around its frequency before tuning. A station below the tuned frequency or
        /// above the window is tuned first, so its bins come into view. A station whose bins stay
        /// under the target is reported inactive and the next one is taken. A station that reaches
        /// the target is tuned and confirmed through ScanWaitForRadioSettle.
        /// </summary>
        private void ScanFindNextFreqByGroupMember()
        {
            try
            {
                if (!ScanCanContinue()) return;

                AutoResetEvent pause = new AutoResetEvent(false);
                bool found = false;

                _scanFreqIsBusy = false;
                _scanMultipleRecordsExist = false;

                BrowseForm?.DeselectCurrentRow();

                AudioMute();

                while (_scanCanScan && !found)
                {
                    try
                    {
                        while (_isHolding)
                        {
                            pause.WaitOne(100);
                        }

                        _scanCurrentGroupStation = ScanGetNextStation();

                        long freq = Convert.ToInt64(_scanCurrentGroupStation["Frequency"]);
                        // The check window starts half a step below the station and spans 90% of a
                        // step. Example: center 100,000,000, half spectrum 1,000,000, station
                        // 100,500,000 and step 12,500 give startIndex 1,500,000 − 6,250 =
                        // 1,493,750 and stop 1,493,750 + 11,250 = 1,505,000.
                        long halfStep = _stepSize / 2;
                        long startIndex;
                        long windowStartFreq = _controlInterface.CenterFrequency - _scanHalfSpectrumSize;
                        long windowEndFreq = _controlInterface.CenterFrequency + _scanHalfSpectrumSize;

                        // After retuning, the window start is recomputed from the new center, and
                        // the index is taken from the tuned frequency instead of the station's.
                        if (freq < _controlInterface.Frequency || freq > windowEndFreq)
                        {
                            ScanSetFreq(freq);
                            ScanWaitForRadioSettle();

                            windowStartFreq = _controlInterface.CenterFrequency - _scanHalfSpectrumSize;
                            startIndex = (_controlInterface.Frequency - windowStartFreq) - halfStep;
                        }
                        else
                        {
                            startIndex = (freq - windowStartFreq) - halfStep;
                        }

                        float[] snapshot = new float[_tunableBandwidth];

                        _controlInterface.GetSpectrumSnapshot(snapshot, 1, 0);

                        float level = -1000;
                        long index = startIndex;
                        long stop = Convert.ToInt64(startIndex + _stepSize * 0.9);
                        long i = 1;

                        try
                        {
                            // Keeps the strongest bin seen, truncated to a whole number, and stops
                            // as soon as it reaches the target. The length test stops the loop at
                            // the array end; an index below zero throws into the catch.
                            while (level < _scanTargetSigStrength && i < _stepSize && index < stop && index < snapshot.Length)
                            {
                                if (snapshot[index] > level) level = (int)snapshot[index];
                                index++;
                                i++;
                            }
                        }
                        catch { /* ignore */ }

                        if (i > stop) continue; // not on scan freq

                        if (level < _scanTargetSigStrength)
                        {
                            ScanDisplayDecision(freq, "scanned but is not active", true);
                            continue;
                        }

                        ScanSetFreq(freq);
                        ScanWaitForRadioSettle();

                        // The station counts as found only if the settle check sees it busy.
                        // Otherwise the detected level is reported beside the tuned one, and the
                        // optional slowdown pause applies.
                        if (!_scanFreqIsBusy)
                        {
                            ScanDisplayDecision(freq, $"{level:N0}dBFS detected but was {_scanCurrentdB:N0}dBFS after tuning", true);

                            if (_scanSlowdownMs > 0)
                            {
                                ScanDisplayDecision(_controlInterface.Frequency, $"Pausing {_scanSlowdownMs}ms as set in Preferences", false);
                                pause.WaitOne(_scanSlowdownMs);
                            }
                        }
                        else
                        {
                            ScanDisplayDecision(freq, $"{_scanCurrentdB}dBFS tuned", true);
                            found = true;
                        }
                    }
                    catch (RowNotInTableException)
                    {
                        // A station row that has left the table while scanning triggers a reload
                        // of the scan table, and the loop tries again.
                        LoadScanFreqTable();
                    }
                    catch (ApplicationException ex)
                    {
                        // A source with no front end ends the scan: the button text, _isScanning
                        // and _scanCanScan are reset and a warning is shown. Other application
                        // errors are rethrown to the outer handler, which ends the search with a
                        // message box.
                        if (ex.Message.Contains("no front end is connected"))
                        {
                            scanButton.Text = "Scan";
                            _isScanning = false;
                            _scanCanScan = false;

                            MessageBox.Show("You cannot scan that Source", "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        throw;
                    }
                    catch (InvalidOperationException ex)
                    {
                        // Invalid operations are logged, and the loop carries on with the next
                        // station; any other exception is dropped silently.
                        LogError($"An InvalidOperationException error occurred.  The error was: \n\r{ex.Message}\n\r{ex.StackTrace.Trim()}", MethodBase.GetCurrentMethod().Name);
                    }
                    catch { /* ignore the rest */ }
                }

                AudioUnmute();
            }
            catch (ObjectDisposedException)
            {
                LogError("An ObjectDisposedException error occurred.", MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Gives a newly tuned frequency time to show a signal: the level is sampled every 20 ms up
        /// to _scanRadioSettleMs, stopping at the first busy reading. Example: 200 ms gives 10
        /// samples, while a setting under 20 ms gives none and leaves _scanFreqIsBusy false. When
        /// _rollover is set, the call only clears it and returns, which is how block jumps in the
        /// range sweep skip the wait.
        /// </summary>
        private void ScanWaitForRadioSettle()
        {
            if (_rollover)
            {
                _rollover = false;
                return;
            }

            _scanFreqIsBusy = false;

            int iterations = _scanRadioSettleMs / 20;

            for (int i = 0; i < iterations; i++)
            {
                ScanCheckSignalStrength();

                if (_scanFreqIsBusy) break;

                PauseForBusyTest.WaitOne(20);
            }
        }

        /// <summary>
        /// Finds the strongest snapshot value across the filter passband around the tuned
        /// frequency. The code treats each index as one hertz above the window start, which is the
        /// center minus half the spectrum. Example: tuned 100,012,500, filter 10,000, center
        /// 100,000,000 and half spectrum 1,000,000 give a first index of 100,007,500 − 99,000,000 =
        /// 1,007,500, and 9,999 values are read. The frequency counts as busy when that peak is at
        /// or above the target.
        /// </summary>
        private void ScanCheckSignalStrength()
        {
            try
            {
                long tuningBandwidth = Convert.ToInt64(_controlInterface.FilterBandwidth);
                long halfTuningBandwidth = Convert.ToInt64(_controlInterface.FilterBandwidth / 2);
                long windowStartFreq = _controlInterface.CenterFrequency - _scanHalfSpectrumSize;
                float[] snapshot = new float[_tunableBandwidth];

                _controlInterface.GetSpectrumSnapshot(snapshot, 1, 0);

                // If an index falls outside the snapshot, the catch leaves both levels at -1000
                // and keeps whatever value _scanFreqIsBusy had before the call.
                _scanCurrentdB = _scanLastSigStrength = -1000;

                long freqBinIndex = (_controlInterface.Frequency - halfTuningBandwidth) - windowStartFreq;
                long i = 1;

                while (i < tuningBandwidth)
                {
                    int level = (int)snapshot[freqBinIndex];

                    if (level > _scanLastSigStrength) _scanLastSigStrength = level;

                    freqBinIndex++;
                    i++;
                }

                _scanFreqIsBusy = _scanLastSigStrength >= _scanTargetSigStrength && (i <= tuningBandwidth);
                _scanCurrentdB = _scanLastSigStrength;
            }
            catch { /* ignored */ }
        }

        /// <summary>
        /// Every scan loop polls this test: scanning must be on, the radio must be playing, and the
        /// form must not be closing.
        /// </summary>
        private bool ScanCanContinue()
        {
            return _isScanning && _controlInterface.IsPlaying && !_formClosing;
        }

        /// <summary>
        /// Ends a benchmark run when its timer fires. The scanning flags are cleared so the sweep
        /// stops, the squelch threshold is restored from _scanBenchmarkOrigSquelch, and a rate is
        /// worked out from how far the sweep got.
        /// </summary>
        private void ScanBenchmarkTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _benchmarkStopwatch.Stop();

            try
            {
                _isScanning = false;
                _scanCanScan = false;
                // Stopped, not closed, so a later benchmark can start it again.
                _scanBenchmarkTimer.Enabled = false;

                _controlInterface.SquelchThreshold = _scanBenchmarkOrigSquelch;

                var loopFreqs = _hiFreq - _lowFreq;
                long completedLoopFreqs = 0;
                long remainingFreqs = 0;

                // Counts the frequencies covered. With no full loop, progress is the distance from
                // _lowFreq to the tuned frequency; once a loop has finished, only whole loops
                // count. Example: range 88,000,000 to 108,000,000 with 3 loops in 10 s gives
                // 60,000,000 / 10 = 6,000,000 per second. With no full loop and the sweep at
                // 95,000,000, it gives 7,000,000 / 10 = 700,000.
                if (_scanBenchmarkLoopCount == 0)
                {
                    remainingFreqs = _controlInterface.Frequency - _lowFreq;
                }
                else
                {
                    completedLoopFreqs = _scanBenchmarkLoopCount * loopFreqs;
                }

                // The whole elapsed time, in seconds with their fraction.
                var ranForSeconds = _benchmarkStopwatch.Elapsed.TotalSeconds;

                _scanBenchmarkFreqsScannedPerSecond = (long)((completedLoopFreqs + remainingFreqs) / ranForSeconds);

                _benchmarkStopwatch.Reset();

                // Returns the scanner controls and the button text to their idle state and
                // re-enables Preferences before the result is shown.
                ResetScannerControls();
                scanButton.Text = "Scan";
                menuPreferences.Enabled = true;
                // The clipboard is set once this handler, which runs on the panel's thread, has
                // shown its result.
                BeginInvoke((Action)(() => { Clipboard.SetText(_scanBenchmarkFreqsScannedPerSecond.ToString(CultureInfo.InvariantCulture)); }));
                MessageBox.Show($"{_scanBenchmarkFreqsScannedPerSecond:N0} Frequencies scanned per second", "ᶠᵐˢ Frequency Manager + Scanner Benchmark Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch { }
        }
        #endregion

        #endregion
    }
}
