/*
 * Tests the scheduler plugin alongside the frequency manager on the stations that
 * BrowseTests.Stations sets up. Forms are driven by registering a handler with Host.WhenOpen
 * before the click that opens them; the handler fills in the form and presses its button, and
 * Choose wraps this for Manage Schedules. One test creates, reopens, renames, deletes and chooses
 * schedules, then checks the stored rows and the panel. The other runs a schedule and checks the
 * tuning, the panel's labels and the log file the run writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using PelvaZa.Scheduler;
using SDRSharp.Radio;
using Xunit;

namespace PelvaZa.Tests
{
    public class SchedulerTests
    {
        /// <summary>Chooses the named schedule in Manage Schedules, as the panel's Manage button opens it.</summary>
        private static void Choose(SchedulerPlugin scheduler, string name)
        {
            Host.WhenOpen<Manage>(manage =>
            {
                var list = Host.Find<ListBox>(manage, "schedules");
                list.SelectedIndex = list.FindStringExact(name);
                Host.Find<Button>(manage, "chooseButton").PerformClick();
            });
            // The Manage button opens the form that the handler above works.
            Host.Find<Button>(scheduler.Gui, "buttonMaintain").PerformClick();
        }

        [Fact]
        public void SchedulesAreCreatedEditedRenamedDeletedAndChosen()
        {
            BrowseTests.Stations();
            var scheduler = new SchedulerPlugin();
            using (var host = new Host(new FreqMgrPlugin(), scheduler))
            {
                // Tomorrow at 07:30, so both rows lie in the future.
                var at = DateTime.Today.AddDays(1).AddHours(7).AddMinutes(30);
                Host.WhenOpen<AddEdit>(addEdit =>
                {
                    var dgv = Host.Find<DataGridView>(addEdit, "dgv");
                    Host.Find<TextBox>(addEdit, "scheduleName").Text = "Morning";
                    // Each row is typed into the grid's new row, cell by cell; its frequency is picked
                    // from the cell's list, first in the first row and last in the second.
                    foreach (var (when, station) in new[] { (at, "121,500,000  Guard"), (at.AddMinutes(1), "145,500,000  Calling") })
                    {
                        // The grid's last row is its new row.
                        var row = dgv.Rows.Count - 1;
                        var cells = new[] { ("Date", when.ToShortDateString()), ("Time", when.ToString("HH:mm")), ("Frequency", station) };
                        // The first row is filled in reverse (Frequency, Time, Date) and the
                        // second in order, so both orders of entry are covered.
                        foreach (var (column, text) in when == at ? Enumerable.Reverse(cells) : cells)
                        {
                            dgv.CurrentCell = dgv.Rows[row].Cells[column];
                            dgv.BeginEdit(true);
                            // The Frequency cell edits through a combo box; the other cells take
                            // typed text.
                            if (dgv.EditingControl is ComboBox list) list.SelectedIndex = list.FindStringExact(text);
                            else dgv.EditingControl.Text = text;
                            dgv.EndEdit();
                            Application.DoEvents(); // the pause a user makes between two cells
                        }
                    }
                    Host.Find<Button>(addEdit, "buttonSave").PerformClick();
                });
                Host.WhenOpen<Manage>(manage =>
                {
                    // New opens AddEdit, which the first handler fills in as "Morning".
                    Host.Find<Button>(manage, "newButton").PerformClick();
                    var list = Host.Find<ListBox>(manage, "schedules");
                    list.SelectedIndex = list.FindStringExact("Morning");
                    // Opened again, the rows show their stations, and Save stores them unchanged.
                    Host.WhenOpen<AddEdit>(addEdit =>
                    {
                        var dgv = Host.Find<DataGridView>(addEdit, "dgv");
                        Assert.Equal("145,500,000  Calling", dgv.Rows[1].Cells["Frequency"].FormattedValue);
                        // A click on Save takes the focus from the grid, which ends its edit.
                        var save = Host.Find<Button>(addEdit, "buttonSave");
                        save.Focus();
                        save.PerformClick();
                    });
                    Host.Find<Button>(manage, "editButton").PerformClick();
                    Host.Find<TextBox>(manage, "nameBox").Text = "Early";
                    Host.Find<Button>(manage, "renameButton").PerformClick();
                    Host.Sql("insert into Schedules (Name) values ('Spare')");
                    list.SelectedIndex = list.FindStringExact("Early");
                    // Renames a second time with the box still holding "Early"; the one Warning
                    // asserted at the end is the only dialog the whole sequence shows.
                    Host.Find<Button>(manage, "renameButton").PerformClick();
                    list.SelectedIndex = list.FindStringExact("Spare");
                    Host.Find<Button>(manage, "deleteButton").PerformClick();
                    list.SelectedIndex = list.FindStringExact("Early");
                    Host.Find<Button>(manage, "chooseButton").PerformClick();
                });
                // This click opens Manage, which sets off every handler registered above in turn.
                Host.Find<Button>(scheduler.Gui, "buttonMaintain").PerformClick();

                Assert.Equal(new[] { "Early" }, Host.Names("select Name from Schedules"));
                // Seconds are stored as 00; FreqIds 2 and 3 are the seeded Ids of Guard and
                // Calling.
                Assert.Equal(new[] { $"{at:yyyy-MM-dd HH:mm:00} 2", $"{at.AddMinutes(1):yyyy-MM-dd HH:mm:00} 3" }, Host.Names("select StartDateTime || ' ' || FreqId from ScheduleDetails order by Id"));
                // The label shows the chosen name in quotes, and Run is enabled.
                Assert.Equal("'Early'", Host.Find<Label>(scheduler.Gui, "labelSelectedSched").Text);
                Assert.True(Host.Find<Button>(scheduler.Gui, "buttonRun").Enabled);
                Assert.Equal(new[] { "Warning" }, host.Dialogs.Select(d => d.Split(':')[0].Split(' ').Last()));
            }
        }

        [Fact]
        public void ARunTunesAtEachDueTimeAndStopGivesTheTuningBack()
        {
            BrowseTests.Stations();
            var now = DateTime.Now;
            // Yesterday's dates: with Ignore Dates only the times count, so the first row is due
            // this minute and the second the next.
            foreach (var (minutes, freqId) in new[] { (0, 3), (1, 2) })
            {
                // The rows name SchedId 1, the Id that "Daily", inserted next, is expected to get;
                // FreqId 3 is due now and FreqId 2 a minute later.
                Host.Sql($"insert into ScheduleDetails (SchedId, StartDateTime, FreqId) values (1, '{now.AddDays(-1).AddMinutes(minutes):yyyy-MM-dd HH:mm:00}', {freqId})");
            }
            Host.Sql("insert into Schedules (Name) values ('Daily')");
            var scheduler = new SchedulerPlugin();
            using (var host = new Host(new FreqMgrPlugin(), scheduler))
            {
                host.Window.StartRadio();
                host.Window.TuningStyle = TuningStyle.Sticky;
                host.Window.TuningLimit = 0.3f;
                var panel = scheduler.Gui;
                Host.Find<CheckBox>(panel, "checkBoxLogActivities").Checked = true;
                Choose(scheduler, "Daily");

                // Without Ignore Dates every row lies in the past.
                Host.Find<Button>(panel, "buttonRun").PerformClick();
                // Without Ignore Dates, the run is refused with a message that mentions a time
                // machine.
                Assert.True(Host.Pump(() => host.Dialogs.Any(d => d.Contains("time machine"))));
                Host.Find<CheckBox>(panel, "checkBoxIgnoreDates").Checked = true;
                Host.Find<Button>(panel, "buttonRun").PerformClick();

                Assert.True(Host.Pump(() => host.Window.Frequency == 145_500_000));
                // 145.5 MHz is tuned first, and the next event shown is 121.5 MHz.
                Assert.True(Host.Pump(() => Host.Find<Label>(panel, "labelNextEvent").Text.Contains("121,500,000")));
                // During the run the tuning style is CenterMarker; Stop restores Sticky with its
                // 0.3 limit.
                Assert.Equal(TuningStyle.CenterMarker, host.Window.TuningStyle);
                Assert.Equal("Stop the Schedule", Host.Find<Button>(panel, "buttonRun").Text);
                Host.Find<Button>(panel, "buttonRun").PerformClick();
                Host.Pump();
                Assert.Equal(TuningStyle.Sticky, host.Window.TuningStyle);
                Assert.Equal(0.3f, host.Window.TuningLimit);
                Assert.Equal("Run the selected Schedule", Host.Find<Button>(panel, "buttonRun").Text);
                // The time machine message is the only dialog.
                Assert.Single(host.Dialogs);
            }

            // The newest file in the log folder under the database path is the one this run wrote.
            var log = Directory.GetFiles(Path.Combine(Shared.DatabasePath, "PelvaZa.Scheduler.Logs")).OrderBy(File.GetLastWriteTime).Last();
            var lines = File.ReadAllText(log);
            Assert.Contains("Started Schedule 'Daily'", lines);
            Assert.Contains("Tuned to 145,500,000  Calling", lines);
            Assert.Contains("Schedule 'Daily' ended", lines);
        }
    }
}
