using System;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.FreqMgr;
using Xunit;

namespace PelvaZa.Tests
{
    public class BrowseTests
    {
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
            Assert.True(Host.Pump(() => panel.BrowseForm != null && panel.BrowseForm.Visible && Host.Field<DataGridView>(panel.BrowseForm, "dgv").Rows.Count > 0));
            Host.Pump();
            var browse = panel.BrowseForm;
            var dgv = Host.Field<DataGridView>(browse, "dgv");
            steps(browse, dgv);
            Host.On(browse, browse.Close);
            Host.Pump(() => !browse.Visible);
        }

        private static string[] Column(DataGridView dgv, string name) =>
            dgv.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToArray();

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
                        Host.Find<TextBox>(browse, "cityFilter").Text = "Oslo";
                        Host.Find<Button>(browse, "ApplyFilter").PerformClick();
                    });
                    Assert.Equal(new[] { "Tower", "Calling" }, Column(dgv, "Description"));
                    Host.On(browse, () =>
                    {
                        Host.Find<Button>(browse, "clearCityFilter").PerformClick();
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
                    Host.On(browse, () => Select(dgv, 1));
                    Host.On(browse, () => Host.Find<Button>(browse, "sendToRadioButton").PerformClick());
                    Assert.Equal(121_500_000, host.Window.Frequency);
                    Host.On(browse, () => Select(dgv, 0));
                    Host.On(browse, () => Host.Call(dgv, "OnDoubleClick", EventArgs.Empty));
                    Assert.Equal(118_100_000, host.Window.Frequency);

                    Host.On(browse, () => Host.Find<Button>(browse, "liveTrack").PerformClick());
                    host.Window.SetFrequency(145_500_000, false);
                    Host.Pump();
                    Assert.Equal("Calling", dgv.SelectedRows.Cast<DataGridViewRow>().Single().Cells["Description"].Value);
                });
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }
    }
}
