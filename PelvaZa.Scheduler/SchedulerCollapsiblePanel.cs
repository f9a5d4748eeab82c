using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PelvaZa.Common;
using static PelvaZa.Scheduler.Utilities;

#if TRACE
using System.Diagnostics;
#endif

namespace PelvaZa.Scheduler
{
    [DesignTimeVisible(false)]
    [Category("PelvaZa")]
    [Description("Scheduler Panel")]
    public sealed partial class SchedulerCollapsiblePanel : UserControl
    {
        public SchedulerCollapsiblePanel(SDRSharp.Common.ISharpControl control)
        {
            try
            {
                InitializeComponent();
                _controlInterface = control;
                _controlInterface.PropertyChanged += ControlPropertyChanged;
                Load += SchedulerPanelLoad;
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SchedulerPanelLoad(object sender, EventArgs e)
        {
            try
            {
                ParentForm.Closing += ParentFormClosing;
                labelNextEvent.Text = string.Empty;
                labelNextEventDate.Text = string.Empty;
                labelSelectedSched.Text = string.Empty;
                _ignoreDates = Common.Config.GetBooleanSetting("fmsSchedulerIgnoreDates");
                checkBoxIgnoreDates.Checked = _ignoreDates;
                _logActivities = Common.Config.GetBooleanSetting("fmsSchedulerLogActivities");
                checkBoxLogActivities.Checked = _logActivities;
                _freqs = new DataTable();
                _freqs.Columns.Add("StartDateTime", typeof(string));
                _freqs.Columns.Add("Frequency", typeof(long));
                _freqs.Columns.Add("Description", typeof(string));
                _fileTarget = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PelvaZa.Scheduler.Logs\\" +
                              DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ParentFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_started)
            {
                if (_logActivities) Logger(_fileTarget, "WARNG", "SDR# was shut down while the schedule was being run");
            }
            Common.Config.SaveSetting("fmsSchedulerIgnoreDates", checkBoxIgnoreDates.Checked);
            Common.Config.SaveSetting("fmsSchedulerLogActivities", checkBoxLogActivities.Checked);
        }

        private void ControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ThemeIsDark") return;
            Shared.ThemeIsDark = _controlInterface.ThemeIsDark;
            Shared.ChangeColors(Controls);
        }

        private void buttonManage_Click(object sender, EventArgs e)
        {
            using var f = new Manage
            {
                Icon = ParentForm.Icon
            };
            Shared.ChangeColors(f.Controls);
            f.ShowDialog();
            if (f.SchedId == 0) return;
            var scId = f.SchedId;
            f.Close();
            try
            {
                using(var cn = Shared.GetSqlConnection())
                {
                    using (var da =
                        new SQLiteDataAdapter(
                            "select sd.StartDateTime, d.Frequency, d.Description from ScheduleDetails sd Left Join Data d on d.Id = sd.[FreqId] " +
                            "where SchedId = @schedId " +
                            "order by sd.Id", cn))
                    {
                        da.SelectCommand.Parameters.AddWithValue("@schedId", scId);
                        if (_freqs != null)
                        {
                            _freqs.Dispose();
                            _freqs = null;
                        }
                        _freqs = new DataTable();
                        da.Fill(_freqs);
                    }
                    var cmd = new SQLiteCommand("select Name from Schedules where Id = @schedId", cn);
                    cmd.Parameters.AddWithValue("@schedId", scId);
                    labelSelectedSched.Text = "'" + cmd.ExecuteScalar() + "'";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxRun_CheckedChanged(object sender, EventArgs e)
        {
            labelNextEvent.Text = string.Empty;
            labelNextEventDate.Text = string.Empty;
            if (checkBoxRun.Checked)
            {
                if (_freqs.Rows.Count == 0)
                {
                    MessageBox.Show("That schedule contains no events.", "Error", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _started = false;
                    checkBoxRun.Checked = false;
                    Refresh();
                    return;
                }
                if (!_controlInterface.IsPlaying)
                    if (MessageBox.Show("The radio is not playing.\n\rContinue with schedule?", "Warning",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        checkBoxRun.Checked = false;
                        Refresh();
                        return;
                    }
                // Set first: a start that fails clears it again.
                _started = true;
                StartSchedulerTimer();
            }
            else
            {
                if (_started) StopSchedulerTimer();
                _started = false;
                if (_schedulerTimer != null)
                {
                    _schedulerTimer.Dispose();
                    _schedulerTimer = null;
                }
                checkBoxRun.Text = @"Run the selected Schedule";
                checkBoxRun.Refresh();
            }
        }

        private void SchedulerTimerOnNextEventStatus(object sender, NextEventFiredArgs e)
        {
            labelNextEventDate.Text = e.NextEvent.StartDateTime.ToShortDateString();
            labelNextEvent.Text = "At " + e.NextEvent.StartDateTime.ToString("HH:mm") + " tune to " +
                                  e.NextEvent.Frequency.ToString("N0");
        }

        private void StartSchedulerTimer()
        {
            try
            {
                _schedulerTimer = new SchedulerTimer(_controlInterface)
                {
                    IgnoreDates = _ignoreDates,
                    LogActivities = _logActivities
                };
                _schedulerTimer.OnUpdateStatus += SchedulerTimerOnUpdateStatus;
                _schedulerTimer.OnNextEventStatus += SchedulerTimerOnNextEventStatus;

                if (_schedulerTimer.Start(_freqs, labelSelectedSched.Text)) 
                {
                    checkBoxRun.Text = "Stop the Schedule";
                }
                else 
                {
#if TRACE
                    Debugger.Break();
#endif
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred: " + ex.Message, "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                _started = false;
                checkBoxRun.Checked = false;
                Refresh();
                if (_logActivities) Logger(_fileTarget, null, "Schedule " + labelSelectedSched.Text + "s stopped by an error");
            }
        }

        private void SchedulerTimerOnUpdateStatus(object sender, StatusEventFiredArgs e)
        {
            switch (e.Status)
            {
                case StatusCodes.Stopped:
                    _started = false;
                    labelNextEvent.Text = e.Message;
                    if (_logActivities) Logger(_fileTarget, null, e.Message);
                    checkBoxRun.Checked = false;
                    break;
                case StatusCodes.Error:
                    _started = false;
                    MessageBox.Show("An error occurred: " + e.Message, "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    Refresh();
                    if (_logActivities) Logger(_fileTarget,"ERROR", "Schedule " + labelSelectedSched.Text + " stopped: " + e.Message);
                    checkBoxRun.Checked = false;
                    break;
                case StatusCodes.Info:
                    _started = false;
                    MessageBox.Show(e.Message, "Information", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    Refresh();
                    if (_logActivities) Logger(_fileTarget, null, "Schedule " + labelSelectedSched.Text + " stopped: " + e.Message);
                    checkBoxRun.Checked = false;
                    break;
                case StatusCodes.Warning:
                    _started = false;
                    MessageBox.Show(e.Message, "Warning", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    Refresh();
                    if (_logActivities) Logger(_fileTarget,"WARNG", "Schedule " + labelSelectedSched.Text + " stopped: " + e.Message);
                    checkBoxRun.Checked = false;
                    break;
                case StatusCodes.Ended:
                    labelNextEvent.Text = "Schedule " + labelSelectedSched.Text + " ended";
                    checkBoxRun.Checked = false;
                    break;
                case StatusCodes.AllDataInPast:
                    _started = false;
                    MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    Refresh();
                    labelNextEvent.Text = "All events in the Schedule were in the past";
                    checkBoxRun.Checked = false;
                    break;
            }
            Refresh();
        }

        private void StopSchedulerTimer()
        {
            _schedulerTimer.Stop();
        }

        private void checkBoxIgnoreDates_CheckedChanged(object sender, EventArgs e)
        {
            _ignoreDates = checkBoxIgnoreDates.Checked;
            Common.Config.SaveSetting("fmsSchedulerIgnoreDates", _ignoreDates);
        }

        private void checkBoxLog_CheckedChanged(object sender, EventArgs e)
        {
            _logActivities = checkBoxLogActivities.Checked;
            Common.Config.SaveSetting("fmsSchedulerLogActivities", _logActivities);
        }
    }
}
