/*
 * Records scanner activity into a SQLite table named Data and opens reports built from it. When
 * recording starts, the Record button finds the Frequency Manager+Scanner plugin and subscribes to
 * its activity and scanner-state events. Each activity event is queued on the panel's thread. A
 * one-shot 5-second timer then starts a BackgroundWorker, which drains the queue and inserts one
 * row per record. The worker reports progress per row to update the counters, and on completion
 * re-arms the timer while recording continues. The static Common.Conn and Common.Cmd are shared by
 * the database check, the worker and the delete handler.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using SDRSharp.Common;
using Timer = System.Timers.Timer;

namespace PelvaZa.ScannerMetrics
{
    [DesignTimeVisible(true)]
    [Category("PelvaZa")]
    [Description("ScannerMetrics Panel")]
    public sealed class ScannerMetricsPanel : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Used as the title of every message box; the plugin search in RecordButtonClick matches a
        /// different display name.
        /// </summary>
        private const string PluginDisplayName = "ᶠᵐˢ Scanner Metrics";

        private readonly ISharpControl _controlInterface;

        /// <summary>
        /// The synchronized wrapper locks each call, because records are enqueued on the panel's
        /// thread and dequeued on the worker's thread.
        /// </summary>
        private readonly Queue _activities = Queue.Synchronized(new Queue());

        /// <summary>
        /// Its DoWork, ProgressChanged and RunWorkerCompleted handlers are attached only while
        /// recording and are removed in ShutDownRecording.
        /// </summary>
        private readonly BackgroundWorker _queueMgr = new();

        /// <summary>
        /// AutoReset is false, so each Start gives one Elapsed. The next batch is armed only from
        /// QueueMgrRunWorkerCompleted, so batches start at least 5 seconds after the previous one
        /// ends.
        /// </summary>
        private readonly Timer _queueTimer = new() { Enabled = false, AutoReset = false, Interval = 5000 };

        private Icon _parentFormIcon;

        /// <summary>
        /// Set when recording starts and passed to the Count and Duration report windows.
        /// </summary>
        private DateTime _sessionStartDateTime;

        /// <summary>
        /// Kept so that a repeated ThemeName notification with the same name does not recolor the
        /// panel again.
        /// </summary>
        private string _currThemeName = string.Empty;

        /// <summary>
        /// True until the Load handler has applied the colors; until then ControlPropertyChanged
        /// only stores the theme name.
        /// </summary>
        private bool _inLoadEvent = true;

        /// <summary>
        /// Gates the activity handler, the timer and the worker's completion, so setting it false
        /// ends the batch cycle.
        /// </summary>
        private bool _isRecording;

        /// <summary>
        /// Assigned only when recording starts with the scanner plugin found; ShutDownRecording
        /// unsubscribes from it.
        /// </summary>
        private FreqMgrPanel _fm;

        private IContainer components = null;

        private GroupBox groupMetrics;

        private Label queueDepthLabel;

        private Button recordButton;

        private Label queueDepth;

        private GroupBox groupReports;

        private Label reportLabel;

        private Button reportButton;

        private GroupBox groupUtilities;

        private Button deleteButton;

        private Label nbrProcessed;

        private Label nbrProcessedLabel;

        private BorderedComboBox reportDropDown;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first, because the focus wiring below uses the controls it
        /// creates. The order in which the dropdown items are added is the index order that
        /// ReportButtonClick switches on. The database configuration is loaded before CheckDb,
        /// which relies on the paths it sets.
        /// </summary>
        internal ScannerMetricsPanel(ISharpControl control)
        {
            try
            {
                InitializeComponent();
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                _controlInterface = control;
                _controlInterface.PropertyChanged += ControlPropertyChanged;

                #region Yuck

                groupMetrics.Click += ForceFocus;
                recordButton.Click += ForceFocus;
                queueDepthLabel.Click += ForceFocus;
                queueDepth.Click += ForceFocus;
                nbrProcessedLabel.Click += ForceFocus;
                nbrProcessed.Click += ForceFocus;
                groupReports.Click += ForceFocus;
                reportLabel.Click += ForceFocus;
                reportButton.Click += ForceFocus;
                groupUtilities.Click += ForceFocus;
                deleteButton.Click += ForceFocus;

                #endregion Yuck

                // Populate report selections
                reportDropDown.Items.Add("Busiest Frequencies By Count");
                reportDropDown.Items.Add("Busiest Frequencies By Duration");
                reportDropDown.Items.Add("Busiest Times For A Frequency");
                reportDropDown.SelectedIndex = 0;

                Common.GetDatabaseConfig();
                CheckDb();
            }
            catch (Exception ex)
            {
                // Any failure here disables all three groups. A missing System.Data.SQLite
                // assembly is reported with a shorter, specific message instead of the stack
                // trace.
                var msg = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();

                // ReSharper disable once StringLiteralTypo
                if (ex.Message.Contains("Could not load file or assembly 'System.Data.SQLite"))
                    msg = "Required file System.Data.SQLite.dll could not be opened.  Your installation may be corrupted.\n\r\n\rScanner Metrics will be disabled.";

                MessageBox.Show(msg, $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                groupMetrics.Enabled = false;
                groupReports.Enabled = false;
                groupUtilities.Enabled = false;
            }
        }

        #endregion Constructors

        #region Public Properties

        public static string Copyright => "Copyright © Elsavex Jalmevo 2022";

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // Adds the WS_EX_COMPOSITED extended window style, which paints the panel and its
                // children double-buffered.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Builds the three group boxes and their controls with layout suspended, and wires the
        /// button Click and Paint handlers and the panel's Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            groupMetrics = new GroupBox();
            nbrProcessed = new Label();
            nbrProcessedLabel = new Label();
            queueDepthLabel = new Label();
            recordButton = new Button();
            queueDepth = new Label();
            groupReports = new GroupBox();
            reportLabel = new Label();
            reportDropDown = new BorderedComboBox();
            reportButton = new Button();
            groupUtilities = new GroupBox();
            deleteButton = new Button();
            groupMetrics.SuspendLayout();
            groupReports.SuspendLayout();
            groupUtilities.SuspendLayout();
            SuspendLayout();
            //
            // groupMetrics
            //
            groupMetrics.Controls.Add(nbrProcessed);
            groupMetrics.Controls.Add(nbrProcessedLabel);
            groupMetrics.Controls.Add(queueDepthLabel);
            groupMetrics.Controls.Add(recordButton);
            groupMetrics.Controls.Add(queueDepth);
            groupMetrics.Location = new Point(5, 6);
            groupMetrics.Margin = new Padding(4, 5, 4, 5);
            groupMetrics.Name = "groupMetrics";
            groupMetrics.Padding = new Padding(4, 5, 4, 5);
            groupMetrics.Size = new Size(268, 166);
            groupMetrics.TabIndex = 0;
            groupMetrics.TabStop = false;
            groupMetrics.Text = "Record Metrics";
            //
            // nbrProcessed
            //
            nbrProcessed.Location = new Point(214, 120);
            nbrProcessed.Margin = new Padding(4, 0, 4, 0);
            nbrProcessed.Name = "nbrProcessed";
            nbrProcessed.Size = new Size(40, 20);
            nbrProcessed.TabIndex = 12;
            nbrProcessed.Text = "0";
            nbrProcessed.TextAlign = ContentAlignment.MiddleLeft;
            //
            // nbrProcessedLabel
            //
            nbrProcessedLabel.AutoSize = true;
            nbrProcessedLabel.Location = new Point(15, 120);
            nbrProcessedLabel.Margin = new Padding(4, 0, 4, 0);
            nbrProcessedLabel.Name = "nbrProcessedLabel";
            nbrProcessedLabel.Size = new Size(155, 20);
            nbrProcessedLabel.TabIndex = 11;
            nbrProcessedLabel.Text = "Processed this Session";
            nbrProcessedLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // queueDepthLabel
            //
            queueDepthLabel.Location = new Point(15, 94);
            queueDepthLabel.Margin = new Padding(0);
            queueDepthLabel.Name = "queueDepthLabel";
            queueDepthLabel.Size = new Size(191, 20);
            queueDepthLabel.TabIndex = 1;
            queueDepthLabel.Text = "Records Waiting to Process";
            queueDepthLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // recordButton
            //
            recordButton.FlatStyle = FlatStyle.Flat;
            recordButton.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            recordButton.Location = new Point(61, 38);
            recordButton.Margin = new Padding(0);
            recordButton.Name = "recordButton";
            recordButton.Size = new Size(145, 33);
            recordButton.TabIndex = 0;
            recordButton.Text = "Start Recording";
            recordButton.UseVisualStyleBackColor = true;
            recordButton.Click += RecordButtonClick;
            recordButton.Paint += RecordButtonPaint;
            //
            // queueDepth
            //
            queueDepth.Location = new Point(214, 94);
            queueDepth.Margin = new Padding(0);
            queueDepth.Name = "queueDepth";
            queueDepth.Size = new Size(37, 20);
            queueDepth.TabIndex = 2;
            queueDepth.Text = "0";
            queueDepth.TextAlign = ContentAlignment.MiddleLeft;
            //
            // groupReports
            //
            groupReports.Controls.Add(reportLabel);
            groupReports.Controls.Add(reportDropDown);
            groupReports.Controls.Add(reportButton);
            groupReports.Location = new Point(5, 177);
            groupReports.Margin = new Padding(4, 5, 4, 5);
            groupReports.Name = "groupReports";
            groupReports.Padding = new Padding(4, 5, 4, 5);
            groupReports.Size = new Size(268, 177);
            groupReports.TabIndex = 1;
            groupReports.TabStop = false;
            groupReports.Text = "Report Metrics";
            //
            // reportLabel
            //
            reportLabel.AutoSize = true;
            reportLabel.FlatStyle = FlatStyle.Flat;
            reportLabel.Location = new Point(8, 31);
            reportLabel.Margin = new Padding(4, 0, 4, 0);
            reportLabel.Name = "reportLabel";
            reportLabel.Size = new Size(109, 20);
            reportLabel.TabIndex = 0;
            reportLabel.Text = "Select a report:";
            //
            // reportDropDown
            //
            reportDropDown.BackColor = SystemColors.Control;
            reportDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
            reportDropDown.FlatStyle = FlatStyle.Flat;
            reportDropDown.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            reportDropDown.FormattingEnabled = true;
            reportDropDown.Location = new Point(12, 65);
            reportDropDown.Margin = new Padding(4);
            reportDropDown.Name = "reportDropDown";
            reportDropDown.Size = new Size(239, 28);
            reportDropDown.TabIndex = 1;
            //
            // reportButton
            //
            reportButton.FlatAppearance.BorderSize = 0;
            reportButton.FlatStyle = FlatStyle.Flat;
            reportButton.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            reportButton.Location = new Point(61, 113);
            reportButton.Margin = new Padding(0);
            reportButton.Name = "reportButton";
            reportButton.Size = new Size(145, 33);
            reportButton.TabIndex = 2;
            reportButton.Text = "Run Report";
            reportButton.UseVisualStyleBackColor = true;
            reportButton.Click += ReportButtonClick;
            reportButton.Paint += ReportButtonPaint;
            //
            // groupUtilities
            //
            groupUtilities.Controls.Add(deleteButton);
            groupUtilities.Location = new Point(5, 358);
            groupUtilities.Margin = new Padding(4, 5, 4, 5);
            groupUtilities.Name = "groupUtilities";
            groupUtilities.Padding = new Padding(4, 5, 4, 5);
            groupUtilities.Size = new Size(268, 82);
            groupUtilities.TabIndex = 2;
            groupUtilities.TabStop = false;
            groupUtilities.Text = "Utilities";
            //
            // deleteButton
            //
            deleteButton.FlatStyle = FlatStyle.Flat;
            deleteButton.Location = new Point(61, 29);
            deleteButton.Margin = new Padding(4, 5, 4, 5);
            deleteButton.Name = "deleteButton";
            deleteButton.Size = new Size(145, 33);
            deleteButton.TabIndex = 0;
            deleteButton.Text = "Delete All Data";
            deleteButton.UseVisualStyleBackColor = true;
            deleteButton.Click += DeleteButtonClick;
            deleteButton.Paint += DeleteButtonPaint;
            //
            // ScannerMetricsPanel
            //
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            Controls.Add(groupUtilities);
            Controls.Add(groupReports);
            Controls.Add(groupMetrics);
            Margin = new Padding(0);
            Name = "ScannerMetricsPanel";
            Size = new Size(277, 461);
            Load += ScannerMetricsPanelLoad;
            groupMetrics.ResumeLayout(false);
            groupMetrics.PerformLayout();
            groupReports.ResumeLayout(false);
            groupReports.PerformLayout();
            groupUtilities.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// The adapter opens its own connection from Common.GetSqlConnection rather than the shared
        /// Common.Conn. When the Data table has no rows, the report group stays disabled until the
        /// worker writes a row. The parent form's icon is saved for the report windows, so
        /// ParentForm must exist by the time Load fires.
        /// </summary>
        private void ScannerMetricsPanelLoad(object sender, EventArgs e)
        {
            var ds = new SQLiteDataAdapter("select count(*) as Count from Data", Common.GetSqlConnection());
            var tbl = new DataTable();
            ds.Fill(tbl);
            // The count is compared as text, so only an exact "0" disables reports.
            if (tbl.Rows[0]["Count"].ToString() == "0") groupReports.Enabled = false;

            // The icon is saved here because the report windows opened later from
            // ReportButtonClick are given this value.
            _parentFormIcon = ParentForm.Icon;

            // Here comes the major, attractive part!
            Shared.ChangeUserControlColors(this, _currThemeName);
            Shared.ChangeControlColors(this, Controls);
            Shared.SetButtonFocusColors(Controls);

            // Only after this do theme-name changes recolor the panel directly.
            _inLoadEvent = false;
        }

        /// <summary>
        /// Attached to labels, group boxes and buttons so that clicking them moves focus to the
        /// panel.
        /// </summary>
        private void ForceFocus(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Runs on the panel's thread because SynchronizingObject is set when recording starts. If
        /// the worker is still busy, it polls every 100 ms before starting a new batch on the
        /// shared queue. When recording has stopped, it returns without starting the worker, so the
        /// timer is not re-armed.
        /// </summary>
        private void QueueTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (!_isRecording) return;

            try
            {
                while (_queueMgr.IsBusy)
                {
                    Thread.Sleep(100);
                }

                _queueMgr.RunWorkerAsync(_activities);
            }
            catch (Exception)
            {
                // Since this is a task running in the background, we need to catch any exceptions.
            }
        }

        /// <summary>
        /// This is the only place that re-arms the one-shot timer, so stopping recording ends the
        /// 5-second cycle.
        /// </summary>
        private void QueueMgrRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!_isRecording) return;

            _queueTimer.Start();
        }

        /// <summary>
        /// Raised once per inserted row. It lowers the waiting count, floored at zero, and raises
        /// the processed count. The processed count is parsed with AllowThousands so that text
        /// written with group separators still reads back.
        /// </summary>
        private void QueueMgrProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // The waiting label is reset to the live queue count at each enqueue, so it can
                // already be below the number of rows still to write; the floor keeps it from
                // going negative.
                var waitCount = Convert.ToInt32(queueDepth.Text) - 1;
                if (waitCount < 0) waitCount = 0;
                queueDepth.Text = waitCount.ToString();
                var processNbr = int.Parse(nbrProcessed.Text, NumberStyles.AllowThousands) + 1;
                nbrProcessed.Text = processNbr.ToString(Common.NumericFormat);
            }
            catch (Exception)
            {
                // Since this is a task running in the background, we need to catch any exceptions.
            }
        }

        /// <summary>
        /// Runs on the worker thread and loops until the queue is empty, so records enqueued during
        /// a batch are handled in the same batch. On any exception the loop ends silently; the
        /// record already dequeued is not re-queued, and the rest wait for the next timer cycle.
        /// </summary>
        private void QueueMgrDoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            var activityQueue = (Queue)e.Argument;

            try
            {
                while (activityQueue.Count > 0)
                {
                    var rec = (FrequencyActivityRecord)activityQueue.Dequeue();
                    var delay = TimeSpan.FromSeconds(rec.Delay);
                    // Reception time is the activity span minus the scanner's timeout, clamped at
                    // zero. For example, a 10:00:00 to 10:00:12 span with Delay 5 gives 7 seconds,
                    // while a 3-second span with Delay 5 gives 0.
                    var receptionTime = rec.ActivityEnd.Subtract(rec.ActivityStart) - delay;
                    if (receptionTime < new TimeSpan(0)) receptionTime = new TimeSpan(0);

                    // Reuses the shared connection, which CheckDb sets to null after its checks,
                    // and creates a new one when needed.
                    Common.Conn ??= Common.GetSqlConnection();
                    Common.Cmd = new SQLiteCommand("insert into Data (Frequency,Start,End,Seconds) values (@frequency,@start,@end,@seconds)", Common.Conn);
                    Common.Cmd.Parameters.AddWithValue("@frequency", rec.Frequency.ToString(CultureInfo.CurrentCulture));
                    // The "s" format writes a sortable local timestamp such as
                    // 2000-01-01T10:00:00, so text comparisons order by time.
                    Common.Cmd.Parameters.AddWithValue("@start", rec.ActivityStart.ToString("s"));
                    Common.Cmd.Parameters.AddWithValue("@end", rec.ActivityEnd.ToString("s"));
                    // Rebuilding from the parts drops ticks below a millisecond, so 7.0123456 s is
                    // stored as 7.012.
                    var secs = new TimeSpan(receptionTime.Days, receptionTime.Hours, receptionTime.Minutes, receptionTime.Seconds, receptionTime.Milliseconds);
                    Common.Cmd.Parameters.AddWithValue("@seconds", Convert.ToDecimal(secs.TotalSeconds));
                    Common.Cmd.ExecuteNonQuery();

                    // Once a row has been written there is data to report on.
                    // The controls belong to the panel's thread, not to this worker.
                    BeginInvoke(new Action(() =>
                    {
                        groupReports.Enabled = true;
                        reportButton.ForeColor = Shared.FmsForeColor;
                        reportButton.BackColor = Shared.FmsBackColor;
                    }));
                    worker.ReportProgress(0);
                }
            }
            catch
            {
                // See comment above
            }
        }

        /// <summary>
        /// Ignored unless recording. Calls from another thread are re-posted to the panel's thread
        /// and re-enter this method there. The frequency is stored already formatted with
        /// Common.NumericFormat, and the scanner's timeout becomes Delay.
        /// </summary>
        private void Fm_FrequencyActivity(object sender, FreqMgrPanel.FrequencyActivityEventArgs e)
        {
            if (!_isRecording) return;
            // The scanner reports from its own task; the queue and its label are kept on the
            // panel's thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => Fm_FrequencyActivity(sender, e)));
                return;
            }

            try
            {
                _activities.Enqueue(new FrequencyActivityRecord()
                {
                    ActivityStart = e.ReceptionStart,
                    ActivityEnd = e.ReceptionEnd,
                    Frequency = e.Frequency.ToString(Common.NumericFormat),
                    Delay = e.TimeoutSeconds
                });
                // The waiting label shows the whole queue length at this moment, which the per-row
                // progress then counts down.
                queueDepth.Text = _activities.Count.ToString(CultureInfo.InvariantCulture);
            }
            catch
            {
                // Does not matter
            }
        }

        /// <summary>
        /// A schema listing with at least two tables is accepted as is. With zero tables the Data
        /// table is created. With one table the database is treated as damaged, and the file is
        /// deleted and rebuilt if the user agrees. Errors are shown in a message box, not rethrown.
        /// </summary>
        private static void CheckDb()
        {
            DataTable tbl = null;

            try
            {
                var filePath = Path.Combine(Shared.DatabasePath, Common.DbFileName);
                if (!Directory.Exists(Common.DbPath)) Directory.CreateDirectory(Common.DbPath);

                Common.Conn ??= Common.GetSqlConnection();
                tbl = Common.Conn.GetSchema("Tables");
                // The connection is only closed, not discarded, so the same object is reopened
                // below to create the table.
                Common.Conn.Close();

                // ReSharper disable once InvertIf
                if (tbl.Rows.Count < 2)
                {
                    if (tbl.Rows.Count > 0)
                    {
                        // ReSharper disable once InvertIf
                        if (MessageBox.Show("The Scanner Metrics database exists but it is damaged.\n\rDo you want to delete it and create a new database?", $"{PluginDisplayName} Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            // Declining leaves the file untouched; the finally block still
                            // releases the shared command and connection.
                            return;
                        }

                        // The file is removed so that the table is created from scratch; its
                        // directory holds the settings and the other databases, and stays.
                        File.Delete(filePath);
                    }

                    Common.Conn ??= Common.GetSqlConnection();
                    Common.Conn.Open();
                    // If the create fails, the transaction is rolled back, the partly made file is
                    // deleted, and the rethrow sends the error to the outer message box.
                    using var transaction = Common.Conn.BeginTransaction();
                    try
                    {
                        Common.Cmd = new SQLiteCommand("create table Data (Id INTEGER PRIMARY KEY AUTOINCREMENT, Frequency TEXT, Start TEXT, End TEXT, Seconds NUMERIC)", Common.Conn);
                        Common.Cmd.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        // ReSharper disable once InvertIf
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }

                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Nulling the shared command and connection makes the next user of Common.Conn
                // build a fresh one through its ??= check.
                try
                {
                    Common.Cmd?.Dispose();
                    Common.Cmd = null;
                    tbl?.Dispose();
                    Common.Conn?.Close();
                    Common.Conn = null;
                }
                catch
                {
                    // Ignore possible cleanup errors
                }
            }
        }

        /// <summary>
        /// When the scanner stops, recording shuts down and must be restarted with the button. When
        /// the scanner starts, the configuration is reloaded and the database is checked again.
        /// </summary>
        private void Fm_ScannerStateChanged(object sender, FreqMgrPanel.ScannerStateChangedEventArgs e)
        {
            if (!e.IsScanning)
            {
                ShutDownRecording();
                return;
            }

            // Scanner state has been changed to Start...
            Common.GetDatabaseConfig();
            CheckDb();
        }

        /// <summary>
        /// The three Paint handlers hand custom button drawing to Shared.PaintButton.
        /// </summary>
        private void ReportButtonPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void DeleteButtonPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        private void RecordButtonPaint(object sender, PaintEventArgs e)
        {
            Shared.PaintButton(sender, e);
        }

        /// <summary>
        /// Toggles recording. On start, the first plugin whose display name matches is cast to
        /// FreqMgrPanel and subscribed to. Because ShutDownRecording removes every handler added
        /// here, each start and stop pair leaves no extra subscriptions.
        /// </summary>
        private void RecordButtonClick(object sender, EventArgs e)
        {
            groupMetrics.Focus();
            if (_isRecording)
            {
                ShutDownRecording();
                return;
            }

            foreach (var plugin in _controlInterface.GetSharpPlugins())
            {
                if (plugin.DisplayName != "ᶠᵐˢ Frequency Manager+Scanner") continue;

                _fm = (FreqMgrPanel)plugin.Gui;
                _fm.FrequencyActivity += Fm_FrequencyActivity;
                _fm.ScannerStateChanged += Fm_ScannerStateChanged;

                // Elapsed then runs on the panel's thread, and so do the worker's progress and
                // completion, which update the counters.
                _queueTimer.SynchronizingObject = this;
                _queueTimer.Elapsed += QueueTimerElapsed;
                _queueMgr.WorkerReportsProgress = true;
                _queueMgr.ProgressChanged += QueueMgrProgressChanged;
                _queueMgr.WorkerSupportsCancellation = true;
                _queueMgr.DoWork += QueueMgrDoWork;
                _queueMgr.RunWorkerCompleted += QueueMgrRunWorkerCompleted;
                _sessionStartDateTime = DateTime.Now;
                nbrProcessed.Text = @"0";
                // The timer is started before _isRecording is set, but its Elapsed is posted to
                // this thread, so it cannot run until this handler has returned.
                _queueTimer.Start();
                _isRecording = true;
                recordButton.Text = @"Stop Recording";
                return;
            }

            // If we made it this far, we did not find the Frequency Manager + Scanner plugin which is unusual since there is a hard dependency.
            _isRecording = false;
            recordButton.Text = @"Start Recording";
            MessageBox.Show("The Frequency Manager + Scanner plugin could not be found.  Scanner Metrics will be disabled.", $"{PluginDisplayName} Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            groupMetrics.Enabled = false;
            groupReports.Enabled = false;
            groupUtilities.Enabled = false;
        }

        /// <summary>
        /// Clearing the queue drops records not yet written and makes a running batch stop after
        /// its current row. With _isRecording false and the completion handler removed, nothing
        /// re-arms the timer. The counters and button reset come before the unsubscriptions, so
        /// they still take effect if a later step throws.
        /// </summary>
        private void ShutDownRecording()
        {
            try
            {
                _queueMgr.CancelAsync();
                _queueTimer.Stop();
                _activities.Clear();
                queueDepth.Text = @"0";
                recordButton.Text = @"Start Recording";
                _isRecording = false;

                _fm.FrequencyActivity -= Fm_FrequencyActivity;
                _fm.ScannerStateChanged -= Fm_ScannerStateChanged;

                _queueTimer.Elapsed -= QueueTimerElapsed;
                _queueMgr.WorkerReportsProgress = false;
                _queueMgr.ProgressChanged -= QueueMgrProgressChanged;
                _queueMgr.DoWork -= QueueMgrDoWork;
                _queueMgr.RunWorkerCompleted -= QueueMgrRunWorkerCompleted;
            }

            catch (Exception)
            {
                // Allow exit
            }
        }

        /// <summary>
        /// After confirmation, every row in Data is removed through the shared connection. Reports
        /// are disabled because the table is now empty, until new rows are written.
        /// </summary>
        private void DeleteButtonClick(object sender, EventArgs e)
        {
            groupUtilities.Focus();
            if (MessageBox.Show("Are you SURE you want to delete all Scanner Metrics data?", $"{PluginDisplayName} Delete All Data", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) return;

            Common.Conn ??= Common.GetSqlConnection();
            Common.Cmd = new SQLiteCommand("delete from Data", Common.Conn);
            Common.Cmd.ExecuteNonQuery();

            groupReports.Enabled = false;

            MessageBox.Show("All data has been deleted", $"{PluginDisplayName} Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The index follows the order of items added in the constructor: 0 opens the Count report,
        /// 1 the Duration report, and 2 the busiest-times report for one frequency.
        /// </summary>
        private void ReportButtonClick(object sender, EventArgs e)
        {
            Form f = new();
            switch (reportDropDown.SelectedIndex)
            {
                case 0: f = new Reports(_parentFormIcon, _sessionStartDateTime, _controlInterface, Common.Reports.Count);
                    break;
                case 1: f = new Reports(_parentFormIcon, _sessionStartDateTime, _controlInterface, Common.Reports.Duration);
                    break;
                case 2: f = new ReportBusiestTimesForFreq(_parentFormIcon);
                    break;
            }

            groupReports.Focus();
            f.Show();
        }

        /// <summary>
        /// Copies each host theme value into the Shared statics. A theme-name change recolors the
        /// panel only when the name differs and Load has already finished; before that, Load
        /// applies the stored name.
        /// </summary>
        private void ControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ThemeIsDark":
                    Shared.FmsThemeIsDark = _controlInterface.ThemeIsDark;
                    break;

                case "ThemeForeColor":
                    Shared.FmsForeColor = _controlInterface.ThemeForeColor;
                    break;

                case "ThemeBackColor":
                    Shared.FmsBackColor = _controlInterface.ThemeBackColor;
                    break;

                case "ThemePanelColor":
                    Shared.FmsPanlColor = _controlInterface.ThemePanelColor;
                    break;

                case "ThemeName":
                    if (_controlInterface.ThemeName == _currThemeName) break;

                    _currThemeName = _controlInterface.ThemeName;
                    if (!_inLoadEvent)
                    {
                        Shared.ChangeUserControlColors(this, _currThemeName);
                        Shared.ChangeControlColors(this, Controls);
                    }

                    break;
            }
        }

        #endregion Private Methods

        #region Fields

        /// <summary>
        /// One queued activity. Delay is a whole number of seconds that QueueMgrDoWork subtracts
        /// from the span, and Frequency is already formatted text.
        /// </summary>
        internal class FrequencyActivityRecord
        {
            #region Properties

            internal DateTime ActivityStart { get; set; }

            internal DateTime ActivityEnd { get; set; }

            internal int Delay { get; set; }

            internal string Frequency { get; set; }

            #endregion Properties
        }

        #endregion Fields
    }
}
