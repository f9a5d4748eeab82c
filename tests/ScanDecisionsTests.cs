/*
 * Drives the scan decisions panel beside the frequency manager against one carrier and reads its
 * results through the panel's list view. It checks that decisions show while scanning and that the
 * carrier's lines follow a divider row. It also checks that Copy writes one text line per row,
 * that the font buttons move the size one point at a time, and that Erase empties the list. After
 * the host is disposed, the saved font size is checked and then read back under a culture that
 * writes a decimal comma.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using ScanDecisionsPlugin = PelvaZa.ScannerDecisions.ScanDecisionsPlugin;
using Xunit;

namespace PelvaZa.Tests
{
    public class ScanDecisionsTests
    {
        [Fact]
        public void TheScannersDecisionsAreListedLiveThenErasedCopiedAndResized()
        {
            // The carrier at 145.5 MHz at -30 lies above the -50 dB minimum set next, so the
            // scanner has something to stop on.
            ScannerTests.Carriers("145500000 -30");
            Host.Reset("ScanLowerFreq", "145000000", "ScanUpperFreq", "146000000", "ScanMinimumDb", "-50", "ScanSnapToStepSize", "True");
            var freqMgr = new FreqMgrPlugin();
            var decisions = new ScanDecisionsPlugin();
            float size;
            using (var host = new Host(freqMgr, decisions))
            {
                // With 12.5 kHz steps and snapping on, 145,500,000 lies on the grid, 40 steps
                // above the 145 MHz lower edge.
                host.Window.StepSize = 12_500;
                var lv = Host.Find<ListView>(decisions.Gui, "lv");
                Host.Pump(milliseconds: 3500);
                // The list has room for several of its lines in the host's panel column.
                Assert.True(lv.ClientSize.Height > 5 * lv.Font.Height, $"list height {lv.ClientSize.Height}");
                ScannerTests.Scan((FreqMgrPanel)freqMgr.Gui);
                // Waits until some row's fourth column (SubItems[3]) holds the unidentified text,
                // so at least one decision has been listed.
                Assert.True(Host.Pump(() => lv.Items.Cast<ListViewItem>().Any(i => i.SubItems[3].Text == Shared.UnidText)));
                // While all the lines fit, the list shows them from its first.
                Assert.True(lv.Items.Count < 5 && lv.TopItem == lv.Items[0], $"{lv.Items.Count} lines, the first shown {lv.TopItem?.Index}");
                // A second Scan click stops the scanner, and the rows checked next are those of
                // the run just ended.
                ScannerTests.Scan((FreqMgrPanel)freqMgr.Gui);
                Host.Pump();
                var rows = lv.Items.Cast<ListViewItem>().ToList();
                // Around the carrier the rows read: a row tagged divider, the tuned line with the
                // frequency in column 1 and its level in column 3, then an unidentified line whose
                // frequency cell is blank.
                var first = rows.FindIndex(i => i.SubItems[1].Text == "145,500,000");
                Assert.Equal("divider", rows[first - 1].Tag);
                Assert.Equal("-30dBFS tuned", rows[first].SubItems[3].Text);
                Assert.Equal(Shared.UnidText, rows[first + 1].SubItems[3].Text);
                Assert.Equal("", rows[first + 1].SubItems[1].Text);

                Host.Find<Button>(decisions.Gui, "decisionsCopyButton").PerformClick();
                // Carriage returns and trailing spaces are trimmed so column padding doesn't
                // matter; the copied lines match the rows index for index, with one more element
                // at the end.
                var copied = Clipboard.GetText().Split('\n').Select(l => l.TrimEnd('\r', ' ')).ToList();
                Assert.Equal(rows.Count, copied.Count - 1);
                // The divider row copies as 80 em dashes.
                Assert.Equal(new string('—', 80), copied[first - 1]);
                Assert.Equal("145,500,000 -30dBFS tuned", copied[first].Trim());

                size = lv.Font.Size;
                Host.Find<Button>(decisions.Gui, "fontLarger").PerformClick();
                Host.Find<Button>(decisions.Gui, "fontLarger").PerformClick();
                Host.Find<Button>(decisions.Gui, "fontSmaller").PerformClick();
                // Two steps up and one down leave a net gain of one point, for example 8.25 to
                // 9.25.
                Assert.Equal(size + 1, lv.Font.Size);

                Host.Find<Button>(decisions.Gui, "decisionsEraseButton").PerformClick();
                Assert.Empty(lv.Items);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }

            // The size left by the buttons is found saved under ScanDecisionsFontSize once the
            // host is gone; the float is cast to decimal for the comparison.
            Assert.Equal((decimal)size + 1, FmsConfig.GetDecimalSetting("ScanDecisionsFontSize", 0));
            // A saved size with a fraction, as from a default of 8.25, is read back alike where the
            // culture writes a decimal comma.
            FmsConfig.SaveSetting("ScanDecisionsFontSize", 9.25m);
            var culture = CultureInfo.CurrentCulture;
            // The culture is restored in finally, so later tests keep their own.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var again = new ScanDecisionsPlugin();
                using (new Host(again))
                {
                    Assert.Equal(9.25f, Host.Find<ListView>(again.Gui, "lv").Font.Size);
                    Assert.Equal(9.25m, FmsConfig.GetDecimalSetting("ScanDecisionsFontSize", 0));
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
