/*
 * Drives the frequency manager plug-in inside a host window. Each test resets the settings file
 * and databases, seeds rows with AddStation or plain SQL, and tunes the window. It then checks the
 * panel's current record, the database and the collected message boxes. SaveInEdit works the
 * panel's Edit form through Host.On. YellowPixels counts yellowish pixels in the top strip of the
 * spectrum to tell whether a description is drawn. The last test switches databases through the
 * modal Preferences form, which Host.WhenOpen answers from the dialog's own message loop.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using SDRSharp.PanView;
using Xunit;

namespace PelvaZa.Tests
{
    public class FreqMgrTests
    {
        /// <summary>
        /// Inserts an NFM station whose center equals its frequency and returns its Id.
        /// </summary>
        private static long AddStation(long frequency, string description)
        {
            Host.Sql($"insert into Data (Frequency, Center, Description, Mode, [Filter Type], [Filter Bandwidth]) values ({frequency}, {frequency}, '{description}', 'NFM', 'Hamming', 12500)");
            // The largest Id is the new row's Id only while nothing else inserts between these two
            // statements.
            return (long)Host.Sql("select max(Id) from Data");
        }

        [Fact]
        public void FirstStartCreatesTheDatabaseWithItsTables()
        {
            Host.Reset();
            using (var host = new Host(new FreqMgrPlugin()))
            {
                Assert.Equal("", string.Join("\n", host.Dialogs));
                Assert.True(File.Exists(Shared.DbFileName));
                // Eight named tables must exist after the first start; listing the names keeps any
                // other tables out of the count.
                Assert.Equal(8L, Host.Sql("select count(*) from sqlite_master where type = 'table' and name in " +
                                          "('Data','Groups','GroupFreq','Protocol','Service','Version','Schedules','ScheduleDetails')"));
                // Sql returns the first row's value, which must be the NoneText group created with
                // the database.
                Assert.Equal(Shared.NoneText, Host.Sql("select Name from Groups"));
            }
        }

        [Fact]
        public void TuningLooksUpTheStoredDescription()
        {
            Host.Reset();
            AddStation(145_500_000, "Calling channel");
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                host.Window.SetFrequency(145_500_000, false);
                Assert.Equal("Calling channel", panel.CurrFrequencyData.Description);
                // 12.5 kHz away from the stored station finds no record, so the description falls
                // back to UnidText.
                host.Window.SetFrequency(145_512_500, false);
                Assert.Equal(Shared.UnidText, panel.CurrFrequencyData.Description);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }

        [Fact]
        public void EditAddsAnUnstoredFrequencyWithItsGroupThenChangesIt()
        {
            Host.Reset();
            // The group is added before the plug-in starts, so it is item 0 in the Edit form's
            // group list.
            Host.Sql("insert into Groups (Name) values ('Marine')");
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                host.Window.SetFrequency(156_800_000, false);
                // The tuned frequency has no record yet, so saving adds one and links it to Marine
                // through GroupFreq.
                SaveInEdit(panel, "Channel 16", group: true);
                Assert.Equal(1L, Host.Sql("select count(*) from Data where Frequency = 156800000 and Description = 'Channel 16'"));
                Assert.Equal("Marine", Host.Sql("select g.Name from Groups g join GroupFreq f on f.GroupId = g.Id join Data d on d.Id = f.FreqId"));
                Assert.Equal("Channel 16", panel.CurrFrequencyData.Description);

                // Saving again on the same frequency must update that one record, and unchecking
                // the group must delete its GroupFreq row.
                SaveInEdit(panel, "Distress", group: false);
                Assert.Equal(1L, Host.Sql("select count(*) from Data"));
                Assert.Equal("Distress", Host.Sql("select Description from Data"));
                Assert.Equal(0L, Host.Sql("select count(*) from GroupFreq"));
                Assert.Equal("Distress", panel.CurrFrequencyData.Description);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }

        /// <summary>
        /// A null group leaves the group checks as the form shows them.
        /// </summary>
        private static void SaveInEdit(FreqMgrPanel panel, string description, bool? group = null)
        {
            Host.Find<Button>(panel, "editButton").PerformClick();
            // Waits for the Edit form to become visible; Single then demands that exactly one Edit
            // form is open.
            Assert.True(Host.Pump(() => Application.OpenForms.OfType<Edit>().Any(f => f.Visible)));
            var edit = Application.OpenForms.OfType<Edit>().Single();
            // The edits run on the form's owning thread through Host.On, which keeps pumping so a
            // message box opened by saving is still answered.
            Host.On(edit, () =>
            {
                Host.Find<TextBox>(edit, "Description").Text = description;
                if (group != null) Host.Find<CheckedListBox>(edit, "groups").SetItemChecked(0, group.Value);
                Host.Find<Button>(edit, "saveButton").PerformClick();
            });
            // EditForm turning null marks the form as closed after saving; the extra Pump then
            // lets the panel handle its queued messages.
            Assert.True(Host.Pump(() => panel.EditForm == null));
            Host.Pump();
        }

        [Fact]
        public void TheTunedDescriptionIsDrawnOnTheSpectrum()
        {
            // ShowSignalDesc set to True turns the drawn description on; the second host, after a
            // plain Reset, must draw no yellow.
            Host.Reset("ShowSignalDesc", "True");
            AddStation(145_500_000, "Calling channel");
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var spectrum = host.Window.Controls.OfType<SpectrumAnalyzer>().Single();
                host.Window.SetFrequency(145_500_000, false);
                Assert.True(YellowPixels(spectrum) > 0);
            }

            Host.Reset();
            AddStation(145_500_000, "Calling channel");
            using (var host = new Host(new FreqMgrPlugin()))
            {
                host.Window.SetFrequency(145_500_000, false);
                Assert.Equal(0, YellowPixels(host.Window.Controls.OfType<SpectrumAnalyzer>().Single()));
            }
        }

        /// <summary>
        /// Renders the top 30 pixel rows of the spectrum and counts strong red and green with
        /// little blue; for example (255, 255, 0) counts, while white (255, 255, 255) does not.
        /// </summary>
        private static int YellowPixels(Control spectrum)
        {
            // Pumping first lets the control repaint after the tuning.
            Host.Pump();
            using (var bitmap = new Bitmap(spectrum.Width, 30))
            {
                spectrum.DrawToBitmap(bitmap, new Rectangle(0, 0, spectrum.Width, 30));
                var count = 0;
                for (var x = 0; x < bitmap.Width; x++)
                for (var y = 0; y < bitmap.Height; y++)
                {
                    var c = bitmap.GetPixel(x, y);
                    if (c.R > 150 && c.G > 150 && c.B < 100) count++;
                }
                return count;
            }
        }

        [Fact]
        public void PreferencesAreSavedAndAnotherDatabaseIsCreatedAndUsed()
        {
            Host.Reset();
            AddStation(145_500_000, "Calling channel");
            // other.db lies in the folder whose .db files Reset deletes, so every run starts
            // without it.
            var other = Path.Combine(Shared.DatabasePath, "other.db");
            var first = Shared.DbFileName;
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                // WhenOpen is armed before the click because Preferences is modal: the click only
                // returns after the form closes, and the timer fires inside the modal loop.
                Host.WhenOpen<Preferences>(prefs =>
                {
                    prefs.ConfigData.FreqUnidText = "Nobody";
                    prefs.ConfigData.FreqCurrentDatabase = other;
                    Host.Find<Button>(prefs, "okButton").PerformClick();
                });
                Host.Field<ToolStripMenuItem>(panel, "menuPreferences").PerformClick();

                // OK must have saved both settings and created the new database file.
                Assert.Equal("Nobody", FmsConfig.GetStringSetting("UnidText", null));
                Assert.Equal(other, FmsConfig.GetStringSetting("CurrentDatabase", null));
                Assert.True(File.Exists(other));
                host.Window.SetFrequency(145_500_000, false);
                // The new database holds no station, so the description is the changed
                // unidentified text.
                Assert.Equal("Nobody", panel.CurrFrequencyData.Description);

                // The first record saved into the empty database leaves no description behind.
                SaveInEdit(panel, "Other");
                // Back on the first database, the station seeded at the start is found again.
                Host.WhenOpen<Preferences>(prefs =>
                {
                    prefs.ConfigData.FreqCurrentDatabase = first;
                    Host.Find<Button>(prefs, "okButton").PerformClick();
                });
                Host.Field<ToolStripMenuItem>(panel, "menuPreferences").PerformClick();
                Assert.Equal("Calling channel", panel.CurrFrequencyData.Description);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }
    }
}
