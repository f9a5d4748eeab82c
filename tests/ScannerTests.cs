/*
 * Tests the frequency manager's scanner through the host window, supplying carriers by rewriting a
 * carriers file next to the host's assembly. Scanner resets the settings to a 145–146 MHz range
 * with a -50 dB minimum, a 1-second resume delay and a 50 ms settle time. It then builds a host
 * with the plugin at 145 MHz in 12.5 kHz steps and appends every DecisionEvent to _decisions.
 * Received polls that list under the same lock the handler takes. The tests cover range and group
 * scans; hold, skip, flag and lock-out; logging of new frequencies; preference changes; and the
 * benchmark. Carriers and Scan are internal static, so the other test classes reuse them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using SDRSharp.Radio;
using Xunit;

namespace PelvaZa.Tests
{
    /// <summary>The Frequency Manager's scanner, with carriers given to the host stand-in.</summary>
    public class ScannerTests
    {
        /// <summary>
        /// The file sits in the directory of the assembly that defines MainForm.
        /// </summary>
        private static readonly string CarrierFile = Path.Combine(Path.GetDirectoryName(typeof(SDRSharp.MainForm).Assembly.Location), "carriers.txt");

        internal static void Carriers(params string[] lines)
        {
            // Each line gives a frequency in Hz and a level, such as "145500000 -30"; called with
            // no arguments, it writes an empty file, which leaves no carriers.
            File.WriteAllLines(CarrierFile, lines);
            // The host reads the file again when its time stamp changes.
            File.SetLastWriteTimeUtc(CarrierFile, DateTime.UtcNow.AddSeconds(lines.Length + new Random().Next(1, 1000)));
        }

        /// <summary>A host with the Frequency Manager, set to scan 145-146 MHz in 12.5 kHz steps for -50 dB.</summary>
        private readonly List<DecisionEventArgs> _decisions = new();

        /// <summary>Waits until the scanner has started a reception on the frequency.</summary>
        private bool Received(long frequency)
        {
            return Host.Pump(() =>
            {
                // Decisions whose text contains dBFS, such as the level line on tuning, don't
                // count as a reception.
                lock (_decisions) return _decisions.Any(d => d.Freq == frequency && !d.Decision.Contains("dBFS"));
            });
        }

        internal (Host, FreqMgrPanel) Scanner(params string[] settings)
        {
            Host.Reset(new[] { "ScanLowerFreq", "145000000", "ScanUpperFreq", "146000000", "ScanMinimumDb", "-50", "ScanSecDelay", "1", "ScanRadioSettleMs", "50" }.Concat(settings).ToArray());
            var plugin = new FreqMgrPlugin();
            var host = new Host(plugin);
            host.Window.StepSize = 12_500;
            // Starts at the lower edge of the range.
            host.Window.SetFrequency(145_000_000, true);
            ((FreqMgrPanel)plugin.Gui).DecisionEvent += (s, e) => { lock (_decisions) _decisions.Add(e); };
            return (host, (FreqMgrPanel)plugin.Gui);
        }

        internal static void Scan(FreqMgrPanel panel) => Host.Find<Button>(panel, "scanButton").PerformClick();

        [Fact]
        public void ARangeScanStopsOnACarrierWaitsAndGoesOnThenStops()
        {
            Carriers("145500000 -30");
            var (host, panel) = Scanner("ScanSnapToStepSize", "True");
            using (host)
            {
                var decisions = new List<DecisionEventArgs>();
                var states = new List<bool>();
                var activity = new List<FreqMgrPanel.FrequencyActivityEventArgs>();
                panel.FrequencyActivity += (s, e) => { lock (activity) activity.Add(e); };
                panel.DecisionEvent += (s, e) => { lock (decisions) decisions.Add(e); };
                panel.ScannerStateChanged += (s, e) => states.Add(e.IsScanning);
                host.Window.TuningStyle = TuningStyle.Sticky;
                // A non-default style and limit, so that the checks after the stop show the
                // scanner gives them back.
                host.Window.TuningLimit = 0.3f;

                Scan(panel);
                Assert.True(Host.Pump(() => host.Window.Frequency == 145_500_000));
                Assert.True(Received(145_500_000));
                var ended = DateTime.Now;
                Carriers();
                Assert.True(Host.Pump(() => host.Window.Frequency != 145_500_000, 5000));
                // The resume must take longer than 0.9 seconds, the 1-second ScanSecDelay less a
                // margin for timing.
                Assert.True(DateTime.Now - ended > TimeSpan.FromSeconds(0.9), "resumed before the delay");

                Scan(panel);
                Assert.Equal(TuningStyle.Sticky, host.Window.TuningStyle);
                Assert.Equal(0.3f, host.Window.TuningLimit);
                // Exactly one start and one stop were reported.
                Assert.Equal(new[] { true, false }, states);
                lock (decisions) Assert.Contains(decisions, d => d.Freq == 145_500_000 && d.NewFreq);
                // The reception on the carrier ended with "Timed out", at a strength no weaker
                // than the -50 minimum.
                lock (activity) Assert.Contains(activity, a => a.Frequency == 145_500_000 && a.LogReason == "Timed out" && a.ActualSignalStrength >= -50);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }
    
        private static List<long> Tuned(Host host)
        {
            var tuned = new List<long>();
            // The list is locked because the handler and the asserts share it.
            host.Window.PropertyChanged += (s, e) => { if (e.PropertyName == "Frequency") lock (tuned) tuned.Add(host.Window.Frequency); };
            return tuned;
        }

        [Fact]
        public void AGroupScanVisitsTheGroupsFrequenciesButNotIgnoredOnes()
        {
            Carriers("118100000 -30", "121500000 -30");
            var (host, panel) = Scanner();
            using (host)
            {
                // Three stations in group 2: 118.1 and 119.0 MHz unlocked, and 121.5 MHz locked;
                // only 118.1 and 121.5 MHz have carriers.
                foreach (var (freq, locked) in new[] { (118_100_000L, 0), (119_000_000L, 0), (121_500_000L, 1) })
                {
                    Host.Sql($"insert into Data (Frequency, Center, Description, Mode, [Filter Bandwidth], Locked) values ({freq}, {freq}, 'Air {freq}', 'AM', 10000, {locked})");
                    // Links the station just inserted, found as the largest Id, to group 2.
                    Host.Sql("insert into GroupFreq (GroupId, FreqId) select 2, max(Id) from Data");
                }
                Host.Sql("insert into Groups (Id, Name) values (2, 'Air')");
                var groupList = Host.Find<ComboBox>(panel, "groupList");
                // LoadScanGroupList runs after the group row exists, so the list can offer "Air".
                Host.Call(panel, "LoadScanGroupList");
                Host.Find<RadioButton>(panel, "scanGroupRB").PerformClick();
                // The group list shows inside the panel, where a user can pick from it.
                Assert.True(panel.ClientRectangle.Contains(panel.RectangleToClient(groupList.RectangleToScreen(groupList.ClientRectangle))));
                groupList.SelectedIndex = groupList.FindStringExact("Air");
                // The picked group is kept for the next start.
                Assert.Equal("Air", FmsConfig.GetStringSetting("ScanSelectedGroup", null));
                var tuned = Tuned(host);

                Scan(panel);
                Assert.True(Host.Pump(() => host.Window.Frequency == 118_100_000));
                Host.Pump(milliseconds: 1500);
                // After 1.5 seconds the scanner is still held on 118.1 MHz while its carrier
                // lasts.
                Assert.Equal(118_100_000, host.Window.Frequency);
                Carriers();
                // After the carrier goes, 119.0 MHz is visited and 118.1 MHz is tuned again, so
                // the scan has gone round the group.
                Assert.True(Host.Pump(() => { lock (tuned) return tuned.Contains(119_000_000) && tuned.Count(f => f == 118_100_000) > 1; }));
                Scan(panel);
                // 121.5 MHz was never tuned even though it had a carrier, because it is locked.
                lock (tuned) Assert.DoesNotContain(121_500_000, tuned);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }

        [Fact]
        public void HoldSkipFlagAndIgnoreWhileScanning()
        {
            Carriers("145500000 -30", "145800000 -30");
            var (host, panel) = Scanner("ScanSnapToStepSize", "True");
            using (host)
            {
                var hold = Host.Find<Button>(panel, "scanHoldButton");
                // A refused range leaves the scanner as it was before the start.
                var (lower, upper) = (Host.Find<NumericUpDown>(panel, "scanLowerFreqNud"), Host.Find<NumericUpDown>(panel, "scanUpperFreqNud"));
                (lower.Value, upper.Value) = (145_500_000, 144_900_000);
                Scan(panel);
                Assert.Contains("Lower Frequency must be less than Upper Frequency", Assert.Single(host.Dialogs));
                Assert.True(Host.Find<Panel>(panel, "scanTargetPanel").Enabled);
                (lower.Value, upper.Value) = (145_000_000, 146_000_000);
                Scan(panel);
                Assert.True(Received(145_500_000));
                hold.PerformClick();
                Assert.Equal("Rls", hold.Text);
                Carriers("145800000 -30");
                Host.Pump(milliseconds: 2500);
                // While held, the scanner stays on 145.5 MHz for 2.5 seconds even though only
                // 145.8 MHz carries a signal.
                Assert.Equal(145_500_000, host.Window.Frequency);
                hold.PerformClick();
                Assert.True(Host.Pump(() => hold.Text == "Hold"));
                // After release the button reads Hold again and the scanner moves on to 145.8 MHz.
                Assert.True(Received(145_800_000));

                Host.Find<Button>(panel, "scanFlagButton").PerformClick();
                // Flagged and Locked are joined as text: "10" means flagged and not locked, and
                // after lock-out "01" means the reverse.
                Assert.True(Host.Pump(() => Host.Names("select Flagged || Locked from Data where Frequency = 145800000").SequenceEqual(new[] { "10" }), 5000));
                Host.Find<Button>(panel, "scanLockOutButton").PerformClick();
                Assert.True(Host.Pump(() => host.Window.Frequency != 145_800_000));
                Assert.True(Host.Pump(() => Host.Names("select Flagged || Locked from Data where Frequency = 145800000").SequenceEqual(new[] { "01" }), 5000));

                // Skip leaves a carrier that is still there; the ignored frequency is passed over.
                Carriers();
                Host.Pump(milliseconds: 1500);
                // Clearing after the quiet 1.5 seconds leaves only the decisions from this last
                // part for the checks below.
                lock (_decisions) _decisions.Clear();
                Carriers("145500000 -30", "145800000 -30");
                Assert.True(Received(145_500_000));
                Host.Find<Button>(panel, "scanSkipButton").PerformClick();
                // Skip moves off 145.5 MHz within 2 seconds while its carrier is still present.
                Assert.True(Host.Pump(() => host.Window.Frequency != 145_500_000, 2000));
                Host.Pump(milliseconds: 2000);
                Scan(panel);
                lock (_decisions)
                {
                    Assert.Contains(_decisions, d => d.Decision == "Skip button clicked");
                    Assert.Contains(_decisions, d => d.Freq == 145_800_000 && d.Decision.EndsWith("freq is Ignored"));
                    // 145.8 MHz is reported as Ignored and never starts a reception.
                    Assert.DoesNotContain(_decisions, d => d.Freq == 145_800_000 && !d.Decision.Contains("dBFS"));
                }
            }
        }

        [Fact]
        public void NewFrequenciesAreLoggedAndStoredOnesMarkedHeard()
        {
            Carriers("145500000 -30", "145800000 -30");
            var (host, panel) = Scanner("ScanSnapToStepSize", "True", "ScanLogNewFreqs", "True", "ScanUpdateDateTime", "True");
            using (host)
            {
                Host.Sql("insert into Data (Frequency, Center, Description, Mode, [Filter Bandwidth]) values (145800000, 145800000, 'Repeater', 'WFM', 12500)");
                // Reloading the station table makes the stored 145.8 MHz station known to the
                // scanner, while 145.5 MHz stays unstored.
                Host.Call(panel, "LoadStationTable");
                Scan(panel);
                Assert.True(Received(145_500_000));
                Carriers("145800000 -30");
                Assert.True(Received(145_800_000));
                // The stored station's Heard count reaches 1.
                Assert.True(Host.Pump(() => (long)Host.Sql("select Heard from Data where Description = 'Repeater'") == 1, 6000));
                Scan(panel);
                Host.Pump(milliseconds: 500);
                Assert.NotEqual("", Host.Sql("select Date from Data where Description = 'Repeater'"));
                // The unstored 145.5 MHz is added as a new row with its Source and a Heard count
                // of 1.
                Assert.Equal(new[] { "PelvaZa 1" }, Host.Names("select Source || ' ' || Heard from Data where Frequency = 145500000"));
                // Two rows in all: the stored station gained no duplicate.
                Assert.Equal(2L, Host.Sql("select count(*) from Data"));
            }
        }

        [Fact]
        public void ScannerPreferencesTakeEffectWhenSet()
        {
            Carriers("145500000 -30");
            var (host, panel) = Scanner();
            using (host)
            {
                var decisions = new List<string>();
                var muted = false;
                panel.DecisionEvent += (s, e) => { lock (decisions) decisions.Add(e.Decision); };
                host.Window.PropertyChanged += (s, e) => muted |= e.PropertyName == "AudioIsMuted" && host.Window.AudioIsMuted;
                // The handler is registered before the menu click that opens Preferences, fills in
                // the settings and presses OK.
                Host.WhenOpen<Preferences>(prefs =>
                {
                    prefs.ConfigData.ScanEnableAudioMute = true;
                    prefs.ConfigData.ScanEnableWatchdog = true;
                    prefs.ConfigData.ScanWatchdogSkipSeconds = 1;
                    prefs.ConfigData.ScanSnapToStepSize = true;
                    Host.Find<Button>(prefs, "okButton").PerformClick();
                });
                Host.Field<ToolStripMenuItem>(panel, "menuPreferences").PerformClick();

                Scan(panel);
                Assert.True(Host.Pump(() => host.Window.Frequency == 145_500_000));
                Assert.True(Host.Pump(() => { lock (decisions) return decisions.Contains("Watchdog timed out; scanning resumes"); }));
                Scan(panel);
                Assert.True(muted);
                // Audio was muted at some point during the scan and is unmuted again after the
                // stop.
                Assert.False(host.Window.AudioIsMuted);

                Host.WhenOpen<Preferences>(prefs =>
                {
                    prefs.ConfigData.ScanEnableWatchdog = false;
                    // The second round turns the watchdog off and the cutoff on, also at 1 second.
                    prefs.ConfigData.ScanEnableCutoff = true;
                    prefs.ConfigData.ScanCutoffSkipSeconds = 1;
                    Host.Find<Button>(prefs, "okButton").PerformClick();
                });
                Host.Field<ToolStripMenuItem>(panel, "menuPreferences").PerformClick();
                Scan(panel);
                Assert.True(Host.Pump(() => { lock (decisions) return decisions.Contains("Cutoff timed out; scanning resumes"); }));
                Scan(panel);
                // Only the first round produced a watchdog decision.
                lock (decisions) Assert.Single(decisions, d => d.StartsWith("Watchdog"));
            }
        }

        [Fact]
        public void TheBenchmarkReportsTheScanningSpeed()
        {
            Carriers();
            var (host, panel) = Scanner("ScanEnableBenchmark", "True");
            using (host)
            {
                // Cancelling the benchmark's question leaves the scanner as it was.
                host.Refuse = true;
                Scan(panel);
                host.Refuse = false;
                // The button, target panel and Preferences menu are all as they were before the
                // start.
                Assert.Equal("Scan", Host.Find<Button>(panel, "scanButton").Text);
                Assert.True(Host.Find<Control>(panel, "scanTargetPanel").Enabled);
                Assert.True(Host.Field<ToolStripMenuItem>(panel, "menuPreferences").Enabled);

                Scan(panel);
                // Three dialogs in all, allowing up to 40 seconds; the third reports the speed,
                // and the clipboard then holds a positive whole number.
                Assert.True(Host.Pump(() => host.Dialogs.Count == 3, 40000));
                Assert.Contains("Frequencies scanned per second", host.Dialogs[2]);
                Assert.True(long.Parse(Clipboard.GetText()) > 0);
            }
        }
    }
}
