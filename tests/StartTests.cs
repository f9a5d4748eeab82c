/*
 * Checks start-up: plugin discovery in the test's base directory must yield exactly six display
 * names, and a Host built over them must show each plugin's Gui inside the host window without
 * raising any dialog.
 */
using System;
using System.Linq;
using SDRSharp;
using Xunit;

namespace PelvaZa.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheHostFindsInitialisesAndShowsTheSixPlugins()
        {
            Host.Reset();
            var plugins = MainForm.FindPlugins(AppDomain.CurrentDomain.BaseDirectory).ToArray();
            // Ordinal sorting gives a fixed order for the expected names, whatever order discovery
            // returns them in.
            Assert.Equal(new[] { "ᶠᵐˢ Data Tools Wizard", "ᶠᵐˢ Frequency Entry", "ᶠᵐˢ Frequency Manager+Scanner", "ᶠᵐˢ Scanner Decisions", "ᶠᵐˢ Scanner Metrics", "ᶠᵐˢ Scheduler" },
                plugins.Select(p => p.DisplayName).OrderBy(n => n, StringComparer.Ordinal));
            using (var host = new Host(plugins))
            {
                Assert.All(plugins, p => Assert.True(p.Gui.Visible && p.Gui.FindForm() == host.Window));
                // Joining the dialogs into one string puts every unexpected dialog's text in the
                // failure message.
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }
    }
}
