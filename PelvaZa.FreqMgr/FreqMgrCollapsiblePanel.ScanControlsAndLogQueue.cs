/*
 * Scans a chosen list of frequencies and logs the ones heard. LoadScanFreqTable fills
 * _scanFreqTable with the unlocked frequencies of the selected group, and ScanGetNextStation steps
 * through it in a circle. The Flag and Ignore buttons call EnqueueFreqRecord, which snapshots the
 * radio's current settings into _logFreqs under a lock. QueueTimerElapsed starts the _queueMgr
 * background worker on that queue only when it is idle. QueueMgrDoWork writes each record to the
 * SQLite Data table and to _stationTable, then reloads the scan table. The remaining handlers keep
 * the target dB, delay, frequency range and group settings saved, drive the Hold button, and raise
 * the decision and activity events.
 */
using PelvaZa.Common;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrCollapsiblePanel : UserControl
    {
        /// <summary>
        /// Rebuilds _scanFreqTable from the database. It selects the frequencies that belong to the
        /// group chosen in groupList and whose Locked column is 0. A frequency locked out by
        /// QueueMgrDoWork therefore drops out of the scan the next time this runs.
        /// </summary>
        private void LoadScanFreqTable()
        {
            try
            {
                // Record all source fields to be saved if needed
                using (var selCmd = new SQLiteCommand("select d.Id, d.Frequency as Frequency, d.Center as Center, d.Mode as Mode, d.[Filter Type] as FilterType," +
                                               " d.Shift as Shift, d.[Shift Enabled] as ShiftEnabled, d.Description as Description, d.Service as Service," +
                                               " d.[Filter Bandwidth] as FilterBandwidth, d.[Filter Order] as FilterOrder, d.Squelch as Squelch," +
                                               " d.[Squelch Enabled] as SquelchEnabled, d.Notes as Notes, d.[CW Shift] as CWShift, d.Protocol, d.[Call Sign] as CallSign, d.City as City, d.Country as Country" +
                                               " from data as d join groupfreq as g on d.id = g.freqid where d.Locked = 0 and g.groupid = @groupId order by Frequency", _conn))
                using (var sda = new SQLiteDataAdapter(selCmd))
                {
                    // SelectedValue is the group's Id, because LoadScanGroupList binds ValueMember
                    // to "Id".
                    selCmd.Parameters.AddWithValue("@groupId", groupList.SelectedValue);
                    // ScanGetNextStation and StationTableSelect read the table under this same
                    // lock, so they never see it half cleared.
                    lock (_scanFreqTable)
                    {
                        // Rows are cleared before Fill so the table is replaced, not added to.
                        // Rows are also read by index, so leftover rows would shift the scan
                        // order.
                        _scanFreqTable.Rows.Clear();
                        sda.Fill(_scanFreqTable);
                        _scanFreqTable.DefaultView.Sort = "Frequency ASC";
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure is only shown to the user. The table is then left as it was after
                // the Clear, which may be empty.
                MessageBox.Show(@"An error occurred.  The error was: " + "\n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a FreqRecord from the radio's live settings at the moment of the click and queues
        /// it for QueueMgrDoWork. Text fields that cannot be known yet get the unidentified
        /// placeholders. The flagged and locked arguments choose whether the record marks the
        /// frequency as flagged or locked out.
        /// </summary>
        private void EnqueueFreqRecord(bool flagged, bool locked)
        {
            // Turns the radio's filter type into an index for _filterTypes. The type's name is
            // parsed as a WindowType member, and 1 is subtracted from its numeric value. For
            // example, a member whose value is 1 maps to _filterTypes[0].
            var filterIndex = (int)(WindowType)Enum.Parse(typeof(WindowType), _controlInterface.FilterType.ToString()) - 1;
            // QueueMgrDoWork dequeues from this same object on the worker thread. Both sides lock
            // it because Queue is not thread-safe.
            lock (_logFreqs)
            {
                var f = new FreqRecord
                {
                    Frequency = _controlInterface.Frequency,
                    Center = _controlInterface.CenterFrequency,
                    Description  = _freqUnidFoundMessage,
                    Mode = GetCurrentMode(),
                    Protocol = Shared.UnidText,
                    Callsign = "",
                    Service  = Shared.UnidText,
                    ShiftEnabled = Convert.ToInt32(_controlInterface.FrequencyShiftEnabled),
                    Shift = _controlInterface.FrequencyShift,
                    FilterBandwidth = _controlInterface.FilterBandwidth,
                    FilterOrder = _controlInterface.FilterOrder,
                    FilterType = _filterTypes[filterIndex],
                    SquelchEnabled = Convert.ToInt32(_controlInterface.SquelchEnabled),
                    Squelch = _controlInterface.SquelchThreshold,
                    CwShift = _controlInterface.CWShift,
                    Notes = "",
                    Date = DateTime.Now.ToString(Shared.DateSaveFormat, CultureInfo.InvariantCulture),
                    Flagged = flagged,
                    Locked = locked,
                    StepSize = _controlInterface.StepSize,
                    Heard = true,
                    Source = @"PelvaZa"
                };
                _logFreqs.Enqueue(f);
            }
        }

        /// <summary>
        /// Converts the delay from seconds to milliseconds for _delayMs and saves the seconds
        /// value. For example, 2.5 becomes 2500.
        /// </summary>
        private void SecDelayValueChanged(object sender, EventArgs e)
        {
            _delayMs = Convert.ToInt64(secDelay.Value * 1000);
            Config.SaveSetting("ScanSecDelay", secDelay.Value);
        }

        /// <summary>
        /// Advances _scanFreqPtr and returns the row it then points to, wrapping to the first row
        /// after the last. For example, with 3 rows and the pointer at 2, the pointer becomes 3 and
        /// then wraps to 0. A failed read reloads the table and starts again from row 0.
        /// </summary>
        private DataRow ScanGetNextStation()
        {
            _scanFreqPtr += 1;
            if (_scanFreqPtr >= _scanFreqTable.Rows.Count)
            {
                _scanFreqPtr = 0;
            }

            DataRow dr = null;
            // If reading the row fails with RowNotInTableException, or with IndexOutOfRangeException
            // on an empty or shortened table, the table is reloaded and the pointer reset to 0, then
            // the read is retried.
            while (dr == null)
            {
                try
                {
                    lock (_scanFreqTable)
                    {
                        dr = _scanFreqTable.Rows[_scanFreqPtr];
                    }
                }
                catch (Exception ex) when (ex is RowNotInTableException || ex is IndexOutOfRangeException)
                {
                    LoadScanFreqTable();
                    _scanFreqPtr = 0;
                }
            }

            return dr;
        }

        /// <summary>
        /// Rebinds groupList to a fresh group list but keeps the group that was selected, matched
        /// by its name. Before rebinding it reads the current name, or the none entry when nothing
        /// is selected.
        /// </summary>
        private void LoadScanGroupList()
        {
            var groups = Shared.GetGroupList(true);
            string groupName = "";
            if(groupList.Items.Count > 0)
            {
                var currItem = (DataRowView)groupList.SelectedItem;
                if (currItem is null)
                {
                    groupName = Shared.NoneText;
                }
                else
                {
                    groupName = currItem.Row["Name"].ToString();
                }
            }

            groupList.DataSource = groups;
            groupList.DisplayMember = "Name";
            groupList.ValueMember = "Id";

            // The lookup matches by display text. A group that was renamed or removed is therefore
            // not found.
            int index = groupList.FindStringExact(groupName);
            if (index > -1)
            {
                groupList.SelectedIndex = index;
            }
            else
            {
                // Falls back to the none entry. The scan button is unchecked because the group it
                // was scanning no longer exists under that name.
                groupList.SelectedIndex = groupList.FindStringExact(Shared.NoneText);
                scanButton.Checked = false;
            }
        }

        private void ScanFlagButtonClick(object sender, EventArgs e)
        {
            // Flag only queues the record. Scanning continues on the current frequency.
            EnqueueFreqRecord(true, false);
        }

        private void ScanLockOutButtonClick(object sender, EventArgs e)
        {
            // Queues the frequency as locked. QueueMgrDoWork then stores Locked = 1 and reloads
            // the scan table, so the group scan leaves this frequency out from then on. The
            // scanner is also told to move on right away.
            EnqueueFreqRecord(false, true);
            ScanDisplayDecision(_controlInterface.Frequency, "You Ignored this frequency ", false);
            ScanSkipThisFrequency();
        }

        private void ScanSkipButtonClick(object sender, EventArgs e)
        {
            // When a reception is pending, it is reported with reason "Skip".
            // FireFrequencyActivity clears the pending args when it fires, so the same reception
            // is not reported twice.
            if (_scanFrequencyActivityEventArgs != null)
            {
                _scanFrequencyActivityEventArgs.LogReason = "Skip";
                FireFrequencyActivity();
            }
            ScanDisplayDecision(_controlInterface.Frequency, "Skip button clicked", false);
            ScanSkipThisFrequency();
        }

        /// <summary>
        /// Sets the flags the scan loop reads to leave this frequency. Unchecking Hold runs
        /// ScanHoldButtonCheckedChanged, which restarts the cutoff timer. Because _scanSkipFreq is
        /// already true at that point, it does not replace the skip or ignore message with "Release
        /// button clicked".
        /// </summary>
        private void ScanSkipThisFrequency()
        {
            _scanSkipFreq = true;
            _scanFreqIsBusy = false;
            scanHoldButton.Checked = false;
        }

        /// <summary>
        /// Applies the typed target dB when the box loses focus. This is the point at which a value
        /// skipped by TargetDbValueChanged after a key press gets fixed. Zero is left unchanged.
        /// </summary>
        private void TargetDbLeave(object sender, EventArgs e)
        {
            if(_scanEnableBenchmark || _spectrum == null)
            {
                return;
            }
            if(targetDb.Value == 0)
            {
                return;
            }

            FixTargetDb();
        }

        /// <summary>
        /// The entry is always stored as a negative dB threshold: typing 60 becomes -60, with _targetDb =
        /// 60.
        /// </summary>
        private void FixTargetDb()
        {
            if (targetDb.Value > 0)  // MMS has minus button disabled so we make it minus
            {
                targetDb.Value = -targetDb.Value;
            }
            // An emptied box still holds its last Value, so the empty text is turned into an
            // explicit 0.
            if (targetDb.Text == @"")
            {
                targetDb.Value = 0;
            }
            // Keeps two forms of the threshold: _targetDb holds its size, and
            // _scanTargetSigStrength holds the signed value. Perform then applies the change to
            // the radio.
            _targetDb = Math.Abs((float)targetDb.Value);
            _scanTargetSigStrength = (float)targetDb.Value;
            Config.SaveSetting("ScanMinimumDb", targetDb.Value);
            _controlInterface.Perform();
        }

        /// <summary>
        /// Handles changes from the spin arrows or from code. Benchmark mode, a missing spectrum
        /// and a zero value are all ignored here, as they are in TargetDbLeave.
        /// </summary>
        private void TargetDbValueChanged(object sender, EventArgs e)
        {
            if (_scanEnableBenchmark || _spectrum == null)
            {
                return;
            }
            if(targetDb.Value == 0)
            {
                return;
            }

            // A keyboard edit sets _targetDbKeyPressed, so the first value change after a key press is
            // ignored. The fix is applied on leave instead, so a value is not negated while it is
            // still being typed.
            if(_targetDbKeyPressed)
            {
                _targetDbKeyPressed = false;
                return;
            }

            FixTargetDb();

        }

        /// <summary>
        /// Marks the next value change as coming from typing. TargetDbValueChanged reads this flag
        /// and clears it.
        /// </summary>
        private void TargetDbKeyKeyDown(object sender, KeyEventArgs e)
        {
            _targetDbKeyPressed = true;
        }

        /// <summary>
        /// The group is saved by its displayed name, not its Id, which matches how
        /// LoadScanGroupList restores the selection. Changes made while _inLoadEvent is set are not
        /// saved, so the saved choice is not overwritten during load.
        /// </summary>
        private void GroupListSelectedIndexChanged(object sender, EventArgs e)
        {
            if(_inLoadEvent)
            {
                return;
            }
            Config.SaveSetting("ScanSelectedGroup", groupList.Text);
        }

        /// <summary>
        /// As with the upper limit, values set during load or in benchmark mode are not saved.
        /// </summary>
        private void ScanLowerFreqNudValueChanged(object sender, EventArgs e)
        {
            if (_inLoadEvent || _scanEnableBenchmark)
            {
                return;
            }
            Config.SaveSetting("ScanLowerFreq", scanLowerFreqNud.Value);
        }

        private void ScanUpperFreqNudValueChanged(object sender, EventArgs e)
        {
            if (_inLoadEvent || _scanEnableBenchmark)
            {
                return;
            }
            Config.SaveSetting("ScanUpperFreq", scanUpperFreqNud.Value);
        }

        /// <summary>
        /// Hold stops the cutoff timer and Release restarts it, when cutoff is enabled. The button
        /// text then shows the action the next click will take.
        /// </summary>
        private void ScanHoldButtonCheckedChanged(object sender, EventArgs e)
        {
            if (scanHoldButton.Checked == false)
            {
                scanHoldButton.Text = @"Hold";
                if (_scanEnableCutoff)
                {
                    _scanCutoff.Start();
                }
                // _scanSkipFreq is true when the release comes from ScanSkipThisFrequency. In that
                // case the skip or ignore message stays on screen.
                if (!_scanSkipFreq)
                {
                    // Added to clear the last decision coming from ScanSkip or ScanIgnore
                    ScanDisplayDecision(_controlInterface.Frequency, "Release button clicked", false);
                }
                if (!Shared.ThemeIsDark)
                {
                    scanHoldButton.BackColor = Shared.ThemeLightColor;
                }

            }
            else
            {
                if (_scanEnableCutoff)
                {
                    _scanCutoff.Stop();
                }
                scanHoldButton.Text = @"Rls";
                ScanDisplayDecision(_controlInterface.Frequency, "Hold button clicked", false);
                if (Shared.ThemeIsDark)
                {
                    scanHoldButton.BackColor = Shared.ThemeDarkColor;
                }
                else
                {
                    scanHoldButton.BackColor = Shared.ThemeGrayColor;
                }
            }
        }

        /// <summary>
        /// Raises DecisionEvent to show what the scanner decided for a frequency. Nothing is raised
        /// in benchmark mode.
        /// </summary>
        private void ScanDisplayDecision(long freq, string decision, bool newFreq)
        {
            if (_scanEnableBenchmark)
            {
                return;
            }
            var dec = new DecisionEventArgs
            {
                Freq = freq,
                Decision = decision,
                NewFreq = newFreq
            };
            try
            {
                // Any exception is swallowed. This includes the NullReferenceException raised when
                // DecisionEvent has no subscribers.
                DecisionEvent(this, dec);
            }
            catch
            {
                // Do not bother
            }

        }

        /// <summary>
        /// Completes the pending activity record with the radio's current settings and the scan
        /// delay, then raises FrequencyActivity. If there are no subscribers, the pending args are
        /// kept and not cleared.
        /// </summary>
        private void FireFrequencyActivity()
        {
            if (FrequencyActivity == null || _scanFrequencyActivityEventArgs == null)
            {
                return;
            }
            _scanFrequencyActivityEventArgs.ReceptionEnd = DateTime.Now;
            _scanFrequencyActivityEventArgs.Mode = GetCurrentMode();
            _scanFrequencyActivityEventArgs.Shift = (int) _controlInterface.FrequencyShift;
            _scanFrequencyActivityEventArgs.ShiftEnabled = _controlInterface.FrequencyShiftEnabled;
            _scanFrequencyActivityEventArgs.CwShift = _controlInterface.CWShift;
            _scanFrequencyActivityEventArgs.FilterBandwidth = _controlInterface.FilterBandwidth;
            _scanFrequencyActivityEventArgs.FilterType = _controlInterface.FilterType.ToString();
            _scanFrequencyActivityEventArgs.Squelch = _controlInterface.SquelchThreshold;
            _scanFrequencyActivityEventArgs.SquelchEnabled = _controlInterface.SquelchEnabled;
            _scanFrequencyActivityEventArgs.TimeoutSeconds = (int) secDelay.Value;
            _scanFrequencyActivityEventArgs.CwShift = _controlInterface.CWShift;
            _scanFrequencyActivityEventArgs.StepSize = _controlInterface.StepSize;
            // Matches on frequency alone, with no mode, and takes flags only from the first row
            // found.
            var drs = StationTableSelect($"Frequency = {_controlInterface.Frequency}", false);
            if (drs.Length != 0)
            {
                _scanFrequencyActivityEventArgs.Flagged = Convert.ToInt64(drs[0]["Flagged"]) != 0;
                _scanFrequencyActivityEventArgs.Locked = Convert.ToInt64(drs[0]["Locked"]) != 0;
            }
            else  // not on the stationTable
            {
                _scanFrequencyActivityEventArgs.Flagged = false;
                _scanFrequencyActivityEventArgs.Locked = false;
                // The description is replaced only when the frequency is not in the station table.
                // Otherwise the description already in the args is kept.
                _scanFrequencyActivityEventArgs.Description = _freqUnidFoundMessage;
            }

            FrequencyActivity(this, _scanFrequencyActivityEventArgs);
            // Clearing the args marks the reception as reported, so the skip button does not fire
            // it again.
            _scanFrequencyActivityEventArgs = null;
        }


        /// <summary>
        /// Runs on the background worker with _logFreqs as its argument. Each queued record is
        /// handled in its own transaction. A frequency and mode not yet in _stationTable is
        /// inserted when new frequencies are being logged or when the record is flagged or locked.
        /// Otherwise the matching rows get their date, heard and flag columns updated.
        /// </summary>
        private void QueueMgrDoWork(object sender, DoWorkEventArgs e)
        {
            // If form is closing get out
            if(_formClosing)
            {
                return;
            }

            try
            {
                var queue = (Queue)e.Argument;
                // The count is taken before draining. It tells whether anything was handled in
                // this run and so whether the scan table needs reloading.
                var count = queue.Count;
                while (queue.Count > 0)
                {
                    // EnqueueFreqRecord fills the queue under the same lock.
                    FreqRecord r;
                    lock (queue) r = (FreqRecord)queue.Dequeue();
                    var freq = r.Frequency;
                    // The station is identified by frequency and mode together. The same frequency
                    // in another mode counts as a different row.
                    var whereClause = "Frequency = " + r.Frequency + " and Mode = '" + r.Mode + @"'";
                    // First get get the table rows associated with this frequency and mode
                    var drs = StationTableSelect(whereClause, false);
                    using (var transaction = _conn.BeginTransaction())
                    {
                        // Unflagged, unlocked records for unknown frequencies go to the else
                        // branch when logging is off. There the empty drs leaves nothing to
                        // update, and only an empty transaction is committed.
                        if (drs.Length == 0 && (_scanLogNewFreqs || r.Locked || r.Flagged))
                        {
                            // Not on the stationTable
                            // Update the database and the station table
                            using var updateCmd =
                                new SQLiteCommand(
                                    "insert into Data ([Call Sign],Center,[CW Shift],Date,Description," +
                                    "[Filter Bandwidth],[Filter Order],[Filter Type],Frequency,Mode,Notes,Protocol," +
                                    "Service,[Shift Enabled],Shift,[Squelch Enabled],Squelch,Locked,Flagged,Heard,Source)" +
                                    " values (@callsign,@center,@cwshift,@date,@description,@filterbandwidth,@filterorder,@filtertype,@frequency,@mode," +
                                    "@notes,@protocol,@service,@shiftenabled,@shift,@squelchenabled,@squelch,@locked,@flagged,@heard,@source)",
                                    _conn);

                            updateCmd.Parameters.AddWithValue("@callsign", r.Callsign);
                            updateCmd.Parameters.AddWithValue("@center", r.Center);
                            updateCmd.Parameters.AddWithValue("@cwshift", r.CwShift);
                            updateCmd.Parameters.AddWithValue("@date", r.Date);
                            updateCmd.Parameters.AddWithValue("@description", r.Description);
                            updateCmd.Parameters.AddWithValue("@filterbandwidth", r.FilterBandwidth);
                            updateCmd.Parameters.AddWithValue("@filterorder", r.FilterOrder);
                            updateCmd.Parameters.AddWithValue("@filtertype", r.FilterType);
                            updateCmd.Parameters.AddWithValue("@frequency", r.Frequency);
                            updateCmd.Parameters.AddWithValue("@mode", r.Mode);
                            updateCmd.Parameters.AddWithValue("@notes", r.Notes);
                            updateCmd.Parameters.AddWithValue("@protocol", r.Protocol);
                            updateCmd.Parameters.AddWithValue("@service", r.Service);
                            updateCmd.Parameters.AddWithValue("@shiftenabled", r.ShiftEnabled);
                            updateCmd.Parameters.AddWithValue("@shift", r.Shift);
                            updateCmd.Parameters.AddWithValue("@squelchenabled", r.SquelchEnabled);
                            updateCmd.Parameters.AddWithValue("@squelch", r.Squelch);
                            updateCmd.Parameters.AddWithValue("@locked", Convert.ToInt32(r.Locked));
                            updateCmd.Parameters.AddWithValue("@flagged", Convert.ToInt32(r.Flagged));
                            updateCmd.Parameters.AddWithValue("@heard", Convert.ToInt32(r.Heard));
                            updateCmd.Parameters.AddWithValue("@source", r.Source);
                            updateCmd.ExecuteNonQuery();

                            // Reads the rowid of the insert just made on this connection. It stays
                            // 0 if nothing comes back, and then the in-memory row is skipped.
                            long id = 0;
                            using (var idCmd = new SQLiteCommand("select last_insert_rowid()", _conn))
                            using (var rdr = idCmd.ExecuteReader())
                            {
                                while (rdr.Read()) id = Convert.ToInt64(rdr[0]);
                            }
                            if (id > 0)
                            {
                                r.Id = (int) id;
                                var insertRow = _stationTable.NewRow();
                                insertRow["Frequency"] = r.Frequency;
                                insertRow["Description"] = r.Description;
                                insertRow["Service"] = r.Service;
                                insertRow["Id"] = r.Id;
                                insertRow["Mode"] = r.Mode;
                                insertRow["Notes"] = r.Notes;
                                insertRow["Locked"] = r.Locked;
                                insertRow["Flagged"] = r.Flagged;
                                insertRow["Protocol"] = r.Protocol;
                                insertRow["CallSign"] = r.Callsign;
                                insertRow["FilterBandwidth"] = r.FilterBandwidth;
                                insertRow["Heard"] = r.Heard;
                                insertRow["City"] = r.City;
                                insertRow["Country"] = r.Country;
                                insertRow["Shift"] = r.Shift;
                                insertRow["ShiftEnabled"] = r.ShiftEnabled;
                                insertRow["FilterOrder"] = r.FilterOrder;
                                insertRow["FilterType"] = r.FilterType;
                                insertRow["Squelch"] = r.Squelch;
                                insertRow["SquelchEnabled"] = r.SquelchEnabled;
                                insertRow["CwShift"] = r.CwShift;
                                insertRow["StepSize"] = r.StepSize;
                                // Heard is set twice to the same value. The result is the same as
                                // setting it once.
                                insertRow["Heard"] = r.Heard;
                                insertRow["Source"] = r.Source;


                                lock (_stationTable)
                                {
                                    _stationTable.Rows.Add(insertRow);
                                    // AcceptChanges marks the new row as unchanged, so the
                                    // DataTable does not treat it as a pending edit.
                                    _stationTable.AcceptChanges();
                                }
                                // The browse grid gets the row only when the form is open and the
                                // frequency is positive.
                                if (_browseForm != null && freq > 0)
                                {
                                    _browseForm.GridRowAdd(r, false);
                                }
                            }
                        }
                        else  // on the stationTable, or a new frequency that is not logged
                        {
                            // Update all the stuff related to this frequency
                            foreach (var dr in drs)
                            {
                                // Updates related to scanBothButton
                                if (_scanUpdateDateTime)
                                {
                                    using var updateCmd =
                                        new SQLiteCommand("update Data set Date = @date, Heard=@heard where Id = @id",
                                            _conn);
                                    updateCmd.Parameters.Clear();
                                    updateCmd.Parameters.AddWithValue("@id", dr["id"]);
                                    updateCmd.Parameters.AddWithValue("@date", r.Date);
                                    updateCmd.Parameters.AddWithValue("@heard", true);
                                    updateCmd.ExecuteNonQuery();
                                    _browseForm?.SetFreqDate(r.Frequency, r.Date);
                                }

                                // Update all non-zero entries, don't remove them
                                if(r.Locked || r.Flagged)
                                {
                                    using var updateCmd =
                                        new SQLiteCommand("update Data set Flagged = @flagged, Locked = @locked where Id = @id",
                                            _conn);
                                    updateCmd.Parameters.Clear();
                                    updateCmd.Parameters.AddWithValue("@id", dr["id"]);
                                    updateCmd.Parameters.AddWithValue("@locked", Convert.ToInt32(r.Locked));
                                    updateCmd.Parameters.AddWithValue("@flagged", Convert.ToInt32(r.Flagged));
                                    updateCmd.ExecuteNonQuery();

                                    // The in-memory rows are updated directly so that later
                                    // lookups and FireFrequencyActivity see the new flags without
                                    // a reload.
                                    dr["Locked"] = r.Locked;
                                    dr["Flagged"] = r.Flagged;
                                    if (r.Flagged)
                                    {
                                        dr["Heard"] = true;
                                    }

                                    _browseForm?.SetFreqFlags(r.Frequency, Convert.ToInt64(r.Locked), Convert.ToInt64(r.Flagged));
                                }
                            }

                            // Commits the edits made to dr in the loop above under the same lock
                            // that other readers use.
                            lock (_stationTable)
                            {
                                _stationTable.AcceptChanges();
                            }
                        }

                        transaction.Commit();
                    }
                }

                if (count <= 0)
                {
                    return;
                }
                // Reloading drops rows that have just been locked out, because LoadScanFreqTable
                // selects only Locked = 0. It runs only when group scanning is active.
                if (scanGroupRB.Checked && _scanCanScan)
                {
                    LoadScanFreqTable();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then shown. A failure leaves the rest of the queue for
                // the next timer run.
                LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(@"Error in QueueMgrDoWork: " + ex.Message + "\n\r" + ex.StackTrace + "\n\r" + ex.InnerException?.Message + "\n\r" + ex.InnerException?.StackTrace, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Runs a DataTable filter expression against the scan table when isGroup is true, or the
        /// station table when it is false. It holds that table's lock during the Select. Any
        /// exception is swallowed and the same Select is tried again, so the method returns only
        /// once a Select succeeds.
        /// </summary>
        private DataRow[] StationTableSelect(string sel, bool isGroup)
        {
            DataRow[] drs = null;
            var success = false;
            
            // Sometimes this select fails...  the command is valid but the select fails.
            while (!success)
            {
                try
                {
                    if (isGroup)
                    {
                        lock (_scanFreqTable)
                        {
                            drs = _scanFreqTable.Select(sel);
                        }

                        success = true;
                    }
                    else
                    {
                        lock (_stationTable)
                        {
                            drs = _stationTable.Select(sel);
                        }

                        success = true;
                    }
                }
                catch
                {
                    // Do nothing, just retry
                }
                
            }

            return drs;
        }


        /// <summary>
        /// Starts the worker only when it is not already running, so two drains of _logFreqs never
        /// overlap. A tick that comes while the worker is busy does nothing.
        /// </summary>
        private void QueueTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if(_formClosing) return;

            // To make sure the queue events occur one at a time
            try
            {
                if (_queueMgr.IsBusy == false)
                {
                    _queueMgr.RunWorkerAsync(_logFreqs);
                }
            }
            catch (Exception ex)
            {
                LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(@"Error in QueueTimerElapsed: " + ex.Message + "\n\r" + ex.StackTrace, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Restarts _queueTimer after each drain, but only while _scanCanScan is set. Nothing is
        /// restarted once the form is closing.
        /// </summary>
        private void QueueMgrRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restart the timer if we are still in scan mode.
            if (_formClosing)
            {
                return;
            }
            try
            {
                if (_scanCanScan)
                {
                    _queueTimer.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error in QueueMgrRunWorkerCompleted: " + ex.Message + "\n\r" + ex.StackTrace, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// On a clipboard update message, pastes through the pasteFreq button. It goes ahead when
        /// the clipboard holds text or when GetDataObject returns null. It returns early only when
        /// data is present but has no text format.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != WmClipboardupdate) return;
            var clip = Clipboard.GetDataObject();
            if (clip != null && !clip.GetDataPresent(DataFormats.Text))
            {
                return;
            }
            pasteFreq.PerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            // FormClosing measures text with _timerFont, so it has to run before _timerFont and
            // the brushes are disposed below.
            FormClosing();

            _boldFont?.Dispose();
            _descriptionBrush?.Dispose();
            _sigStrengthBarPen?.Dispose();
            _timerFont?.Dispose();
            _transparentBrush?.Dispose();
            components?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both radio buttons raise CheckedChanged when the selection switches. Only the one that
        /// has just been checked acts.
        /// </summary>
        private void ScanGroupRB_CheckedChanged(object sender, EventArgs e)
        {
            // this is a RadioButton
            if (!scanGroupRB.Checked) return;

            // Swap panels to display appropriate button set.
            scanFreqPanel.Visible = false;
            // The panel is hidden and then shown again before Refresh, so it is redrawn even when
            // it was already visible.
            scanGroupPanel.Visible = false;
            scanGroupPanel.Visible = true;
            scanGroupPanel.Refresh();
        }

        private void ScanFreqRB_CheckedChanged(object sender, EventArgs e)
        {
            // this is a RadioButton
            if (!scanFreqRB.Checked) return;

            // Swap panels to display appropriate button set.
            scanGroupPanel.Visible = false;
            scanFreqPanel.Visible = false;
            scanFreqPanel.Visible = true;
            scanFreqPanel.Refresh();
        }

        /// <summary>
        /// Lays out the spectrum overlay boxes from right to left and paints each with the
        /// transparent brush. The layout starts at the spectrum width minus 30 and goes through the
        /// cutoff, watchdog, timer and multi letters, then the dB label. The description fills the
        /// rest, from x = 0 to the dB label. For example, at 800 px width with "C" 12 px wide, the
        /// cutoff box starts at x = 758. Any exception, such as one from a missing spectrum or
        /// paint object, is ignored.
        /// </summary>
        private void FormClosing()
        {
            try
            {
                var cutoffWidth = TextRenderer.MeasureText("C", _timerFont).Width;
                _cutoffRect = new Rectangle(_spectrum.Width - 30 - cutoffWidth, 8,
                    cutoffWidth, _timerFont.Height);

                var watchdogWidth = TextRenderer.MeasureText("W", _timerFont).Width;
                _watchdogRect = new Rectangle(_cutoffRect.Left - watchdogWidth, 8,
                    watchdogWidth, _timerFont.Height);

                var timerWidth = TextRenderer.MeasureText("T", _timerFont).Width;
                _timerRect = new Rectangle(_watchdogRect.Left - timerWidth, 8,
                    timerWidth, _timerFont.Height);

                var multiWidth = TextRenderer.MeasureText("M", _timerFont).Width;
                _multiRect = new Rectangle(_timerRect.Left - multiWidth, 8,
                    multiWidth, _timerFont.Height);

                // The dB box is sized to the sample text "[-888dB]" in the spectrum's font and
                // sits 5 px from the top. The letter boxes sit 8 px from the top.
                var dbWidth = TextRenderer.MeasureText("[-888dB]", _spectrum.Font).Width;
                _dbRect = new Rectangle(_multiRect.Left - dbWidth, 5,
                    dbWidth, _spectrum.Font.Height);

                _descRect = new Rectangle(0, 5, _dbRect.Left, _spectrum.Font.Height);

                _panPaint.Graphics.FillRectangle(_transparentBrush, _cutoffRect);
                _panPaint.Graphics.FillRectangle(_transparentBrush, _watchdogRect);
                _panPaint.Graphics.FillRectangle(_transparentBrush, _timerRect);
                _panPaint.Graphics.FillRectangle(_transparentBrush, _multiRect);
                _panPaint.Graphics.FillRectangle(_transparentBrush, _dbRect);
                _panPaint.Graphics.FillRectangle(_transparentBrush, _descRect);

            }
            catch
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Returns the folder of the executing assembly. The location is passed through UriBuilder
        /// and then unescaped, so a sequence such as "%20" becomes a space before the directory
        /// part is taken.
        /// </summary>
        public static string FreqMgrPath
        {
            get
            {
                var builder = new UriBuilder(Assembly.GetExecutingAssembly().Location);
                return Path.GetDirectoryName(Uri.UnescapeDataString(builder.Path));
            }
        }


        /// <summary>
        /// Sets the scan target panel and both radio buttons to the gray theme color. The dark
        /// theme also changes the radio button text color.
        /// </summary>
        public void SetRbTabColors()
        {
            scanTargetPanel.BackColor = Shared.ThemeGrayColor;
            scanGroupRB.BackColor = Shared.ThemeGrayColor;
            scanFreqRB.BackColor = Shared.ThemeGrayColor;
            if (!Shared.ThemeIsDark) return;
            scanGroupRB.ForeColor = Shared.ThemeDarkColor;
            scanFreqRB.ForeColor = Shared.ThemeDarkColor;
        }
    }
}
