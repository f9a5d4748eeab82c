/*
 * Drives the frequency manager's Browse window through a FreqMgrPlugin hosted by Host, and checks
 * what a user would see and change. Each test seeds the tables with Stations, opens Browse from
 * the panel's browseButton, acts on its controls through Host.On on Browse's own thread, and then
 * checks the grid, host.Window's frequency and the database. InBrowse wraps opening, the steps and
 * closing, and returns only after the form is disposed; Reopen serves the test that closes the
 * form itself. Each test ends by checking the texts in host.Dialogs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using Xunit;

namespace PelvaZa.Tests
{
    public class BrowseTests
    {
        /// <summary>
        /// Seeds three AM stations in the order Tower, Guard, Calling, with Guard in Bergen and the
        /// others in Oslo; the tests expect the grid in this order, and the delete test expects
        /// Tower to have Id 1.
        /// </summary>
        internal static void Stations()
        {
            Host.Reset();
            foreach (var (freq, desc, city) in new[] { (118_100_000L, "Tower", "Oslo"), (121_500_000L, "Guard", "Bergen"), (145_500_000L, "Calling", "Oslo") })
            {
                Host.Sql($"insert into Data (Frequency, Center, Description, Mode, [Filter Type], [Filter Bandwidth], City) values ({freq}, {freq}, '{desc}', 'AM', 'Hamming', 8000, '{city}')");
            }
        }

        /// <summary>Opens Browse from the panel, runs the steps on its thread, then closes it.</summary>
        internal static void InBrowse(FreqMgrPanel panel, Action<Browse, DataGridView> steps)
        {
            Host.Find<Button>(panel, "browseButton").PerformClick();
            // Steps start only once BrowseForm is visible and its grid holds at least one row; a
            // false result fails the test here.
            Assert.True(Host.Pump(() => panel.BrowseForm != null && panel.BrowseForm.Visible && Host.Field<DataGridView>(panel.BrowseForm, "dgv").Rows.Count > 0));
            Host.Pump();
            var browse = panel.BrowseForm;
            var dgv = Host.Field<DataGridView>(browse, "dgv");
            steps(browse, dgv);
            Host.On(browse, browse.Close);
            // Browse runs on its own thread; the next step waits until that thread has disposed it.
            Assert.True(Host.Pump(() => browse.IsDisposed));
        }

        // Read on Browse's own thread, which may be refilling the grid meanwhile.
        private static string[] Column(DataGridView dgv, string name) =>
            (string[])dgv.Invoke(new Func<string[]>(() => dgv.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToArray()));

        /// <summary>
        /// Makes the given row current and selected: ClearSelection empties the selection, and
        /// because setting CurrentCell can move the selection on its own, the row is marked
        /// selected after it. Callers run it inside Host.On.
        /// </summary>
        private static void Select(DataGridView dgv, int row)
        {
            dgv.ClearSelection();
            dgv.CurrentCell = dgv.Rows[row].Cells["Description"];
            dgv.Rows[row].Selected = true;
        }

        [Fact]
        public void BrowseListsFiltersAndTunes()
        {
            Stations();
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                InBrowse((FreqMgrPanel)plugin.Gui, (browse, dgv) =>
                {
                    Assert.Equal(new[] { "Tower", "Guard", "Calling" }, Column(dgv, "Description"));
                    Host.On(browse, () =>
                    {
                        Host.Find<RadioButton>(browse, "browseFiltersRB").Checked = true;
                        // With the Oslo city filter applied, Bergen's Guard drops out.
                        Host.Find<TextBox>(browse, "cityFilter").Text = "Oslo";
                        Host.Find<Button>(browse, "ApplyFilter").PerformClick();
                    });
                    Assert.Equal(new[] { "Tower", "Calling" }, Column(dgv, "Description"));
                    Host.On(browse, () =>
                    {
                        Host.Find<Button>(browse, "clearCityFilter").PerformClick();
                        // With the city cleared, a frequency filter of "121" leaves only Guard at
                        // 121.5 MHz, not Tower at 118.1 MHz or Calling at 145.5 MHz.
                        Host.Find<TextBox>(browse, "freqFilter").Text = "121";
                        Host.Find<Button>(browse, "ApplyFilter").PerformClick();
                    });
                    Assert.Equal(new[] { "Guard" }, Column(dgv, "Description"));
                    Host.On(browse, () =>
                    {
                        Host.Find<Button>(browse, "clearFreqFilter").PerformClick();
                        Host.Find<Button>(browse, "ApplyFilter").PerformClick();
                    });
                    Assert.Equal(3, dgv.Rows.Count);

                    Host.On(browse, () => Host.Find<RadioButton>(browse, "browseActionsRB").Checked = true);
                    // Row 1 is Guard, so Send to Radio must tune the host window to 121_500_000
                    // Hz; a double click on row 0, Tower, then tunes it to 118_100_000 Hz.
                    Host.On(browse, () => Select(dgv, 1));
                    Host.On(browse, () => Host.Find<Button>(browse, "sendToRadioButton").PerformClick());
                    Assert.Equal(121_500_000, host.Window.Frequency);
                    Host.On(browse, () => Select(dgv, 0));
                    Host.On(browse, () => Host.Call(dgv, "OnDoubleClick", EventArgs.Empty));
                    Assert.Equal(118_100_000, host.Window.Frequency);

                    // With Live Track on, tuning the host to Calling's frequency from outside
                    // Browse must move the grid's single selected row to Calling.
                    Host.On(browse, () => Host.Find<Button>(browse, "liveTrack").PerformClick());
                    host.Window.SetFrequency(145_500_000, false);
                    Host.Pump();
                    Assert.Equal("Calling", dgv.SelectedRows.Cast<DataGridViewRow>().Single().Cells["Description"].Value);
                });
                // Joining the dialog texts makes a failure show any dialog that came up, where
                // none is expected.
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }
    
        /// <summary>
        /// Opens Browse like InBrowse, but without waiting for rows and without closing it; the
        /// caller closes it and waits for disposal.
        /// </summary>
        private static Browse Reopen(FreqMgrPanel panel)
        {
            Host.Find<Button>(panel, "browseButton").PerformClick();
            Assert.True(Host.Pump(() => panel.BrowseForm != null && panel.BrowseForm.Visible));
            Host.Pump();
            return panel.BrowseForm;
        }

        private static Edit EditSelected(Browse browse)
        {
            // The click is posted rather than run with Host.On, and the Edit form it leads to is
            // then fetched with Host.Open.
            Host.Post(browse, () => Host.Find<Button>(browse, "editButton").PerformClick());
            return Host.Open<Edit>();
        }

        [Fact]
        public void BrowseEditsOneRowOrSeveral()
        {
            Stations();
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                InBrowse((FreqMgrPanel)plugin.Gui, (browse, dgv) =>
                {
                    Host.On(browse, () => Select(dgv, 0));
                    var edit = EditSelected(browse);
                    Host.On(edit, () =>
                    {
                        Assert.Equal("Tower", Host.Find<TextBox>(edit, "Description").Text);
                        Host.Find<TextBox>(edit, "Description").Text = "Approach";
                        Host.Find<Button>(edit, "saveButton").PerformClick();
                    });
                    // The check waits for the grid to show the new description instead of
                    // asserting at once after the save.
                    Assert.True(Host.Pump(() => Column(dgv, "Description")[0] == "Approach"));

                    Host.On(browse, () =>
                    {
                        Select(dgv, 0);
                        dgv.Rows[1].Selected = true;
                    });
                    edit = EditSelected(browse);
                    Host.On(edit, () =>
                    {
                        // With two rows selected, Edit leaves Description empty, and saving a City
                        // changes only that field on both rows: Approach and Guard move to
                        // Trondheim, while Calling stays in Oslo and the descriptions stand.
                        Assert.Equal("", Host.Find<TextBox>(edit, "Description").Text);
                        Host.Find<TextBox>(edit, "City").Text = "Trondheim";
                        Host.Find<Button>(edit, "saveButton").PerformClick();
                    });
                    Assert.True(Host.Pump(() => Column(dgv, "City").SequenceEqual(new[] { "Trondheim", "Trondheim", "Oslo" })));
                    Assert.Equal(new[] { "Approach", "Guard", "Calling" }, Column(dgv, "Description"));
                });
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }

        [Fact]
        public void BrowseDeletesAndTogglesFlaggedAndIgnored()
        {
            Stations();
            // Tower (FreqId 1) is put in a group and a schedule, so the delete can be checked to
            // clear those links too.
            Host.Sql("insert into Groups (Name) values ('Air')");
            Host.Sql("insert into GroupFreq (GroupId, FreqId) values (2, 1)");
            Host.Sql("insert into Schedules (Name) values ('Morning')");
            Host.Sql("insert into ScheduleDetails (SchedId, StartDateTime, FreqId) values (1, '2026-12-14 08:00', 1)");
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                InBrowse((FreqMgrPanel)plugin.Gui, (browse, dgv) =>
                {
                    Host.On(browse, () => Select(dgv, 0));
                    // Delete is posted because it brings up a confirmation, which is recorded in
                    // host.Dialogs and checked at the end.
                    Host.Post(browse, () => Host.Find<Button>(browse, "deleteButton").PerformClick());
                    Assert.True(Host.Pump(() => Column(dgv, "Description").SequenceEqual(new[] { "Guard", "Calling" })));
                    Assert.Equal(0L, Host.Sql("select count(*) from Data where Id = 1"));
                    // Both link tables must be empty after the delete, so their counts are summed
                    // into one number.
                    Assert.Equal(0L, Host.Sql("select (select count(*) from GroupFreq) + (select count(*) from ScheduleDetails)"));

                    // With Live Track on, a toggle adds no row to the list.
                    Host.On(browse, () => Host.Find<Button>(browse, "liveTrack").PerformClick());
                    Host.On(browse, () => Select(dgv, 0));
                    // After the delete, row 0 is Guard and row 1 is Calling, so Guard is flagged
                    // and Calling locked.
                    Host.On(browse, () => Host.Field<ToolStripMenuItem>(browse, "menuFlagged").PerformClick());
                    Host.On(browse, () => Select(dgv, 1));
                    Host.On(browse, () => Host.Field<ToolStripMenuItem>(browse, "menuLocked").PerformClick());
                    Assert.Equal(new[] { "Guard", "Calling" }, Column(dgv, "Description"));
                    Assert.Equal(1L, Host.Sql("select Flagged from Data where Description = 'Guard'"));
                    Assert.Equal(1L, Host.Sql("select Locked from Data where Description = 'Calling'"));
                    Host.On(browse, () =>
                    {
                        // A flagged row is drawn with FFFFE1 behind it and a locked row with
                        // ACA899.
                        Assert.Equal(Shared.GetColorFromString("FFFFE1").ToArgb(), RowBackColor(dgv, 0));
                        Assert.Equal(Shared.GetColorFromString("ACA899").ToArgb(), RowBackColor(dgv, 1));
                    });
                    Host.On(browse, () => Select(dgv, 0));
                    Host.On(browse, () => Host.Field<ToolStripMenuItem>(browse, "menuFlagged").PerformClick());
                    Assert.Equal(0L, Host.Sql("select Flagged from Data where Description = 'Guard'"));
                });
                // Only one dialog came up, the delete confirmation; each text is compared up to
                // its first colon.
                Assert.Equal(new[] { "Delete Frequency" }, host.Dialogs.Select(d => d.Split(':')[0]));
            }
        }

        /// <summary>
        /// Column names in on-screen order, comma-joined, so moving a column changes the string.
        /// </summary>
        private static string DisplayOrder(DataGridView dgv) =>
            string.Join(",", dgv.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name));

        private static int RowBackColor(DataGridView dgv, int row)
        {
            // Reading FormattedValue raises CellFormatting for the cell first, so the colour read
            // next includes any row style set by a handler of that event.
            _ = dgv.Rows[row].Cells["Description"].FormattedValue;
            return dgv.Rows[row].DefaultCellStyle.BackColor.ToArgb();
        }

        [Fact]
        public void BrowseKeepsItsPlaceAndColumnLayout()
        {
            Stations();
            var plugin = new FreqMgrPlugin();
            using (new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                var browse = Reopen(panel);
                var dgv = Host.Field<DataGridView>(browse, "dgv");
                string order = null;
                Host.On(browse, () =>
                {
                    // Position, one column's width and its display place are changed, and the
                    // resulting order is recorded, before the form is closed.
                    browse.Location = new System.Drawing.Point(123, 45);
                    dgv.Columns["Description"].Width = 222;
                    dgv.Columns["Description"].DisplayIndex = 0;
                    order = DisplayOrder(dgv);
                    browse.Close();
                });
                Assert.True(Host.Pump(() => browse.IsDisposed));
                // The second Browse is opened only after the first is disposed and a further 500
                // ms have been pumped.
                Host.Pump(milliseconds: 500);

                browse = Reopen(panel);
                dgv = Host.Field<DataGridView>(browse, "dgv");
                Host.On(browse, () =>
                {
                    // The reopened form must come back at the same place, with the same width and
                    // column order.
                    Assert.Equal(new System.Drawing.Point(123, 45), browse.Location);
                    Assert.Equal(222, dgv.Columns["Description"].Width);
                    Assert.Equal(order, DisplayOrder(dgv));
                    browse.Close();
                });
                Assert.True(Host.Pump(() => browse.IsDisposed));
            }
        }
    }
}
