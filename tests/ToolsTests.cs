/*
 * Drives the Groups, Protocols and Services editors from the Frequency Manager panel's Tools menu
 * the way a user would, then checks the database and the panel's group list. InEditor opens an
 * editor, hands its grid and backing DataTable to the test's steps, and waits for the editor to
 * close. AddRow and DeleteRow act on the grid through Host.On or Host.Post.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using Xunit;

namespace PelvaZa.Tests
{
    /// <summary>The Tools menu's editors of groups, protocols and services.</summary>
    public class ToolsTests
    {
        /// <summary>Opens the editor from the Tools menu, runs the steps on its grid's table, and closes it.</summary>
        private static void InEditor<T>(FreqMgrPanel panel, string menu, Action<T, DataGridView, DataTable> steps) where T : Form
        {
            // The click opens the editor, and Host.Open<T> then fetches the form of that type.
            Host.Field<ToolStripMenuItem>(panel, menu).PerformClick();
            var form = Host.Open<T>();
            Host.Pump();
            var dgv = Host.Field<DataGridView>(form, "dgv");
            steps(form, dgv, Host.Field<DataTable>(form, "_dataTable"));
            // The close request goes through Host.On. Pump's predicate then waits until no form of
            // type T is open, and the assertion fails if the editor stays open.
            Host.On(form, form.Close);
            Assert.True(Host.Pump(() => !Application.OpenForms.OfType<T>().Any()));
        }

        /// <summary>Types the name into the grid's new row and presses Return, as a user adds one.</summary>
        private static void AddRow(Form form, DataGridView dgv, string name) => Host.On(form, () =>
        {
            // The last grid row is the blank new row, so editing its Name cell adds a record.
            dgv.CurrentCell = dgv.Rows[dgv.Rows.Count - 1].Cells["Name"];
            dgv.BeginEdit(true);
            dgv.EditingControl.Text = name;
            // ProcessEnterKey is called to commit the edit as the Return key does, rather than
            // writing the table directly.
            Host.Call(dgv, "ProcessEnterKey", Keys.Enter);
        });

        /// <summary>Deletes the named row with the Delete key, as a user does in the grid.</summary>
        private static void DeleteRow(Form form, DataGridView dgv, string name)
        {
            Host.On(form, () =>
            {
                // First throws when no row has the name, so a wrong name fails the test instead of
                // deleting another row.
                var row = dgv.Rows.Cast<DataGridViewRow>().First(r => Equals(r.Cells["Name"].Value, name));
                // With the selection cleared first, only the named row is selected when Delete is
                // pressed.
                dgv.ClearSelection();
                dgv.CurrentCell = row.Cells["Name"];
                row.Selected = true;
            });
            // The count is captured before the key is posted. Pump then waits until the grid has
            // fewer rows than this count.
            var rows = dgv.Rows.Count;
            Host.Post(form, () => Host.Call(dgv, "OnKeyDown", new KeyEventArgs(Keys.Delete)));
            Assert.True(Host.Pump(() => dgv.Rows.Count < rows));
        }

        [Fact]
        public void GroupsAreAddedRenamedAndDeletedWithTheirLinks()
        {
            BrowseTests.Stations();
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                var groupList = Host.Find<ComboBox>(panel, "groupList");
                InEditor<Groups>(panel, "menuGroups", (form, dgv, table) =>
                {
                    AddRow(form, dgv, "Air");
                    AddRow(form, dgv, "Ham");
                    // An edit of the blank last row that types nothing, ended as Close takes the
                    // focus, adds no name.
                    Host.On(form, () =>
                    {
                        dgv.CurrentCell = dgv.Rows[dgv.Rows.Count - 1].Cells["Name"];
                        dgv.BeginEdit(true);
                        Host.Find<Button>(form, "closeButton").Focus();
                    });
                });
                Assert.Contains("Air", GroupNames(groupList));
                // Links Air to frequency record 1, so deleting Air must also remove this link; the
                // zero count below checks that.
                Host.Sql("insert into GroupFreq (GroupId, FreqId) select Id, 1 from Groups where Name = 'Air'");

                InEditor<Groups>(panel, "menuGroups", (form, dgv, table) =>
                {
                    // The rename is written straight into the DataTable, not typed into the grid.
                    Host.On(form, () => table.Select("Name = 'Ham'")[0]["Name"] = "Amateur");
                    DeleteRow(form, dgv, "Air");
                });
                // The Shared.NoneText group exists besides the edited ones. With Ham renamed and
                // Air deleted, exactly two names remain.
                Assert.Equal(new[] { "Amateur", Shared.NoneText }, Host.Names("select Name from Groups order by Name"));
                Assert.Equal(0L, Host.Sql("select count(*) from GroupFreq"));
                // The panel's combo lists "All" ahead of the table's names and shows the edits
                // after the editor has closed.
                Assert.Equal(new[] { "All", "Amateur", Shared.NoneText }, GroupNames(groupList));
                // Each dialog text is cut at its first colon and only the last word before it is
                // kept. The whole test must produce exactly one dialog, a Warning.
                Assert.Equal(new[] { "Warning" }, host.Dialogs.Select(d => d.Split(':')[0].Split(' ').Last()));
            }
        }

        private static string[] GroupNames(ComboBox groupList) =>
            groupList.Items.Cast<DataRowView>().Select(r => r["Name"].ToString()).ToArray();

        [Theory]
        [InlineData("menuProtocols", "Protocol")]
        [InlineData("menuServices", "Service")]
        public void ProtocolsAndServicesAreEditedAndDeletingOneUnidentifiesItsRecords(string menu, string table)
        {
            BrowseTests.Stations();
            // Points Tower's record at ATC before the editor opens, so deleting ATC later must set
            // that field to Shared.UnidText.
            Host.Sql($"update Data set {table} = 'ATC' where Description = 'Tower'");
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                // One body serves both editors. The concrete form type still has to reach InEditor
                // so that Host.Open and the open-forms wait look for the right form.
                Action<Action<Form, DataGridView, DataTable>> edit = steps =>
                {
                    if (table == "Protocol") InEditor<Protocols>(panel, menu, (f, d, t) => steps(f, d, t));
                    else InEditor<Services>(panel, menu, (f, d, t) => steps(f, d, t));
                };
                edit((form, dgv, names) =>
                {
                    AddRow(form, dgv, "ATC");
                    AddRow(form, dgv, "Voice");
                });
                edit((form, dgv, names) =>
                {
                    Host.On(form, () => names.Select("Name = 'Voice'")[0]["Name"] = "Speech");
                    // Delete with no row selected deletes nothing.
                    Host.On(form, () =>
                    {
                        dgv.ClearSelection();
                        // This is called directly rather than through DeleteRow, because DeleteRow
                        // would wait for a row count that never drops.
                        Host.Call(dgv, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                    });
                    DeleteRow(form, dgv, "ATC");
                });
                Assert.Equal(new[] { "Speech", Shared.UnidText }, Host.Names($"select Name from {table} order by Name"));
                Assert.Equal(Shared.UnidText, Host.Sql($"select {table} from Data where Description = 'Tower'"));
                // Both editor sessions together must raise exactly one dialog.
                Assert.Single(host.Dialogs);
            }
        }
    }
}
