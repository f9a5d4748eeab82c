/*
 * Exercises the frequency manager panel's presets, copy and paste buttons and key shortcuts. The
 * tests call the protected click and key handlers of the labels and the host window by reflection.
 * Each test resets the settings, opens a host window with a fresh plug-in and checks the window's
 * frequency after each action. The preset test then opens a second window to check the presets
 * read back at start.
 */
using System.Linq;
using System.Windows.Forms;
using PelvaZa.Common;
using PelvaZa.FreqMgr;
using Xunit;

namespace PelvaZa.Tests
{
    /// <summary>The Frequency Manager panel's presets, clipboard buttons and keys.</summary>
    public class PanelTests
    {
        /// <summary>
        /// Raises OnMouseClick on the label's owning thread with one click at (0, 0); a right click
        /// opens the menu whose Set and Clear items act on that label.
        /// </summary>
        private static void Click(Control label, MouseButtons button) =>
            Host.On(label, () => Host.Call(label, "OnMouseClick", new MouseEventArgs(button, 1, 0, 0, 0)));

        [Fact]
        public void PresetsAreSetRecalledAndCleared()
        {
            Host.Reset();
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                var preset1 = Host.Find<Label>(panel, "preset1");
                var preset2 = Host.Find<Label>(panel, "preset2");
                // Preset 1 gets 2.4 GHz, a value above int's range, and preset 2 gets 433.92 MHz;
                // F1 and F2 recall them, as the later keys show.
                host.Window.SetFrequency(2_400_000_000, true);
                Click(preset1, MouseButtons.Right);
                Host.Field<ToolStripMenuItem>(panel, "menuSet").PerformClick();
                host.Window.SetFrequency(433_920_000, true);
                Click(preset2, MouseButtons.Right);
                Host.Field<ToolStripMenuItem>(panel, "menuSet").PerformClick();

                Click(preset1, MouseButtons.Left);
                Assert.Equal(2_400_000_000, host.Window.Frequency);
                Host.Call(host.Window, "OnKeyDown", new KeyEventArgs(Keys.F2));
                Assert.Equal(433_920_000, host.Window.Frequency);

                // After clearing, a left click on preset 1 no longer tunes, so the frequency stays
                // at the 433 920 000 from F2.
                Click(preset1, MouseButtons.Right);
                Host.Field<ToolStripMenuItem>(panel, "menuClear").PerformClick();
                Click(preset1, MouseButtons.Left);
                Assert.Equal(433_920_000, host.Window.Frequency);
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }

            // A new start reads the presets back: F1 stays cleared, F2 still tunes.
            plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                Host.Call(host.Window, "OnKeyDown", new KeyEventArgs(Keys.F1));
                // F1 stays cleared, so the frequency must remain at 101 500 000, the value this
                // assertion expects a new window to start on.
                Assert.Equal(101_500_000, host.Window.Frequency);
                Host.Call(host.Window, "OnKeyDown", new KeyEventArgs(Keys.F2));
                Assert.Equal(433_920_000, host.Window.Frequency);
            }
        }

        [Fact]
        public void CopyAndPasteTheFrequency()
        {
            Host.Reset();
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                var panel = (FreqMgrPanel)plugin.Gui;
                host.Window.SetFrequency(145_500_000, true);
                Host.Find<Button>(panel, "copyFreq").PerformClick();
                // The frequency is copied as whole hertz with no separators.
                Assert.Equal("145500000", Clipboard.GetText());

                // Text in megahertz with a decimal point, 433.92, must tune to 433 920 000 Hz; the
                // pump allows for tuning that finishes after the click returns.
                Clipboard.SetText("433.92");
                Host.Find<Button>(panel, "pasteFreq").PerformClick();
                Assert.True(Host.Pump(() => host.Window.Frequency == 433_920_000));
            }
        }

        [Fact]
        public void KeysSnapToTheStepAndShowTheInformation()
        {
            Host.Reset();
            var plugin = new FreqMgrPlugin();
            using (var host = new Host(plugin))
            {
                // With a 12.5 kHz step, 145 010 000 is off the grid: it lies between 11 600 and 11
                // 601 steps, so PageUp must snap to 145 012 500 and PageDown to 145 000 000.
                host.Window.StepSize = 12_500;
                host.Window.SetFrequency(145_010_000, true);
                Host.Call(host.Window, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Alt | Keys.PageUp));
                Assert.Equal(145_012_500, host.Window.Frequency);
                host.Window.SetFrequency(145_010_000, true);
                Host.Call(host.Window, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Alt | Keys.PageDown));
                Assert.Equal(145_000_000, host.Window.Frequency);

                Host.Call(host.Window, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Alt | Keys.I));
                // The information is shown in the _appInfo tooltip, and its private tooltip_window
                // control holds the text on screen.
                var window = Host.Field<Control>(Host.Field<ToolTip>(plugin.Gui, "_appInfo"), "tooltip_window");
                Assert.Contains("Database: " + Shared.DbFileName, window.Text);
                Assert.Contains("Database Version: 1", window.Text);
            }
        }
    }
}
