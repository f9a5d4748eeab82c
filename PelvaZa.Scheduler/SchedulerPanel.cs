/*
 * Shows and runs schedules of timed frequency changes for the host radio. On load the panel
 * restores two saved checkbox settings and applies the current theme. The manage dialog returns a
 * schedule id: that schedule's detail rows are loaded into _freqs, and its name goes to
 * labelSelectedSched. The Run button toggles on _started: starting builds a SchedulerTimer from
 * copies of the flags and hands it the table, and the timer's status and next-event events come
 * back through BeginInvoke to update labels, clear _started and reset the button. Theme changes
 * from the host are copied into Shared and snapshotted into _themeData, which the manage dialog
 * receives.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Common;

namespace PelvaZa.Scheduler
{
    [DesignTimeVisible(false)]
    [Category("PelvaZa")]
    [Description("Scheduler Panel")]
    public sealed partial class SchedulerPanel : UserControl
    {
        #region Convenience properties

        public static string Copyright => "Copyright © Alex Sample 2022";

        private const string PluginDisplayName = "ᶠᵐˢ Scheduler";
        /// <summary>
        /// Holds the timer of the current or last run; it is disposed either by the stop branch of
        /// the Run button or when the next run starts.
        /// </summary>
        private volatile SchedulerTimer? _schedulerTimer;
        private        bool              _ignoreDates;
        private        bool              _logActivities;
        /// <summary>
        /// Events of the selected schedule, one row per detail row; it is replaced, with the old
        /// one disposed, each time a schedule is picked.
        /// </summary>
        private volatile DataTable?      _freqs;
        private readonly ISharpControl   _controlInterface;
        /// <summary>
        /// True from the Run click that starts a schedule until the Run button stops it or a status
        /// other than Ended arrives; it decides which branch a Run click takes.
        /// </summary>
        private bool                     _started;
        /// <summary>
        /// Log file path for the current run; it is set on each start and used by every log call of
        /// that run.
        /// </summary>
        private string?                  _fileTarget;

        protected override CreateParams CreateParams
        {
            get
            {
                // Reading the base parameters first keeps all styles the control already has; the
                // OR adds one extended-style bit that Windows applies when the control's handle is
                // created.
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x02000000;
                return createParams;
            }
        }

        #endregion

        #region Theme support

        /// <summary>
        /// Starts empty so the first ThemeName notification with a non-empty name counts as a
        /// change.
        /// </summary>
        private string _currThemeName = string.Empty;

        /// <summary>
        /// Snapshot of the Shared theme colors, refreshed after each recolor and passed to the
        /// manage dialog.
        /// </summary>
        private ThemeData _themeData = new();

		#endregion

		public SchedulerPanel(ISharpControl control)
        {
            try
            {
                InitializeComponent();
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                _controlInterface = control;
                // Subscribing here, before load, lets theme notifications arrive early;
                // _inLoadEvent keeps them from recoloring controls until load has run.
                _controlInterface.PropertyChanged += ControlPropertyChanged;
                Load += SchedulerPanelLoad;
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SchedulerPanelLoad(object? sender, EventArgs e)
        {
            try
            {
                // ParentForm is only set once the panel sits on a form, which is why this is done
                // at load and not in the constructor; a null parent throws into the catch below.
                ParentForm!.Closing += ParentFormClosing;

                labelNextEvent.Text = string.Empty;
                labelNextEventDate.Text = string.Empty;
                labelSelectedSched.Text = string.Empty;
                // The saved flags go into the fields first; setting Checked then fires the change
                // handlers, which store the same value again.
                _ignoreDates = FmsConfig.GetBooleanSetting("fmsSchedulerIgnoreDates");
                checkBoxIgnoreDates.Checked = _ignoreDates;
                _logActivities = FmsConfig.GetBooleanSetting("fmsSchedulerLogActivities");
                checkBoxLogActivities.Checked = _logActivities;

                // An empty table with the same columns the schedule query returns; the Run button
                // stays disabled until a schedule is picked.
                _freqs = new DataTable();
                _freqs.Columns.Add("StartDateTime", typeof(string));
                _freqs.Columns.Add("Frequency"    , typeof(long));
                _freqs.Columns.Add("Description"  , typeof(string));

                // Colors use the theme name recorded by any ThemeName notification that arrived
                // before load.
                Shared.ChangeUserControlColors(this, _currThemeName);
                Shared.ChangeControlColors(this, Controls);
                Shared.SetButtonFocusColors(Controls);

                _themeData.FmsBackColor   = Shared.FmsBackColor;
                _themeData.FmsForeColor   = Shared.FmsForeColor;
                _themeData.FmsPanlColor   = Shared.FmsPanlColor;
                _themeData.FmsThemeIsDark = Shared.FmsThemeIsDark;
                _themeData.FmsThemeName   = Shared.FmsThemeName;

                buttonRun.Enabled = false;
                // From here on, ThemeName changes recolor the panel directly.
                _inLoadEvent = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ParentFormClosing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only a run still marked started is reported, and only when logging is on, since
            // _fileTarget is set only by a start.
            if (_started && _logActivities) Utilities.Logger(_fileTarget!, "WARNG", "SDR# was shut down while the schedule was being run");
            // The checkbox states are saved again here so the last values are stored when the host
            // form closes.
            FmsConfig.SaveSetting("fmsSchedulerIgnoreDates", checkBoxIgnoreDates.Checked);
            FmsConfig.SaveSetting("fmsSchedulerLogActivities", checkBoxLogActivities.Checked);
        }

        private void ControlPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ThemeForeColor":
                    // These cases only store the new color in Shared; the panel itself is
                    // recolored only when the theme name changes.
                    Shared.FmsForeColor = _controlInterface.ThemeForeColor;
                    break;
                case "ThemeBackColor":
                    Shared.FmsBackColor = _controlInterface.ThemeBackColor;
                    break;
                case "ThemePanelColor":
                    Shared.FmsPanlColor = _controlInterface.ThemePanelColor;
                    break;
                case "ThemeIsDark":
                    Shared.FmsThemeIsDark = _controlInterface.ThemeIsDark;
                    break;
                case "ThemeName":
                    // A repeated notification with the same name does nothing, so one theme change
                    // recolors only once.
                    if (_controlInterface.ThemeName == _currThemeName) return;
                    _currThemeName = _controlInterface.ThemeName;
                    // Before load has finished only the name is kept; load applies it.
                    if (_inLoadEvent) return;
                    Shared.ChangeUserControlColors(this, _currThemeName);
                    Shared.ChangeControlColors(this, Controls);
                    // The snapshot is refreshed so the next manage dialog opens with the new
                    // colors.
                    _themeData.FmsBackColor   = Shared.FmsBackColor;
                    _themeData.FmsForeColor   = Shared.FmsForeColor;
                    _themeData.FmsPanlColor   = Shared.FmsPanlColor;
                    _themeData.FmsThemeIsDark = Shared.FmsThemeIsDark;
                    _themeData.FmsThemeName   = Shared.FmsThemeName;
                    break;
            }
        }

        private void ButtonManageClick(object? sender, EventArgs e)
        {
            Manage manage = new(_themeData) { Icon = ParentForm!.Icon };
            Shared.ChangeFormColors(manage, _currThemeName);
            Shared.ChangeControlColors(manage, manage.Controls);

            manage.ShowDialog();

            // An id of 0 means the dialog closed without a schedule; the selection label is
            // cleared and Run disabled, so the previously loaded rows cannot be run.
            if (manage.SchedId is 0)
            {
                manage.Close();
                labelSelectedSched.Text = string.Empty;
                buttonRun.Enabled = false;
                return;
            }

            // The id is read before the dialog is closed.
            long sid = manage.SchedId;

            manage.Close();

            buttonRun.Enabled = true;
            buttonRun.ForeColor = Shared.FmsForeColor;
            buttonRun.BackColor = Shared.FmsBackColor;

            try
            {
                using SQLiteConnection conn = Shared.GetSqlConnection();

                // The left join keeps detail rows whose FreqId matches no Data row, with Frequency
                // and Description left null; rows come in detail-Id order, which is the order
                // handed to the timer.
                string q = "select sd.StartDateTime, d.Frequency, d.Description from ScheduleDetails sd " +
                            "Left Join Data d on d.Id = sd.[FreqId] " +
                           $"where SchedId = {sid} " +
                           $"order by sd.Id";

                using SQLiteDataAdapter da = new(q, conn);
                // The old table is disposed and replaced, and Fill builds the columns from the
                // query result.
                _freqs?.Dispose();
                _freqs = new DataTable();
                da.Fill(_freqs);

                SQLiteCommand command      = new($"select Name from Schedules where Id = {sid}", conn);

                // The name is shown in single quotes, and that quoted text is also what the timer
                // and the log lines receive as the schedule name; when no Schedules row matches,
                // the label shows ''.
                labelSelectedSched.Text = "'" + command.ExecuteScalar() + "'";

            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ButtonRunClick(object? sender, EventArgs e)
        {
            labelNextEvent.Text = string.Empty;
            labelNextEventDate.Text = string.Empty;

            // The same button starts and stops, chosen by _started.
            if (!_started)
            {
                // A picked schedule with no detail rows is refused here, before any log path is
                // made.
                if (_freqs!.Rows.Count == 0)
                {
                    MessageBox.Show("That schedule contains no events.", $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A stopped radio only warns; answering Yes runs the schedule anyway.
                if (!_controlInterface.IsPlaying)
                {
                    if (MessageBox.Show("The radio is not playing.\n\rContinue with schedule?", $"{PluginDisplayName} Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        return;
                }

                // Logs go to a subfolder beside the plugin assembly, named by the start date and
                // minute, so two runs started in the same minute get the same file name.
                _fileTarget = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\PelvaZa.Scheduler.Logs\" +
                              DateTime.Now.ToString("yyyy-MM-dd HH꞉mm") + ".log";

                // Set first: a start that fails reports a status that clears it again.
                _started = true;
                StartSchedulerTimer();
            }
            else
            {
                // _started is only left true after a timer was created, so StopSchedulerTimer
                // finds one; the timer is then disposed and cleared so the next start builds a
                // fresh one.
                StopSchedulerTimer();
                _started = false;

                if (_schedulerTimer is not null)
                {
                    _schedulerTimer.Dispose();
                    _schedulerTimer = null;
                }

                buttonRun.Text = "Run the selected Schedule";
            }
        }

        private void SchedulerTimerOnNextEventStatus(object sender, NextEventFiredArgs e)
        {
            // The timer reports from a thread-pool thread; the labels change on the panel's own.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SchedulerTimerOnNextEventStatus(sender, e)));
                return;
            }
            // Frequency is shown with group separators, for example 101500000 becomes 101,500,000
            // in an English culture; the date uses the current culture's short format.
            labelNextEventDate.Text = e.NextEvent!.StartDateTime.ToShortDateString();
            labelNextEvent.Text = "At " + e.NextEvent.StartDateTime.ToString("HH:mm") +
                                  " tune to " + e.NextEvent.Frequency.ToString("N0") + " Hertz";
        }
        private void StartSchedulerTimer()
        {
            try
            {
                // IgnoreDates and LogActivities are copied here. Toggling the checkboxes during a
                // run affects only the next run. A timer left by a run that ended itself goes.
                _schedulerTimer?.Dispose();
                _schedulerTimer = new SchedulerTimer(_controlInterface, _fileTarget!)
                {
                    IgnoreDates = _ignoreDates,
                    LogActivities = _logActivities
                };

                _schedulerTimer.OnUpdateStatus   += SchedulerTimerOnUpdateStatus;
                _schedulerTimer.OnNextEventStatus+= SchedulerTimerOnNextEventStatus;
                // The quoted schedule name is passed along with the table; the button switches to
                // its Stop text only when Start returns true.
                if (_schedulerTimer.Start(_freqs!, labelSelectedSched.Text))
                    buttonRun.Text = "Stop the Schedule";
            }
            catch (Exception ex)
            {
                // Clearing the flag lets the next click try a fresh start.
                _started = false;
                MessageBox.Show("An error occurred: " + ex.Message, $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (_logActivities) Utilities.Logger(_fileTarget!, null, "Schedule " + labelSelectedSched.Text + "was stopped by an error");
            }
        }

        private void SchedulerTimerOnUpdateStatus(object sender, StatusEventFiredArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SchedulerTimerOnUpdateStatus(sender, e)));
                return;
            }
            // Each status but Ended clears _started; Ended only writes the label, so the button
            // keeps its Stop text and the next click takes the stop branch, which stops and
            // disposes the timer.
            switch (e.Status)
            {
                case Utilities.StatusCodes.Stopped:
                    _started = false;
                    // A stop message is both shown in the label and, with logging on, written with
                    // no level.
                    labelNextEvent.Text = e.Message;
                    if (_logActivities) Utilities.Logger(_fileTarget!, null, e.Message!);
                    break;
                case Utilities.StatusCodes.Error:
                    _started = false;
                    MessageBox.Show("An error occurred: " + e.Message, $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (_logActivities) Utilities.Logger(_fileTarget!, "ERROR", "Schedule " + labelSelectedSched.Text + " stopped: " + e.Message);
                    break;
                case Utilities.StatusCodes.Info:
                    _started = false;
                    MessageBox.Show(e.Message, $"{PluginDisplayName} Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    if (_logActivities) Utilities.Logger(_fileTarget!, null, "Schedule " + labelSelectedSched.Text + " stopped: " + e.Message);
                    break;
                case Utilities.StatusCodes.Warning:
                    _started = false;
                    MessageBox.Show(e.Message, $"{PluginDisplayName} Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    if (_logActivities) Utilities.Logger(_fileTarget!, "WARNG", "Schedule " + labelSelectedSched.Text + " stopped: " + e.Message);
                    break;
                case Utilities.StatusCodes.Ended:
                    labelNextEvent.Text = "Schedule " + labelSelectedSched.Text +" ended";
                    break;
                // All-in-past is shown in a box and the label but not logged.
                case Utilities.StatusCodes.AllDataInPast:
                    _started = false;
                    MessageBox.Show(e.Message, $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    labelNextEvent.Text = "All events in the Schedule were in the past";
                    break;
            }

            // A run that a status ended can be started again from the button.
            if (!_started) buttonRun.Text = "Run the selected Schedule";
            // Refresh repaints at once so the label and button text show before the handler
            // returns.
            Refresh();
        }

        /// <summary>
        /// Starts true so ThemeName notifications before load only record the name; load sets it
        /// false.
        /// </summary>
        private        bool            _inLoadEvent = true;
        private void StopSchedulerTimer()
        {
            // Only called while _started is true, when a timer exists.
            _schedulerTimer!.Stop();
        }

        private void CheckBoxIgnoreDatesCheckedChanged(object sender, EventArgs e)
        {
            // Saved at once; a running timer keeps the value it was given at start.
            _ignoreDates = checkBoxIgnoreDates.Checked;
            FmsConfig.SaveSetting("fmsSchedulerIgnoreDates", _ignoreDates);
        }

        private void CheckBoxLogCheckedChanged(object sender, EventArgs e)
        {
            // Saved at once; the running timer keeps its own copy, but the panel's own log calls
            // follow the new value immediately.
            _logActivities = checkBoxLogActivities.Checked;
            FmsConfig.SaveSetting("fmsSchedulerLogActivities", _logActivities);
        }

        private void ButtonMaintainPaint(object sender, PaintEventArgs e)
        {
            // Both buttons are painted by the same Shared routine.
            Shared.PaintButton(sender, e);
        }

        private void ButtonRunPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }
    }
}
