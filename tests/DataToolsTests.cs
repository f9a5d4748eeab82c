/*
 * Runs the data-tools import wizard end to end against a local Python sample server, which the
 * xUnit class fixture starts once and shares with every test of the class. Each test resets the
 * settings and databases and opens a host window with a fresh plug-in. It then fills in and clicks
 * the wizard through Import, and checks the Data table by SQL and the message boxes the host
 * collected. The cases cover an import with and without the user's defaults, the same rows under a
 * culture that writes a decimal comma, and a wrong or empty file ending in one error dialog and no
 * rows.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using PelvaZa.DataTools;
using Xunit;

namespace PelvaZa.Tests
{
    /// <summary>The sample list server of stubs/datasources, on a free loopback port for the tests' run.</summary>
    public sealed class ListServer : IDisposable
    {
        /// <summary>
        /// The Python process serving the sample lists; it lives as long as the fixture and is
        /// killed in Dispose.
        /// </summary>
        private readonly Process _server;

        public ListServer()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped at once so
            // the server can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The script is found by going three folders up from the test binaries' folder, so it
            // depends on that build output layout.
            var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "stubs", "datasources", "serve.py");
            _server = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            // Waits for the server's first output line before the address is handed to the tests;
            // this call blocks until the server writes something.
            _server.StandardOutput.ReadLine();
            Address = $"http://127.0.0.1:{port}/";
        }

        public string Address { get; }

        public void Dispose()
        {
            _server.Kill();
            _server.Dispose();
        }
    }

    /// <summary>
    /// With IClassFixture, xUnit creates one ListServer for all tests of this class and disposes it
    /// after the last one.
    /// </summary>
    public class DataToolsTests : IClassFixture<ListServer>
    {
        private readonly ListServer _server;

        public DataToolsTests(ListServer server)
        {
            _server = server;
        }

        /// <summary>Imports one list through the wizard and returns its closing status text.</summary>
        private static string Import(Host host, DataToolsPlugin plugin, int source, string address, bool defaults)
        {
            var wizard = plugin.Gui;
            // The index picks the list format in the wizard's combo box; the cases below use 0 to
            // 3.
            Host.Find<ComboBox>(wizard, "sourceList").SelectedIndex = source;
            Host.Find<TextBox>(wizard, "addressBox").Text = address;
            Host.Find<CheckBox>(wizard, "useDefaults").Checked = defaults;
            var import = Host.Find<Button>(wizard, "importButton");
            import.PerformClick();
            // Pumping until the import button is enabled again waits for the import to end; with a
            // condition given, Pump waits at least 30 seconds, and a timeout fails the test.
            Assert.True(Host.Pump(() => import.Enabled, 20000));
            return Host.Find<Label>(wizard, "status").Text;
        }

        /// <summary>
        /// Each row gives the source index, the file on the sample server, the Source value its
        /// rows are stored under and the expected first row; empty fields leave double spaces.
        /// </summary>
        [Theory]
        [InlineData(0, "aoki.zip", "AOKI", "5955000 Radio Sample International AM Sampleton HOL 52N 04E 250")]
        [InlineData(1, "eibi.csv", "EIBI", "5955000 Radio Sample International AM  HOL   0")]
        [InlineData(1, "nolength/eibi.csv", "EIBI", "5955000 Radio Sample International AM  HOL   0")]
        [InlineData(2, "sl.zip", "FMLIST", "87600000 Sample FM 1 WFM Sampleton  North HOL 52.00 4.00 500")]
        [InlineData(3, "classaxe.html", "CLASSAXE", "1500000 SAMPLE LSB Sampleton NH   USA GSQ= FN42  25")]
        public void AListIsImportedIntoTheDatabaseWithAndWithoutMyDefaults(int source, string file, string name, string first)
        {
            // Reset writes the default service and notes into a fresh settings file, so only an
            // import that uses the defaults should set Service to Shortwave.
            Host.Reset("ImportDefaultService", "Shortwave", "ImportDefaultNotes", "From my defaults");
            var plugin = new DataToolsPlugin();
            using (var host = new Host(plugin))
            {
                var status = Import(host, plugin, source, _server.Address + file, false);
                // The status message must carry the exact row count for this source, and at least
                // two rows keeps the check from passing on a near-empty import.
                var count = (long)Host.Sql($"select count(*) from Data where Source = '{name}'");
                Assert.Equal($"{count} stations were imported into freqmgr.db.", status);
                Assert.True(count >= 2);
                // Joining the fields with || gives one string per row; ifnull turns a missing
                // Power into empty text, since in SQLite || with a null makes the whole result
                // null.
                Assert.Equal(first, Host.Names("select Frequency || ' ' || Description || ' ' || Mode || ' ' || City || ' ' || Country || ' ' || Lat || ' ' || Long || ' ' || ifnull(Power, '') from Data order by Id")[0]);
                Assert.Equal(0L, Host.Sql("select count(*) from Data where Service = 'Shortwave'"));

                // The same file imported again with defaults: the Shortwave count must equal the
                // first count, so every row of this import got the default service.
                Import(host, plugin, source, _server.Address + file, true);
                Assert.Equal(count, Host.Sql("select count(*) from Data where Service = 'Shortwave'"));
                // Dialogs holds one entry per message box, so any box during either import fails
                // the test.
                Assert.Equal("", string.Join("\n", host.Dialogs));
            }
        }

        [Theory]
        [InlineData(1, "eibi.csv")]
        [InlineData(2, "sl.zip")]
        [InlineData(3, "classaxe.html")]
        public void AListIsReadAlikeWhereTheCultureWritesADecimalComma(int source, string file)
        {
            // Runs one import into a freshly reset database and returns each row's frequency and
            // power as text, in Id order.
            string[] Imported()
            {
                Host.Reset();
                var plugin = new DataToolsPlugin();
                using (var host = new Host(plugin))
                {
                    Import(host, plugin, source, _server.Address + file, false);
                    Assert.Equal("", string.Join("\n", host.Dialogs));
                    return Host.Names("select Frequency || ' ' || ifnull(Power, '') from Data order by Id");
                }
            }

            var expected = Imported();
            var culture = CultureInfo.CurrentCulture;
            // Both the current thread's culture and the default for new threads are set to German,
            // so threads the import may start also see a decimal comma.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The rows must equal the ones read under the original culture.
                Assert.Equal(expected, Imported());
            }
            finally
            {
                // Restoring in finally keeps the later tests, which run one at a time, from
                // inheriting the German culture.
                CultureInfo.CurrentCulture = culture;
                // Null puts new threads back on the system culture.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Theory]
        [InlineData(0, "missing.zip")]
        [InlineData(1, "missing.csv")]
        [InlineData(2, "empty.csv")]
        [InlineData(3, "empty.csv")]
        [InlineData(3, "headeronly.html")]
        public void AWrongAddressOrAnEmptyFileEndsInTheErrorMessage(int source, string file)
        {
            Host.Reset();
            var plugin = new DataToolsPlugin();
            using (var host = new Host(plugin))
            {
                // Each wrong address or empty file must end with this status, exactly one message
                // box containing Error, and no rows in Data.
                Assert.Equal("The import failed.", Import(host, plugin, source, _server.Address + file, false));
                Assert.Single(host.Dialogs);
                Assert.Contains("Error", host.Dialogs[0]);
                Assert.Equal(0L, Host.Sql("select count(*) from Data"));
            }
        }
    }
}
