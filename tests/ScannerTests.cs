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
        private static readonly string CarrierFile = Path.Combine(Path.GetDirectoryName(typeof(SDRSharp.MainForm).Assembly.Location), "carriers.txt");

        internal static void Carriers(params string[] lines)
        {
            File.WriteAllLines(CarrierFile, lines);
            // The host reads the file again when its time stamp changes.
            File.SetLastWriteTimeUtc(CarrierFile, DateTime.UtcNow.AddSeconds(lines.Length + new Random().Next(1, 1000)));
        }

        /// <summary>A host with the Frequency Manager, set to scan 145-146 MHz in 12.5 kHz steps for -50 dB.</summary>
        internal static (Host, FreqMgrPanel) Scanner(params string[] settings)
        {
            Host.Reset(new[] { "ScanLowerFreq", "145000000", "ScanUpperFreq", "146000000", "ScanMinimumDb", "-50", "ScanSecDelay", "1", "ScanRadioSettleMs", "50" }.Concat(settings).ToArray());
            var plugin = new FreqMgrPlugin();
            var host = new Host(plugin);
            host.Window.StepSize = 12_500;
            host.Window.SetFrequency(145_000_000, true);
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
                panel.DecisionEvent += (s, e) => { lock (decisions) decisions.Add(e); };
                panel.ScannerStateChanged += (s, e) => states.Add(e.IsScanning);
                host.Window.TuningStyle = TuningStyle.Sticky;
                host.Window.TuningLimit = 0.3f;

                Scan(panel);
                Assert.True(Host.Pump(() => host.Window.Frequency == 145_500_000));
                // The reception starts with a decision naming what is on the frequency.
                Assert.True(Host.Pump(() => { lock (decisions) return decisions.Any(d => d.Decision == Shared.UnidText); }));
                var ended = DateTime.Now;
                Carriers();
                Assert.True(Host.Pump(() => host.Window.Frequency != 145_500_000, 5000));
                Assert.True(DateTime.Now - ended > TimeSpan.FromSeconds(0.9), "resumed before the delay");

                Scan(panel);
                Assert.Equal(TuningStyle.Sticky, host.Window.TuningStyle);
                Assert.Equal(0.3f, host.Window.TuningLimit);
                Assert.Equal(new[] { true, false }, states);
                lock (decisions) Assert.Contains(decisions, d => d.Freq == 145_500_000);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }
    }
}
