/*
 * Tests the scanner metrics plugin's SQLite store in four ways: recording receptions while the
 * frequency manager scans, three reports over seeded rows, rebuilding a database that lacks its
 * Data table, and deleting all data. Reset disposes and clears the static connections before
 * clearing settings, so each test gets a new database. MetricsSql runs one scalar query on a
 * connection of its own, which lets tests seed and inspect the metrics database outside the
 * plugin. Seed creates the schema through the panel's CheckDb, then inserts five rows from which
 * the report test's expected counts, sums and buckets are derived.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using PelvaZa.FreqMgr;
using PelvaZa.ScannerMetrics;
using Xunit;
using MetricsCommon = PelvaZa.ScannerMetrics.Common;

namespace PelvaZa.Tests
{
    public class ScannerMetricsTests
    {
        /// <summary>Fresh databases; the metrics keep their connections in statics, so those are dropped too.</summary>
        private static void Reset(params string[] settings)
        {
            MetricsCommon.Conn?.Dispose();
            MetricsCommon.ReadOnlyConn?.Dispose();
            // Both are cleared after disposing, so the next test starts with neither connection.
            MetricsCommon.Conn = MetricsCommon.ReadOnlyConn = null;
            Host.Reset(settings);
        }

        private static object MetricsSql(string sql)
        {
            using (var conn = new SQLiteConnection(MetricsCommon.DbConnString))
            {
                conn.Open();
                // Returns the first column of the first row; an insert returns no row, which Seed
                // ignores, and count(*) comes back as a long, hence the 0L in the asserts.
                return new SQLiteCommand(sql, conn).ExecuteScalar();
            }
        }

        [Fact]
        public void RecordingWritesEachReceptionUntilTheScannerStops()
        {
            ScannerTests.Carriers("145500000 -30");
            Reset("ScanLowerFreq", "145000000", "ScanUpperFreq", "146000000", "ScanMinimumDb", "-50", "ScanSecDelay", "1", "ScanSnapToStepSize", "True");
            var freqMgr = new FreqMgrPlugin();
            var metrics = new ScannerMetricsPlugin();
            using (var host = new Host(freqMgr, metrics))
            {
                host.Window.StepSize = 12_500;
                var record = Host.Find<Button>(metrics.Gui, "recordButton");
                // Recording is switched on before the scan starts, so the first reception is
                // captured.
                record.PerformClick();
                Assert.Equal("Stop Recording", record.Text);
                ScannerTests.Scan((FreqMgrPanel)freqMgr.Gui);
                Assert.True(Host.Pump(() => host.Window.Frequency == 145_500_000));
                Host.Pump(milliseconds: 1000);
                // After a second on the carrier, the carrier is removed so the reception ends; the
                // nbrProcessed label then reaches 1, with up to 12 seconds allowed.
                ScannerTests.Carriers();
                Assert.True(Host.Pump(() => Host.Find<Label>(metrics.Gui, "nbrProcessed").Text == "1", 12000));
                // The frequency is stored as text with thousands separators, not as a number.
                Assert.Equal("145,500,000", MetricsSql("select Frequency from Data"));
                Assert.True(Convert.ToDouble(MetricsSql("select Seconds from Data")) >= 0);

                ScannerTests.Scan((FreqMgrPanel)freqMgr.Gui);
                // Stopping the scanner returns the record button to Start Recording without a
                // click; the two clicks that follow show it still toggles by hand.
                Assert.True(Host.Pump(() => record.Text == "Start Recording"));
                record.PerformClick();
                Assert.Equal("Stop Recording", record.Text);
                record.PerformClick();
                Assert.Equal("Start Recording", record.Text);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }

        private static void Seed()
        {
            Reset();
            MetricsCommon.GetDatabaseConfig();
            // CheckDb is called through Host.Call with the type rather than an instance, and it
            // builds the Data table before the inserts below.
            Host.Call(typeof(ScannerMetricsPanel), "CheckDb");
            // Four 5-second receptions on 145.5 MHz at 10:01, 10:20, 10:55 and 11:05 and one
            // 60-second reception on 118.1 MHz at 10:30; Start equals End, so only Seconds carries
            // the duration.
            foreach (var (freq, start, seconds) in new[]
                     {
                         ("145,500,000", "2026-12-14T10:01:00", 5), ("145,500,000", "2026-12-14T10:20:00", 5),
                         ("145,500,000", "2026-12-14T10:55:00", 5), ("145,500,000", "2026-12-14T11:05:00", 5),
                         ("118,100,000", "2026-12-14T10:30:00", 60)
                     })
            {
                MetricsSql($"insert into Data (Frequency, Start, End, Seconds) values ('{freq}', '{start}', '{start}', {seconds})");
            }
        }

        /// <summary>
        /// Picks the report by its index in the drop-down, opens it, takes the DataTable bound to
        /// its grid and closes the form again.
        /// </summary>
        private static DataTable Report(ScannerMetricsPlugin metrics, int index)
        {
            var panel = metrics.Gui;
            Host.Field<ComboBox>(panel, "reportDropDown").SelectedIndex = index;
            Host.Find<Button>(panel, "reportButton").PerformClick();
            var report = Host.Open<Reports>();
            var table = (DataTable)Host.Find<DataGridView>(report, "grid").DataSource;
            report.Close();
            return table;
        }

        [Fact]
        public void TheThreeReportsComputeFromTheRecordedData()
        {
            Seed();
            var metrics = new ScannerMetricsPlugin();
            using (var host = new Host(new FreqMgrPlugin(), metrics))
            {
                var byCount = Report(metrics, 0);
                // By count, most first: 4 receptions on 145.5 MHz, then 1 on 118.1 MHz.
                Assert.Equal(new[] { "145,500,000 4", "118,100,000 1" }, byCount.Rows.Cast<DataRow>().Select(r => $"{r[0]} {r[1]}"));
                var byDuration = Report(metrics, 1);
                // By duration, largest first: 60 seconds on 118.1 MHz against 4 × 5 = 20 on 145.5
                // MHz.
                Assert.Equal(new[] { "118,100,000 60", "145,500,000 20" }, byDuration.Rows.Cast<DataRow>().Select(r => $"{r[0]} {r[1]}"));

                Host.Field<ComboBox>(metrics.Gui, "reportDropDown").SelectedIndex = 2;
                Host.Find<Button>(metrics.Gui, "reportButton").PerformClick();
                var times = Host.Open<ReportBusiestTimesForFreq>();
                Host.Find<TextBox>(times, "frequency").Text = "145,500,000";
                Host.Find<DateTimePicker>(times, "startDate").Value = new DateTime(2026, 12, 14);
                Host.Find<DateTimePicker>(times, "startTime").Value = new DateTime(2026, 12, 14, 0, 0, 0);
                Host.Find<DateTimePicker>(times, "endDate").Value = new DateTime(2026, 12, 14);
                Host.Find<DateTimePicker>(times, "endTime").Value = new DateTime(2026, 12, 14, 23, 59, 0);
                Host.Find<NumericUpDown>(times, "resolution").Value = 30;
                Host.Find<Button>(times, "buttonRun").PerformClick();
                var points = Host.Find<Chart>(times, "chart1").Series[0].Points;
                // At 30 minutes, 10:01 and 10:20 share a bucket (count 2), while 10:55 and 11:05
                // each stand alone; the 118.1 MHz row at 10:30 is left out by the frequency box.
                Assert.Equal(new[] { "10:01 2", "10:55 1", "11:05 1" }, points.Select(p => $"{p.AxisLabel} {p.YValues[0]}"));
                // Five-minute buckets late in one hour stay apart from those early in the next.
                Host.Find<NumericUpDown>(times, "resolution").Value = 5;
                Host.Find<Button>(times, "buttonRun").PerformClick();
                points = Host.Find<Chart>(times, "chart1").Series[0].Points;
                // At 5 minutes every reception is its own bucket, count 1.
                Assert.Equal(new[] { "10:01 1", "10:20 1", "10:55 1", "11:05 1" }, points.Select(p => $"{p.AxisLabel} {p.YValues[0]}"));

                // Cleared first, so ContainsImage proves the copy button put the chart there.
                Clipboard.Clear();
                Host.Find<Button>(times, "copyToClipboard").PerformClick();
                Assert.True(Clipboard.ContainsImage());
                times.Close();
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }

        [Fact]
        public void ADamagedDatabaseIsMadeAnewWhenTheUserAgrees()
        {
            Reset();
            MetricsCommon.GetDatabaseConfig();
            // The database now holds only an unrelated table, so the plugin finds no Data table
            // when it starts.
            MetricsSql("create table Other (Id INTEGER)");
            using (var host = new Host(new ScannerMetricsPlugin()))
            {
                // An empty but present Data table shows the database was made anew after the
                // question.
                Assert.Equal(0L, MetricsSql("select count(*) from Data"));
                // The question is the only message: no error follows the user's Yes.
                Assert.Contains("damaged", Assert.Single(host.Dialogs));
            }
        }

        [Fact]
        public void DeleteAllDataEmptiesTheTableAndDisablesTheReports()
        {
            Seed();
            var metrics = new ScannerMetricsPlugin();
            using (var host = new Host(metrics))
            {
                Host.Find<Button>(metrics.Gui, "deleteButton").PerformClick();
                Assert.Equal(0L, MetricsSql("select count(*) from Data"));
                Assert.False(Host.Find<GroupBox>(metrics.Gui, "groupReports").Enabled);
                // Each dialog is classed by the last word before its first colon: first the Delete
                // All Data question, then one information message.
                Assert.Equal(new[] { "Delete All Data", "Information" }, host.Dialogs.Select(d => d.Split(':')[0].Split(' ').Last() == "Data" ? "Delete All Data" : "Information"));
            }
        }
    }
}
