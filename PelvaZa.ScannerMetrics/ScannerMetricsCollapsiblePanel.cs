/*
 * Records scanner reception activity into a SQLite table and offers reports and a full purge of
 * it, from a panel hosted by the SDR application. While recording is on, activity events from the
 * frequency manager panel are queued on the UI thread. A one-shot five-second timer starts a
 * background worker that drains the queue into the Data table, and the worker reports each insert
 * so the panel's counters update. The worker's completion rearms the timer, so the cycle continues
 * only while the record button stays checked. CheckDb creates the table in an empty database and
 * offers to rebuild a partial one. Theme changes from the host are copied into Shared and
 * re-applied to the controls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using SDRSharp.Common;

namespace PelvaZa.ScannerMetrics
{
    /// <summary>
    /// The panel is marked visible to the designer and given a category and description for its
    /// property grid.
    /// </summary>
    [DesignTimeVisible(true)]
    [Category("PelvaZa")]
    [Description("ScannerMetrics Panel")]
    internal class ScannerMetricsCollapsiblePanel : UserControl
    {
        public static string Copyright { get; } = "Copyright © Alex Morgan 2021";

        /// <summary>
        /// Shared between the UI thread, which enqueues in Fm_FrequencyActivity, and the worker
        /// thread, which dequeues in QueueMgrDoWork. The synchronized wrapper makes each single
        /// Enqueue, Dequeue or Count call thread-safe.
        /// </summary>
        private readonly Queue _activities = Queue.Synchronized(new Queue());
        /// <summary>
        /// Its handlers and progress and cancellation flags are attached only when recording is
        /// switched on. Until then, RunWorkerAsync would run with no DoWork handler.
        /// </summary>
        private readonly BackgroundWorker _queueMgr = new BackgroundWorker();
        /// <summary>
        /// AutoReset is false, so each start yields one Elapsed. The next wait begins only when the
        /// worker completes, so two drains never overlap from the timer.
        /// </summary>
        private readonly System.Timers.Timer _queueTimer = new System.Timers.Timer {Enabled = false, AutoReset = false, Interval = 5000};
        /// <summary>
        /// Captured at Load and handed to each report form, so reports show the host's icon.
        /// </summary>
        private Icon _pfIcon;

        private readonly ISharpControl _controlInterface; //for Shared color theme support

        /// <summary>
        /// The control interface is stored first because both theme handling and the event
        /// subscription depend on it. Any failure during setup, including the SQLite assembly
        /// failing to load, is reported once and disables all three groups instead of throwing out
        /// of the host.
        /// </summary>
        internal ScannerMetricsCollapsiblePanel(ISharpControl control)
        {
            try
            {
                InitializeComponent();
                _controlInterface = control;
                _controlInterface.PropertyChanged += ControlPropertyChanged;

                Load += ScannerMetricsPanelLoad;
                // Each of these clicks moves focus to the panel itself through ForceFocus.
                groupMetrics.Click += ForceFocus;
                recordButton.Click += ForceFocus;
                recordingIndicator.Click += ForceFocus;
                label1.Click += ForceFocus;
                queueDepth.Click += ForceFocus;
                label3.Click += ForceFocus;
                nbrProcessed.Click += ForceFocus;
                groupReports.Click += ForceFocus;
                label2.Click += ForceFocus;
                reportButton.Click += ForceFocus;
                groupUtilities.Click += ForceFocus;
                deleteButton.Click += ForceFocus;

                // The order of these items defines the SelectedIndex values that ReportButtonClick
                // switches on, 0 to 2. Reordering them changes which report each entry opens.
                reportDropDown.Items.Add("Busiest Frequencies By Count");
                reportDropDown.Items.Add("Busiest Frequencies By Duration");
                reportDropDown.Items.Add("Busiest Times For A Frequency");
                reportDropDown.SelectedIndex = 0;

                // The database settings are loaded before CheckDb so that Common's paths and file
                // name are filled in when the database is checked.
                Common.GetDatabaseConfig();
                CheckDb();
            }
            catch (Exception ex)
            {
                var msg = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
                // A missing System.Data.SQLite assembly is recognised by its exception message
                // text and given a plainer explanation instead of the stack trace.
                if (ex.Message.Contains("Could not load file or assembly 'System.Data.SQLite"))
                {
                    msg = "Required file System.Data.SQLite.dll could not be opened.  Your installation may be corrupted.\n\r\n\r" +
                          "Scanner Metrics will be disabled.";
                }

                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                groupMetrics.Enabled = false;
                groupReports.Enabled = false;
                groupUtilities.Enabled = false;
            }
        }

        /// <summary>
        /// ParentForm is only reliably set once the control is parented, so the icon is read at
        /// Load rather than in the constructor.
        /// </summary>
        private void ScannerMetricsPanelLoad(object sender, EventArgs e)
        {
            _pfIcon = ParentForm.Icon;
        }

        private void ForceFocus(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Holds one reception as queued for the worker. Delay is the scanner's timeout in seconds
        /// and is subtracted from the span before storing.
        /// </summary>
        internal class FrequencyActivityRecord
        {
            internal DateTime ActivityStart { get; set; }
            internal DateTime ActivityEnd { get; set; }
            internal int Delay { get; set; }
            internal string Frequency { get; set; }
        }

        /// <summary>
        /// Runs on the panel's thread because of the timer's SynchronizingObject. If recording was
        /// turned off while waiting, it returns without starting the worker, which ends the polling
        /// cycle.
        /// </summary>
        private void QueueTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!recordButton.Checked)
            {
                return;
            }

            _queueMgr.RunWorkerAsync(_activities);
        }

        /// <summary>
        /// Rearms the one-shot timer for the next drain, but only while still recording. After a
        /// stop, this is where the loop ends.
        /// </summary>
        private void QueueMgrRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!recordButton.Checked)
            {
                return;
            }

            _queueTimer.Start();
        }

        /// <summary>
        /// Called once per inserted row. The label is counted down and clamped at zero, because it
        /// was last set from the queue's count and may already be lower than the rows processed.
        /// </summary>
        private void QueueMgrProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var qc = Convert.ToInt32(queueDepth.Text) - 1;
            if (qc < 0)
            {
                qc = 0;
            }
            queueDepth.Text = qc.ToString();

            // The processed count is written back with Common.NumericFormat, so the parse accepts
            // group separators when reading it again.
            var onum = int.Parse(nbrProcessed.Text, System.Globalization.NumberStyles.AllowThousands) + 1;
            nbrProcessed.Text = onum.ToString(Common.NumericFormat);
        }

        /// <summary>
        /// Drains whatever is queued when the worker starts, along with anything added while it
        /// runs, then ends when Count reaches zero. It runs on a worker thread, so it touches no
        /// controls directly and signals progress instead.
        /// </summary>
        private static void QueueMgrDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var bw = sender as BackgroundWorker;
                var q = (Queue) e.Argument;

                while (q.Count > 0)
                {
                    var rec = (FrequencyActivityRecord) q.Dequeue();

                    // Stored duration is the reception span minus the timeout delay, never
                    // negative. For example, a start of 10:00:00, an end of 10:00:12 and a Delay
                    // of 2 give 10 seconds. A 1-second span with a Delay of 2 gives 0.
                    var d = TimeSpan.FromSeconds(rec.Delay);
                    var ts = rec.ActivityEnd.Subtract(rec.ActivityStart) - d;
                    if (ts < new TimeSpan(0))
                    {
                        ts = new TimeSpan(0);
                    }

                    if (Common.Conn == null)
                    {
                        Common.Conn = Common.GetSqlConnection();
                    }
                    // Each row uses a parameterised insert on the shared Common connection. Start
                    // and End are stored in the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss.
                    Common.Cmd = new SQLiteCommand(
                        "insert into Data (Frequency,Start,End,Seconds) values (@frequency,@start,@end,@seconds)", Common.Conn);
                    Common.Cmd.Parameters.AddWithValue("@frequency", rec.Frequency);
                    Common.Cmd.Parameters.AddWithValue("@start", rec.ActivityStart.ToString("s"));
                    Common.Cmd.Parameters.AddWithValue("@end", rec.ActivityEnd.ToString("s"));
                    // Rebuilding the TimeSpan from its parts drops any ticks finer than a
                    // millisecond, so the stored seconds have at most three decimals.
                    var seconds = new TimeSpan(ts.Days, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds).TotalSeconds;
                    Common.Cmd.Parameters.AddWithValue("@seconds", Convert.ToDecimal(seconds));
                    Common.Cmd.ExecuteNonQuery();

                    bw.ReportProgress(0);
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Raised by the frequency manager panel. The handler runs on the thread that raises the
        /// event and only queues the record, leaving the database write to the worker.
        /// </summary>
        private void Fm_FrequencyActivity(object sender, FreqMgrCollapsiblePanel.FrequencyActivityEventArgs e)
        {
            if (!recordButton.Checked)
            {
                return;
            }

            recordingIndicator.Visible = true;
            _activities.Enqueue(new FrequencyActivityRecord
            {
                ActivityStart = e.ReceptionStart, 
                ActivityEnd = e.ReceptionEnd, 
                Frequency = e.Frequency.ToString(Common.NumericFormat),
                Delay = e.TimeoutSeconds
            });
            // Shows the queue length just after enqueueing. QueueMgrProgressChanged then counts
            // this label down as rows are written.
            queueDepth.Text = _activities.Count.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the table list to judge the database. Two or more tables are taken as a complete
        /// schema and left alone. Exactly one is treated as damaged and, with the user's consent,
        /// the file and its folder are deleted. With none, the Data table is created inside a
        /// transaction.
        /// </summary>
        private static void CheckDb()
        {
            DataTable dt = null;
            try
            {
                var dbFileName = Path.Combine(Shared.DatabasePath, Common.DbFileName);

                if (!Directory.Exists(Common.DbPath))
                {
                    Directory.CreateDirectory(Common.DbPath);
                }

                if (Common.Conn == null)
                {
                    Common.Conn = Common.GetSqlConnection();
                }
                // The connection is closed right after reading the schema. The create path below
                // opens it again explicitly.
                dt = Common.Conn.GetSchema("Tables");
                Common.Conn.Close();
                if (dt.Rows.Count >= 2)
                {
                    return;
                }

                if (dt.Rows.Count > 0)
                {
                    if (MessageBox.Show(
                        "The Scanner Metrics database exists but it is damaged.\n\r" + "Do you want to delete it and create a new database?",
                        "ᶠᵐˢ Scanner Metrics Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return;
                    }

                    File.Delete(dbFileName);
                    Directory.Delete(Common.DbPath);
                }

                if (Common.Conn == null)
                {
                    Common.Conn = Common.GetSqlConnection();
                }
                Common.Conn.Open();
                using (var transaction = Common.Conn.BeginTransaction())
                {
                    try
                    {
                        Common.Cmd = new SQLiteCommand(
                            "create table Data (Id INTEGER PRIMARY KEY AUTOINCREMENT, Frequency TEXT, Start TEXT, End TEXT, Seconds NUMERIC)",
                            Common.Conn);
                        Common.Cmd.ExecuteNonQuery();

                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        // When creation fails, the partly built file and its folder are removed
                        // before rethrowing, so the outer catch reports the error and the next
                        // check starts from nothing.
                        if (File.Exists(dbFileName))
                        {
                            File.Delete(dbFileName);
                            Directory.Delete(Common.DbPath);
                        }

                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), "ᶠᵐˢ Scanner Metrics Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Cleanup clears Common.Cmd and Common.Conn so later users build a fresh
                // connection through GetSqlConnection. Errors here are ignored so they do not hide
                // an earlier message.
                try
                {
                    if (Common.Cmd != null)
                    {
                        Common.Cmd.Dispose();
                        Common.Cmd = null;
                    }

                    if (dt != null)
                    {
                        dt.Dispose();
                    }

                    if (Common.Conn != null)
                    {
                        Common.Conn.Close();
                        Common.Conn = null;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// When scanning stops, unchecking the button runs the stop path of
        /// RecordButtonCheckedChanged, which flushes the queue. When scanning starts, the database
        /// configuration is reloaded and checked again.
        /// </summary>
        private void Fm_ScannerStateChanged(object sender, FreqMgrCollapsiblePanel.ScannerStateChangedEventArgs e)
        {
            if (!e.IsScanning)
            {
                recordButton.Checked = false;
                return;
            }

            Common.GetDatabaseConfig();
            CheckDb();
        }

        /// <summary>
        /// Unchecking stops the timer and, if the worker is idle, starts one last drain so queued
        /// records are still written. Because recording is now off, that drain's completion does
        /// not rearm the timer.
        /// </summary>
        private void RecordButtonCheckedChanged(object sender, EventArgs e)
        {
            if (!recordButton.Checked)
            {
                _queueTimer.Stop();
                if (!_queueMgr.IsBusy)
                {
                    _queueMgr.RunWorkerAsync(_activities);
                }
                Shared.ChangeColors(Controls);
                recordingIndicator.Visible = false;
                recordButton.Text = "Start Recording";
                return;
            }

            try
            {
                if (ParentForm == null)
                {
                    return;
                }

                // The frequency manager panel is located by control name anywhere under the host
                // form. Anything other than exactly one match disables the panel.
                var findResult = ParentForm.Controls.Find("FreqMgrCollapsiblePanel", true);
                if (findResult.Length == 1)
                {
                    var fm = (FreqMgrCollapsiblePanel) findResult[0];
                    // Each handler is removed before it is added, so toggling recording repeatedly
                    // never attaches the same handler twice.
                    fm.FrequencyActivity -= Fm_FrequencyActivity;
                    fm.FrequencyActivity += Fm_FrequencyActivity;
                    fm.ScannerStateChanged -= Fm_ScannerStateChanged;
                    fm.ScannerStateChanged += Fm_ScannerStateChanged;
                    recordButton.Text = "Start Recording";
                    if (!Shared.ThemeIsDark)
                    {
                        recordButton.BackColor = Shared.ThemeGrayColor;
                    }
                    // Elapsed, and so the worker's progress and completion, run on the panel's
                    // thread.
                    _queueTimer.SynchronizingObject = this;
                    _queueTimer.Elapsed -= QueueTimerElapsed;
                    _queueTimer.Elapsed += QueueTimerElapsed;
                    _queueMgr.WorkerReportsProgress = true;
                    _queueMgr.ProgressChanged -= QueueMgrProgressChanged;
                    _queueMgr.ProgressChanged += QueueMgrProgressChanged;
                    _queueMgr.WorkerSupportsCancellation = true;
                    _queueMgr.DoWork -= QueueMgrDoWork;
                    _queueMgr.DoWork += QueueMgrDoWork;
                    _queueMgr.RunWorkerCompleted -= QueueMgrRunWorkerCompleted;
                    _queueMgr.RunWorkerCompleted += QueueMgrRunWorkerCompleted;
                }
                else
                {
                    recordingIndicator.Visible = false;
                    recordButton.Text = "Start Recording";
                    MessageBox.Show("The Frequency Manager + Scanner plugin could not be found.  Scanner Metrics will be disabled.", "ᶠᵐˢ Scanner Metrics Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    groupMetrics.Enabled = false;
                    groupReports.Enabled = false;
                    groupUtilities.Enabled = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), "ᶠᵐˢ Scanner Metrics Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The processed counter restarts at zero for each recording session. The queue depth
            // label is not reset.
            nbrProcessed.Text = "0";

            _queueTimer.Start();
            recordButton.Text = "Stop Recording";

            Shared.ChangeColors(Controls);
            recordingIndicator.Visible = true;
        }

        /// <summary>
        /// Runs on the UI thread after the user confirms with OK. It removes every row but keeps
        /// the Data table, so recording can continue without CheckDb having to recreate it.
        /// </summary>
        private void DeleteButtonClick(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you SURE you want to delete all Scanner Metrics data?", "Delete All Data", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) !=
                DialogResult.OK)
            {
                return;
            }

            if (Common.Conn == null)
            {
                Common.Conn = Common.GetSqlConnection();
            }
            Common.Cmd = new SQLiteCommand("delete from Data", Common.Conn);
            Common.Cmd.ExecuteNonQuery();
            MessageBox.Show("All data has been deleted", "Finished", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ReportButtonClick(object sender, EventArgs e)
        {
            Form reportForm = new Form();
            // The case numbers follow the order in which the constructor added the report names.
            switch (reportDropDown.SelectedIndex)
            {
                case 0:
                    reportForm = new ReportBusiestFreqsByCount(_pfIcon);
                    break;
                case 1:
                    reportForm = new ReportBusiestFreqsByDuration(_pfIcon);
                    reportForm.Show();
                    break;
                case 2:
                    reportForm = new ReportBusiestTimesForFreq(_pfIcon);
                    reportForm.Show();
                    break;
            }
            // Theme colours are applied to the report's controls before showing it.
            Shared.ChangeColors(reportForm.Controls);
            reportForm.Show();
        }

        /// <summary>
        /// Reacts only to the host's ThemeIsDark property. The value is copied into Shared so that
        /// Shared.ChangeColors and the record button's grey background in light theme use it.
        /// </summary>
        private void ControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ThemeIsDark")
            {
                return;
            }

            Shared.ThemeIsDark = _controlInterface.ThemeIsDark;
            Shared.ChangeColors(Controls);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        // ReSharper disable FieldCanBeMadeReadOnly.Local
        // ReSharper disable MemberCanBePrivate.Local
        private IContainer components;
        private GroupBox groupMetrics;
        private PictureBox recordingIndicator;
        private Label label1;
        /// <summary>
        /// A CheckBox drawn as a button. Its Checked state is the recording on or off switch, and
        /// its CheckedChanged drives RecordButtonCheckedChanged.
        /// </summary>
        private CheckBox recordButton;
        /// <summary>
        /// Shows the number of records waiting. Its text is parsed back as a plain integer in
        /// QueueMgrProgressChanged.
        /// </summary>
        private Label queueDepth;
        private GroupBox groupReports;
        private Label label2;
        private ComboBox reportDropDown;
        private Button reportButton;
        private GroupBox groupUtilities;
        private Button deleteButton;
        /// <summary>
        /// Counts rows written this session. It is reset to "0" whenever recording starts.
        /// </summary>
        private Label nbrProcessed;
        private Label label3;
        // ReSharper restore MemberCanBePrivate.Local
        // ReSharper restore FieldCanBeMadeReadOnly.Local

        private void InitializeComponent()
        {
            groupMetrics = new GroupBox();
            nbrProcessed = new Label();
            label3 = new Label();
            recordingIndicator = new PictureBox();
            label1 = new Label();
            recordButton = new CheckBox();
            queueDepth = new Label();
            groupReports = new GroupBox();
            label2 = new Label();
            reportDropDown = new PelvaZa.Common.BorderedComboBox();
            reportButton = new Button();
            groupUtilities = new GroupBox();
            deleteButton = new Button();
            groupMetrics.SuspendLayout();
            ((ISupportInitialize) recordingIndicator).BeginInit();
            groupReports.SuspendLayout();
            groupUtilities.SuspendLayout();
            SuspendLayout();
            // 
            // groupMetrics
            // 
            groupMetrics.Controls.Add(nbrProcessed);
            groupMetrics.Controls.Add(label3);
            groupMetrics.Controls.Add(recordingIndicator);
            groupMetrics.Controls.Add(label1);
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
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(15, 120);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(155, 20);
            label3.TabIndex = 11;
            label3.Text = "Processed this Session";
            label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // recordingIndicator
            // 
            recordingIndicator.Image = Properties.Resources.squares;
            recordingIndicator.Location = new Point(187, 51);
            recordingIndicator.Margin = new Padding(4, 5, 4, 5);
            recordingIndicator.Name = "recordingIndicator";
            recordingIndicator.Size = new Size(65, 18);
            recordingIndicator.TabIndex = 10;
            recordingIndicator.TabStop = false;
            recordingIndicator.Visible = false;
            // 
            // label1
            // 
            label1.Location = new Point(15, 94);
            label1.Margin = new Padding(0);
            label1.Name = "label1";
            label1.Size = new Size(191, 20);
            label1.TabIndex = 1;
            label1.Text = "Records Waiting to Process";
            label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // recordButton
            // 
            recordButton.Appearance = Appearance.Button;
            recordButton.FlatStyle = FlatStyle.Flat;
            recordButton.Location = new Point(12, 42);
            recordButton.Margin = new Padding(0);
            recordButton.Name = "recordButton";
            recordButton.Size = new Size(145, 31);
            recordButton.TabIndex = 0;
            recordButton.Text = "Start Recording";
            recordButton.TextAlign = ContentAlignment.MiddleCenter;
            recordButton.UseVisualStyleBackColor = true;
            recordButton.CheckedChanged += RecordButtonCheckedChanged;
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
            groupReports.Controls.Add(label2);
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
            // label2
            // 
            label2.AutoSize = true;
            label2.FlatStyle = FlatStyle.Flat;
            label2.Location = new Point(8, 31);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(109, 20);
            label2.TabIndex = 0;
            label2.Text = "Select a report:";
            // 
            // reportDropDown
            // 
            reportDropDown.BackColor = SystemColors.Control;
            reportDropDown.FlatStyle = FlatStyle.Flat;
            reportDropDown.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            reportDropDown.FormattingEnabled = true;
            reportDropDown.Location = new Point(12, 65);
            reportDropDown.Margin = new Padding(4, 4, 4, 4);
            reportDropDown.Name = "reportDropDown";
            reportDropDown.Size = new Size(239, 25);
            reportDropDown.TabIndex = 1;
            // 
            // reportButton
            // 
            reportButton.FlatStyle = FlatStyle.Flat;
            reportButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            reportButton.Location = new Point(61, 113);
            reportButton.Margin = new Padding(0);
            reportButton.Name = "reportButton";
            reportButton.Size = new Size(145, 31);
            reportButton.TabIndex = 2;
            reportButton.Text = "Run Report";
            reportButton.UseVisualStyleBackColor = true;
            reportButton.Click += ReportButtonClick;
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
            deleteButton.Size = new Size(145, 31);
            deleteButton.TabIndex = 0;
            deleteButton.Text = "Delete All Data";
            deleteButton.UseVisualStyleBackColor = true;
            deleteButton.Click += DeleteButtonClick;
            // 
            // ScannerMetricsCollapsiblePanel
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = SystemColors.Control;
            Controls.Add(groupUtilities);
            Controls.Add(groupReports);
            Controls.Add(groupMetrics);
            Margin = new Padding(0);
            Name = "ScannerMetricsCollapsiblePanel";
            Size = new Size(277, 461);
            groupMetrics.ResumeLayout(false);
            groupMetrics.PerformLayout();
            ((ISupportInitialize) recordingIndicator).EndInit();
            groupReports.ResumeLayout(false);
            groupReports.PerformLayout();
            groupUtilities.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
