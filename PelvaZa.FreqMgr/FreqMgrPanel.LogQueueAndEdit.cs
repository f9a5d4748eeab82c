/*
 * Drains a queue of frequency records from the scan thread into the SQLite Data table and the
 * in-memory station table on a background worker. New records are inserted, and existing ones get
 * a new date, a heard mark or new lock and flag values. A timer starts the worker only when it is
 * idle, and the worker's completion restarts the timer. The rest of the panel code opens the
 * station editor on its own STA thread, pre-filled from the database and the live radio settings,
 * and redraws spectrum labels after edits. It also clicks the paste button when the clipboard gets
 * new text and handles theme colors and panel switching.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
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
    #region Queue Manager Methods

    /// <summary>
    /// Runs on the queue worker with the queue that QueueTimerElapsed passes in. Each dequeued
    /// record is matched against the station table by Frequency and Mode. With no match, the record
    /// is inserted only when new-frequency logging is on or the record is locked or flagged.
    /// Otherwise every matching row is updated. Each record gets its own transaction.
    /// </summary>
    private void QueueMgrDoWork(object sender, DoWorkEventArgs e)
    {
      if (_formClosing) return;
      try
      {
        var queue = (Queue)e.Argument;
        // Taken before draining starts, so the scan table is reloaded at the end only if the queue
        // held records when this run began.
        var count = queue.Count;
        while (queue.Count > 0)
        {
          // The scan thread fills the queue under the same lock (EnqueueFreqRecord).
          FreqRecord newRecord;
          lock (queue) newRecord = (FreqRecord)queue.Dequeue();
          var freq = newRecord.Frequency;
          var sel = $"Frequency = {newRecord.Frequency} and Mode = '{newRecord.Mode}'";
          var records = StationTableSelect(sel, false);
          // Committed once this record's work is done. An exception skips the commit, and the
          // using block then disposes the uncommitted transaction.
          using var transaction = _conn.BeginTransaction();
          // A record with no match that does not qualify for logging falls into the else branch
          // with an empty array, so only AcceptChanges runs for it.
          if (records.Length == 0 && (_scanLogNewFreqs || newRecord.Locked == 1 || newRecord.Flagged == 1))
          {
            var cmd = new SQLiteCommand("insert into Data ([Call Sign],Center,[CW Shift],Date,Description,[Filter Bandwidth],[Filter Order],[Filter Type],Frequency,Mode,Notes,Protocol,Service,[Shift Enabled],Shift,[Squelch Enabled],Squelch,Locked,Flagged,Heard,Source,SpectrumDisplay) " +
                                        "values (@callsign,@center,@cwshift,@date,@description,@filterbandwidth,@filterorder,@filtertype,@frequency,@mode,@notes,@protocol,@service,@shiftenabled,@shift,@squelchenabled,@squelch,@locked,@flagged,@heard,@source,@spectrumdisplay)", _conn);
            cmd.Parameters.AddWithValue("@callsign", newRecord.Callsign);
            cmd.Parameters.AddWithValue("@center", newRecord.Center);
            cmd.Parameters.AddWithValue("@cwshift", newRecord.CwShift);
            cmd.Parameters.AddWithValue("@date", newRecord.Date);
            cmd.Parameters.AddWithValue("@description", newRecord.Description);
            cmd.Parameters.AddWithValue("@filterbandwidth", newRecord.FilterBandwidth);
            cmd.Parameters.AddWithValue("@filterorder", newRecord.FilterOrder);
            cmd.Parameters.AddWithValue("@filtertype", newRecord.FilterType);
            cmd.Parameters.AddWithValue("@frequency", newRecord.Frequency);
            cmd.Parameters.AddWithValue("@mode", newRecord.Mode);
            cmd.Parameters.AddWithValue("@notes", newRecord.Notes);
            cmd.Parameters.AddWithValue("@protocol", newRecord.Protocol);
            cmd.Parameters.AddWithValue("@service", newRecord.Service);
            cmd.Parameters.AddWithValue("@shiftenabled", newRecord.ShiftEnabled);
            cmd.Parameters.AddWithValue("@shift", newRecord.Shift);
            cmd.Parameters.AddWithValue("@squelchenabled", newRecord.SquelchEnabled);
            cmd.Parameters.AddWithValue("@squelch", newRecord.Squelch);
            cmd.Parameters.AddWithValue("@locked", Convert.ToInt32(newRecord.Locked));
            cmd.Parameters.AddWithValue("@flagged", Convert.ToInt32(newRecord.Flagged));
            cmd.Parameters.AddWithValue("@heard", Convert.ToInt32(newRecord.Heard));
            cmd.Parameters.AddWithValue("@source", newRecord.Source);
            cmd.Parameters.AddWithValue("@spectrumdisplay", newRecord.SpectrumDisplay);
            cmd.ExecuteNonQuery();

            long id = 0;
            // last_insert_rowid on the same connection returns the row id of the insert just
            // above. The loop keeps the last value read.
            var reader = new SQLiteCommand("select last_insert_rowid()", _conn).ExecuteReader();
            while (reader.Read()) id = Convert.ToInt64(reader[0]);
            reader.Dispose();

            // An id of zero means no row id was read, so neither the in-memory table nor the
            // browse grid is touched.
            if (id > 0)
            {
              newRecord.Id = (int)id;
              // Mirrors the new database row into _stationTable. The next queued hit on the same
              // frequency and mode then finds it through StationTableSelect and updates it instead
              // of inserting a duplicate.
              var newRow = _stationTable.NewRow();
              newRow["Frequency"] = newRecord.Frequency;
              newRow["Description"] = newRecord.Description;
              newRow["Service"] = newRecord.Service;
              newRow["Id"] = newRecord.Id;
              newRow["Mode"] = newRecord.Mode;
              newRow["Notes"] = newRecord.Notes;
              newRow["Locked"] = newRecord.Locked;
              newRow["Flagged"] = newRecord.Flagged;
              newRow["Protocol"] = newRecord.Protocol;
              newRow["CallSign"] = newRecord.Callsign;
              newRow["FilterBandwidth"] = newRecord.FilterBandwidth;
              newRow["Heard"] = newRecord.Heard;
              newRow["City"] = newRecord.City;
              newRow["Country"] = newRecord.Country;
              newRow["Shift"] = newRecord.Shift;
              newRow["ShiftEnabled"] = newRecord.ShiftEnabled;
              newRow["FilterOrder"] = newRecord.FilterOrder;
              newRow["FilterType"] = newRecord.FilterType;
              newRow["Squelch"] = newRecord.Squelch;
              newRow["SquelchEnabled"] = newRecord.SquelchEnabled;
              newRow["CwShift"] = newRecord.CwShift;
              newRow["StepSize"] = newRecord.StepSize;
              newRow["Heard"] = newRecord.Heard;
              newRow["Source"] = newRecord.Source;
              newRow["SpectrumDisplay"] = newRecord.SpectrumDisplay;

              lock (_stationTableLocker)
              {
                _stationTable.Rows.Add(newRow);
                _stationTable.AcceptChanges();
              }

              // Only records with a positive frequency are added to an open browse window's grid.
              if (BrowseForm != null && freq > 0)
                BrowseForm.GridRowAdd(newRecord, false);
            }
          }
          else
          {
            foreach (var row in records)
            {
              // Writes the record's date to every matching database row and marks it heard. Only
              // the browse grid's date is refreshed here; the in-memory row is not.
              if (_scanUpdateDateTime)
              {
                var cmd = new SQLiteCommand("update Data set Date = @date, Heard=@heard where Id = @id", _conn);
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@id", row["id"]);
                cmd.Parameters.AddWithValue("@date", newRecord.Date);
                cmd.Parameters.AddWithValue("@heard", (true));
                cmd.ExecuteNonQuery();

                BrowseForm?.SetFreqDate(newRecord.Frequency, newRecord.Date);
              }

              // Records that are neither locked nor flagged need no flag update, so the loop moves
              // to the next matching row.
              if (newRecord.Locked == 0 && newRecord.Flagged == 0) continue;
              {
                var cmd = new SQLiteCommand("update Data set Flagged = @flagged, Locked = @locked where Id = @id", _conn);
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@id", row["id"]);
                cmd.Parameters.AddWithValue("@locked", Convert.ToInt32(newRecord.Locked));
                cmd.Parameters.AddWithValue("@flagged", Convert.ToInt32(newRecord.Flagged));
                cmd.ExecuteNonQuery();

                // The scan thread selects from the same table under this lock.
                lock (_stationTableLocker)
                {
                  row["Locked"] = newRecord.Locked;
                  row["Flagged"] = newRecord.Flagged;
                  // The heard mark in memory is set only when the record is not flagged.
                  if (newRecord.Flagged == 0) row["Heard"] = true;
                }

                BrowseForm?.SetFreqFlags(newRecord.Frequency, Convert.ToInt64(newRecord.Locked), Convert.ToInt64(newRecord.Flagged));
              }
            }

            lock (_stationTableLocker)
            {
              // Accepts the in-memory edits so the changed rows go back to the Unchanged state.
              _stationTable.AcceptChanges();
            }
          }

          transaction.Commit();
        }

        // Group scanning reloads its frequency table so it picks up records added or changed in
        // this run.
        if (count <= 0) return;
        if (scanGroupRB.Checked && _scanCanScan) LoadScanFreqTable();
      }
      catch (Exception ex)
      {
        // The loop ends at the first failure. Records still in the queue wait for the next run.
        LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
        MessageBox.Show($"Error in QueueMgrDoWork: {ex.Message}\n\r{ex.StackTrace}\n\r{ex.InnerException?.Message}\n\r{ex.InnerException?.StackTrace}", @"ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Filters the station table, or the scan group table when isGroup is true, under that table's
    /// lock. Any exception from Select is swallowed and the select is tried again. The method
    /// returns only after a Select succeeds.
    /// </summary>
    private DataRow[] StationTableSelect(string sel, bool isGroup = false)
    {
      DataRow[] rows = null;
      var ok = false;
      while (!ok)
      {
        try
        {
          if (isGroup)
          {
            lock (_scanFreqTable)
            {
              rows = _scanFreqTable.Select(sel);
              ok = true;
            }
          }
          else
          {
            lock (_stationTableLocker)
            {
              rows = _stationTable.Select(sel);
              ok = true;
            }
          }
        }
        catch
        {
        }
      }
      return rows;
    }

    /// <summary>
    /// Fires on a timer thread. It hands _logFreqs to the worker only when the worker is not
    /// already running, so two drains never overlap.
    /// </summary>
    private void QueueTimerElapsed(object sender, ElapsedEventArgs e)
    {
      if (_formClosing) return;
      try
      {
        if (!_queueMgr.IsBusy) _queueMgr.RunWorkerAsync(_logFreqs);
      }
      catch (Exception ex)
      {
        LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
        MessageBox.Show(@"Error in QueueTimerElapsed: " + ex.Message + "\n\r" + ex.StackTrace, @"ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void QueueMgrRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (_formClosing) return;
      try
      {
        // Queue draining resumes only while _scanCanScan is true. Otherwise the timer stays
        // stopped until something else starts it.
        if (_scanCanScan) _queueTimer.Start();
      }
      catch (Exception ex)
      {
        MessageBox.Show(@"Error in QueueMgrRunWorkerCompleted: " + ex.Message + "\n\r" + ex.StackTrace, @"ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    #endregion Queue Manager Methods

    /// <summary>
    /// Runs the normal message handling first. Then, on a clipboard-update message, it clicks the
    /// paste button when the clipboard holds text. It also clicks when GetDataObject returns null.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);

      if (m.Msg != WmClipboardupdate) return;

      var clipboardData = Clipboard.GetDataObject();
      if (clipboardData != null && !clipboardData.GetDataPresent(DataFormats.Text)) return;

      pasteFreq.PerformClick();
    }

    protected override void Dispose(bool disposing)
    {
      // Managed resources are released only on an explicit Dispose.
      if (!disposing) return;

      _boldFont?.Dispose();
      _descriptionBrush?.Dispose();
      _sigStrengthBarPen?.Dispose();
      _timerFont?.Dispose();
      _transparentBrush?.Dispose();
      components?.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Shows the group scan panel in place of the single-frequency panel when that radio button
    /// becomes checked.
    /// </summary>
    private void ScanGroupRB_CheckedChanged(object sender, EventArgs e)
    {
      if (!scanGroupRB.Checked) return;
      scanFreqPanel.Visible = false;
      scanGroupPanel.Visible = true;
      scanGroupPanel.Refresh();
    }

    /// <summary>
    /// Reverse of the group handler: shows the single-frequency panel when its radio button is
    /// checked.
    /// </summary>
    private void ScanFreqRB_CheckedChanged(object sender, EventArgs e)
    {
      if (!scanFreqRB.Checked) return;
      scanGroupPanel.Visible = false;
      scanFreqPanel.Visible = true;
      scanFreqPanel.Refresh();
    }

    #region GUI Methods

    /// <summary>
    /// Directory of the running assembly. UriBuilder and UnescapeDataString turn its location into
    /// a plain path with percent escapes such as %20 decoded.
    /// </summary>
    public static string FreqMgrPath
    {
      get
      {
        var uriBuilder = new UriBuilder(Assembly.GetExecutingAssembly().Location);
        return Path.GetDirectoryName(Uri.UnescapeDataString(uriBuilder.Path));
      }
    }

    #region RB Tab Methods

    /// <summary>
    /// The background colors are always set. The foreground colors change only under the dark
    /// theme.
    /// </summary>
    public void SetRbTabColors()
    {
      scanTargetPanel.BackColor = PelvaZa.Common.Shared.FmsGrayColorLight;
      scanGroupRB.BackColor = PelvaZa.Common.Shared.FmsGrayColorLight;
      scanFreqRB.BackColor = PelvaZa.Common.Shared.FmsGrayColorLight;
      if (PelvaZa.Common.Shared.FmsThemeIsDark)  // check if Dark theme enabled in FMS
      {
        scanGroupRB.ForeColor = PelvaZa.Common.Shared.FmsGrayColorDark;
        scanFreqRB.ForeColor = PelvaZa.Common.Shared.FmsGrayColorDark;
      }
    }

    #endregion RB Tab Methods

    #region Button Methods

    private void PaintButton(object sender, PaintEventArgs e)
    {
      PelvaZa.Common.Shared.PaintButton(sender, e);
    }

    private void CopyFreq_Paint(object sender, PaintEventArgs e)
    {
      PelvaZa.Common.Shared.PaintButtonBorders(sender, e);
    }

    private void PasteFreq_Paint(object sender, PaintEventArgs e)
    {
      PelvaZa.Common.Shared.PaintButtonBorders(sender, e);
    }

    #endregion Button Methods

    /// <summary>
    /// A new snapshot on each read. It holds only the current description, call sign, date,
    /// protocol, service, notes and the multiple-records flag.
    /// </summary>
    public FreqRecord CurrFrequencyData
    {
      get
      {
        var freqData = new FreqRecord
        {
          Description = _currDescription,
          Callsign = _currCallsign,
          Date = _currDate,
          Protocol = _currProtocol,
          Service = _currService,
          Notes = _currNotes,
          MultipleRecsOnFreq = _scanMultipleRecordsExist
        };
        return freqData;
      }
    }

    /// <summary>
    /// Works as a toggle. If an editor is open it is closed and cleared; otherwise the editor is
    /// launched on a new thread. That thread is set to STA on Windows NT-family systems, as Windows
    /// Forms dialogs require. Exceptions are swallowed, and focus then returns to the group box.
    /// </summary>
    private void EditButtonClick(object sender, EventArgs e)
    {
      try
      {
        _currDate = DateTime.Today.ToString(CultureInfo.InvariantCulture);
        if (EditForm != null)
        {
          if (EditForm != null)
            EditForm.CloseEditWindow();
          EditForm = null;
        }
        else
        {
          var uiThread = new Thread(EditWindowLauncher);
          if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            uiThread.SetApartmentState(ApartmentState.STA);
          uiThread.Start();
        }
      }
      catch
      {
      }
      fmGroupBox.Select();
      fmGroupBox.Focus();
    }

    /// <summary>
    /// Looks for a stored row with the current radio frequency and description. If one exists, the
    /// record is filled from it and flagged as an update. The radio-related and current fields are
    /// then overwritten with live values, so only the stored fields not set afterwards, such as
    /// City, Lat or Language, come from the database. Exceptions are swallowed.
    /// </summary>
    private void EditWindowLauncher()
    {
      try
      {
        // Check if there's already an existing record and assume editing existing record.
        var rec = new FreqRecord {UpdatingRec = false};
        var sql = "select * from Data where frequency = @frequency and description = @description";
        using (var command = new SQLiteCommand(sql, _conn))
        {
          command.Parameters.AddWithValue("@frequency", _controlInterface.Frequency);
          command.Parameters.AddWithValue("@description", _currDescription);
          using (var adapter = new SQLiteDataAdapter(command))
          {
            _dataSet = new DataSet();
            adapter.Fill(_dataSet);
          }
        }

        if (_dataSet.Tables[0].Rows.Count > 0)
        {
          var row = _dataSet.Tables[0].Rows[0];
          rec.UpdatingRec = true;
          rec.Id = Convert.ToInt32(row["Id"].ToString());
          rec.Frequency = Convert.ToInt64(row["Frequency"]);
          rec.Center = Convert.ToInt64(row["Center"]);
          rec.Description = row["Description"].ToString();
          rec.Mode = row["Mode"].ToString();
          rec.Protocol = row["Protocol"].ToString();
          rec.Callsign = row["Call Sign"].ToString();
          rec.Service = row["Service"].ToString();
          rec.ShiftEnabled = Convert.ToInt32(row["Shift Enabled"]);
          rec.Shift = Convert.ToInt64(row["Shift"]);
          rec.FilterBandwidth = Convert.ToInt32(row["Filter Bandwidth"]);
          rec.FilterOrder = Convert.ToInt32(row["Filter Order"]);
          rec.SquelchEnabled = Convert.ToInt32(row["Squelch Enabled"]);
          rec.Squelch = Convert.ToInt32(row["Squelch"]);
          rec.CwShift = Convert.ToInt32(row["CW Shift"]);
          rec.Notes = row["Notes"].ToString();
          rec.Date = string.IsNullOrEmpty(row["Date"].ToString()) ? _currDate : row["Date"].ToString();
          rec.Locked = Convert.ToInt32(row["Locked"]);
          rec.Flagged = Convert.ToInt32(row["Flagged"]);
          rec.Azimuth = row["Azimuth"].ToString();
          rec.City = row["City"].ToString();
          rec.Country = row["Country"].ToString();
          rec.Days = row["Days"].ToString();
          rec.Heard = Convert.ToInt32(row["Heard"]);
          rec.Language = row["Language"].ToString();
          rec.Lat = row["Lat"].ToString();
          rec.Long = row["Long"].ToString();
          rec.Power = string.IsNullOrEmpty(row["Power"].ToString()) ? 0 : Convert.ToInt32(row["Power"]);
          rec.StartTime = row["StartTime"].ToString();
          rec.StopTime = row["StopTime"].ToString();
          rec.Target = row["Target"].ToString();
          rec.StepSize = Convert.ToInt32(row["StepSize"]);
          rec.Source = row["Source"].ToString();
          rec.SpectrumDisplay = Convert.ToInt32(row["SpectrumDisplay"]);
        }
        rec.Frequency = _controlInterface.Frequency;
        rec.Center = _controlInterface.CenterFrequency;
        rec.Description = _currDescription;
        rec.Mode = GetCurrentMode();
        rec.Protocol = _currProtocol.Length > 0 ? _currProtocol : PelvaZa.Common.Shared.UnidText;
        rec.Callsign = _currCallsign;
        rec.Service = _currService.Length > 0 ? _currService : PelvaZa.Common.Shared.UnidText;
        rec.ShiftEnabled = Convert.ToInt32(_controlInterface.FrequencyShiftEnabled);
        rec.Shift = _controlInterface.FrequencyShift;
        rec.FilterBandwidth = _controlInterface.FilterBandwidth;
        rec.FilterOrder = _controlInterface.FilterOrder;
        rec.SquelchEnabled = Convert.ToInt32(_controlInterface.SquelchEnabled);
        rec.Squelch = _controlInterface.SquelchThreshold;
        rec.CwShift = _controlInterface.CWShift;
        rec.Notes = _currNotes;
        // The "s" format gives a culture-independent sortable timestamp of the form
        // yyyy-MM-ddTHH:mm:ss.
        rec.Date = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
        rec.StepSize = _controlInterface.StepSize;
        // Turns the current WindowType into its numeric value and subtracts one. A value of 1
        // therefore selects the first entry of _filterTypes.
        var filterTypeNdx = (int)System.Enum.Parse(typeof(WindowType), _controlInterface.FilterType.ToString()) - 1;
        rec.FilterType = _filterTypes[filterTypeNdx];

        rec.ModesList = Modes;

        if (EditForm != null)
          EditForm.CloseEditWindow();
        EditForm = null;
        // ShowDialog blocks this launcher thread until the editor closes, and the using block then
        // disposes it.
        using (EditForm = new Edit(rec, _filterTypes, filterTypeNdx, GetCurrentMode(), this, _themeData))
        {
          EditForm.StationEdited += EditStationEdited;
          EditForm.Icon = _parentFormIcon;
          EditForm.ShowDialog();
        }
        // Cleared once the editor is closed, so the next Edit click opens a new one.
        EditForm = null;
        // Reloads the scan table only in single-frequency scan mode while scanning is allowed.
        if (scanFreqRB.Checked && _scanCanScan) LoadScanFreqTable();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Applies the edited record to the radio and updates an open browse grid. The grid row is
    /// updated when an existing record was edited and the editor was not adding. Otherwise a row is
    /// added, unless the browse form already added it. Spectrum labels are then rebuilt when
    /// descriptions are shown.
    /// </summary>
    private void EditStationEdited(object sender, StationEditedEventArgs e)
    {
      ImportRadioSettings(e.Record, true);
      if (BrowseForm != null)
      {
        if (e.Record.UpdatingRec && !EditForm.IsAddingRecord) BrowseForm.GridRowUpdate(e.Record, true);
        else if (!e.Record.BrowseEditAddedRec) BrowseForm.GridRowAdd(e.Record, true);
      }

      if (!_freqShowSignalDesc) return;
      BuildSpectrumFrequencyList();
      var bandwidth = _controlInterface.RFDisplayBandwidth / 2;
      var bottom = _controlInterface.CenterFrequency - bandwidth;
      var top = _controlInterface.CenterFrequency + bandwidth;
      // The visible span runs from center minus half the display bandwidth up to, but not
      // including, center plus half. For example, center 100,000,000 and bandwidth 2,000,000 give
      // 99,000,000 to 100,999,999. Records outside it need no redraw.
      if (e.Record.Frequency < bottom || e.Record.Frequency >= top) return;
      // Raises the center by 1 and restores it after 1 ms. The value is unchanged at the end, but
      // the host sees a frequency change before the custom paint and invalidate.
      _controlInterface.CenterFrequency++;
      Thread.Sleep(1);
      _controlInterface.CenterFrequency--;
      SpectrumAnalyzerCustomPaint(_spectrum, _spectrumGraphics);
      _controlInterface.InvalidateSpectrumGraphics();
    }

    /// <summary>
    /// Acts only on the first visibility change. The _shown flag keeps later hide and show cycles
    /// from starting the spectrum setup again.
    /// </summary>
    private void FreqMgrPanelVisibleChanged(object sender, EventArgs e)
    {
      if (_shown) return;
      _shown = true;
      var uiThread = new Thread(ConfigSpectrumDescDisplay);
      if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        uiThread.SetApartmentState(ApartmentState.STA);
      uiThread.Start();
    }

    /// <summary>
    /// Waits two seconds before computing the label rectangles. It then moves the center frequency
    /// up by one and back, which leaves it unchanged but passes it through a frequency change.
    /// </summary>
    private void ConfigSpectrumDescDisplay()
    {
      Thread.Sleep(2000);
      CalcSpectrumAnalyzerTextRectangles();
      _controlInterface.CenterFrequency++;
      Thread.Sleep(1);
      _controlInterface.CenterFrequency--;
    }

    #endregion GUI Methods
  }
}
