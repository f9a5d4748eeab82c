/*
 * Checks that the frequency entry plug-in starts showing the host's center frequency, and that its
 * set button tunes the host window to the entered center and frequency.
 */
using System.Windows.Forms;
using PelvaZa.FreqEntry;
using Xunit;

namespace PelvaZa.Tests
{
    public class FreqEntryTests
    {
        [Fact]
        public void SetFrequenciesTunesTheHost()
        {
            var plugin = new FreqEntryPlugin();
            using (var host = new Host(plugin))
            {
                var center = Host.Find<NumericUpDown>(plugin.Gui, "centerFreqNumericUpDown");
                Assert.Equal(host.Window.CenterFrequency, center.Value);

                // The values are in hertz: 145 000 000 is 145 MHz, and 145 012 500 lies 12.5 kHz
                // above it.
                center.Value = 145_000_000;
                Host.Find<NumericUpDown>(plugin.Gui, "frequencyNumericUpDown").Value = 145_012_500;
                Host.Find<Button>(plugin.Gui, "setFreqs").PerformClick();

                Assert.Equal(145_000_000, host.Window.CenterFrequency);
                Assert.Equal(145_012_500, host.Window.Frequency);
            }
        }
    }
}
