/*
 * Lists frequencies from the Data table ranked by reception count or by total seconds. RunReport
 * runs once at construction and again each time the session checkbox changes. Each run replaces
 * the grid's DataSource with a freshly filled table. It uses the shared Common.ReadOnlyConn, which
 * is created on first use and left open.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;

namespace PelvaZa.ScannerMetrics
{
    /// <summary>
    /// The busiest frequencies in ScannerMetrics.db: by number of receptions, or by their total
    /// duration in seconds. "This session only" keeps to what was recorded since recording
    /// started.
    /// </summary>
    internal sealed class Reports : Form
    {
        private readonly DateTime _sessionStart;
        private readonly Common.Reports _report;
        private readonly DataGridView grid = new() { Name = "grid", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        private readonly CheckBox sessionOnly = new() { Name = "sessionOnly", Text = "This session only", Dock = DockStyle.Top };

        internal Reports(Icon icon, DateTime sessionStart, ISharpControl control, Common.Reports report)
        {
            Icon = icon;
            _sessionStart = sessionStart;
            _report = report;
            Text = report == Common.Reports.Count ? "ᶠᵐˢ Busiest Frequencies By Count" : "ᶠᵐˢ Busiest Frequencies By Duration";
            Size = new Size(420, 500);
            Controls.Add(grid);
            Controls.Add(sessionOnly);
            sessionOnly.CheckedChanged += (s, e) => RunReport();
            RunReport();
        }

        private void RunReport()
        {
            // Count mode counts rows per frequency. Duration mode sums Seconds and rounds to one
            // decimal, so 2.34 and 1.5 show as 3.8.
            var measure = _report == Common.Reports.Count ? "count(*) as Receptions" : "round(sum(Seconds), 1) as Seconds";
            Common.ReadOnlyConn ??= Common.GetReadOnlySqlConnection();
            // Ordering by column 2 descending puts the busiest frequency first. Ties are broken by
            // ascending frequency.
            using (var cmd = new SQLiteCommand($"select Frequency, {measure} from Data where Start >= @start group by Frequency order by 2 desc, Frequency", Common.ReadOnlyConn))
            using (var adapter = new SQLiteDataAdapter(cmd))
            {
                // When checked, only rows whose Start is at or after the session start are kept.
                // The session start is passed in the sortable "s" format so it compares as text.
                cmd.Parameters.AddWithValue("@start", sessionOnly.Checked ? _sessionStart.ToString("s") : string.Empty);
                var table = new DataTable();
                adapter.Fill(table);
                grid.DataSource = table;
            }
        }
    }
}
