/*
 * Hosts the Data Tools wizard panel, whose controls are all built in code. Import passes the
 * chosen source index, the address and the defaults choice to a Task.Run worker. That worker
 * creates the matching importer, subscribes to its progress, completion and error events, and
 * awaits its download. The completion handler inserts the parsed records into the Data table in
 * one transaction, then reports back through OnUi. Any control update that may come from another
 * thread goes through SlowLoadText or OnUi, which post it to the UI thread with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Common;

namespace PelvaZa.DataTools
{
    /// <summary>
    /// The Data Tools wizard: the user picks a list's source, gives its address and chooses
    /// whether new records start from their own defaults; the list is downloaded and parsed by
    /// the source's importer and its stations are written into the current frequency database.
    /// </summary>
    [DesignTimeVisible(false)]
    [Category("PelvaZa")]
    [Description("Data Tools Wizard")]
    public sealed class DataTools : UserControl
    {
        private const string PluginDisplayName = "ᶠᵐˢ Data Tools Wizard";
        /// <summary>
        /// The order here is the order of the switch in Download: index 0 is Aoki, 1 Eibi, 2 FmList
        /// and any other ClassaxeExcel, so adding or reordering a source means changing both.
        /// </summary>
        private static readonly string[] Sources = { "AOKI", "EiBi", "FMLIST", "Classaxe" };

        private readonly ISharpControl _controlInterface;
        /// <summary>
        /// DropDownList stops the user typing a name, so the selection can only be one of Sources.
        /// </summary>
        private readonly ComboBox sourceList = new() { Name = "sourceList", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly TextBox addressBox = new() { Name = "addressBox", Dock = DockStyle.Top };
        private readonly CheckBox useDefaults = new() { Name = "useDefaults", Text = "Use my defaults", AutoSize = true };
        private readonly Button defaultsButton = new() { Name = "defaultsButton", Text = "My Defaults...", AutoSize = true };
        private readonly Button importButton = new() { Name = "importButton", Text = "Import", AutoSize = true };
        private readonly ProgressBar progress = new() { Name = "progress", Dock = DockStyle.Top, Height = 16 };
        private readonly Label status = new() { Name = "status", Dock = DockStyle.Top, Height = 36 };

        public DataTools(ISharpControl control)
        {
            _controlInterface = control;
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Size = new Size(293, 190);
            sourceList.Items.AddRange(Sources);
            sourceList.SelectedIndex = 0;
            // The checkbox starts from the saved setting and writes each toggle straight back,
            // with no separate save step.
            useDefaults.Checked = FmsConfig.GetBooleanSetting("ImportUseDefaults");
            useDefaults.CheckedChanged += (s, e) => FmsConfig.SaveSetting("ImportUseDefaults", useDefaults.Checked);
            defaultsButton.Click += DefaultsClick;
            importButton.Click += ImportClick;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            buttons.Controls.AddRange(new Control[] { useDefaults, defaultsButton, importButton });
            // Top-docked controls are laid out from the last added to the first, so the Source
            // label ends up at the top and the status label at the bottom.
            Controls.AddRange(new Control[] { status, progress, buttons, addressBox, new Label { Text = "Address of the list", Dock = DockStyle.Top, Height = 18 }, sourceList, new Label { Text = "Source", Dock = DockStyle.Top, Height = 18 } });
        }

        /// <summary>Shows what the import is doing; the importers call it from their own threads.</summary>
        internal void SlowLoadText(string text)
        {
            // BeginInvoke rather than Invoke, so the calling thread does not wait for the UI
            // thread; the re-posted call finds InvokeRequired false and sets the text.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SlowLoadText(text)));
                return;
            }
            status.Text = text;
            // Refresh paints the label immediately instead of waiting for the next paint message.
            status.Refresh();
        }

        /// <summary>
        /// The same marshalling as SlowLoadText for any action: it is posted from other threads and
        /// run in place on the UI thread.
        /// </summary>
        private void OnUi(Action action)
        {
            if (InvokeRequired) BeginInvoke(action);
            else action();
        }

        /// <summary>Lets the user set the values new records start from when "Use my defaults" is on.</summary>
        private void DefaultsClick(object sender, EventArgs e)
        {
            using (var form = new Form { Text = PluginDisplayName + " Defaults", Size = new Size(360, 330), StartPosition = FormStartPosition.CenterParent })
            {
                var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
                var boxes = new Dictionary<string, TextBox>();
                foreach (var field in Common.DefaultFields)
                {
                    // Each box shows the saved value; an empty setting means the default is unset,
                    // and GetUserDefaults then skips that field.
                    boxes[field] = new TextBox { Name = field, Text = FmsConfig.GetStringSetting("ImportDefault" + field, string.Empty), Width = 180 };
                    table.Controls.Add(new Label { Text = field, AutoSize = true });
                    table.Controls.Add(boxes[field]);
                }
                var ok = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(table);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // Only the OK button returns OK; closing the window saves nothing.
                if (form.ShowDialog(this) != DialogResult.OK) return;
                // Values are saved as typed text and converted to the property's type, with the
                // invariant culture, only when GetUserDefaults fills a record. So non-numeric text
                // for FilterBandwidth, FilterOrder, StepSize or CwShift fails at import time, not
                // here.
                foreach (var box in boxes) FmsConfig.SaveSetting("ImportDefault" + box.Key, box.Value.Text.Trim());
            }
        }

        private async void ImportClick(object sender, EventArgs e)
        {
            var url = addressBox.Text.Trim();
            // An empty address does nothing and leaves Import enabled.
            if (url.Length == 0) return;
            // Kept disabled during the run so a second click cannot start an overlapping import;
            // Failed, Complete and the line after the try enable it again.
            importButton.Enabled = false;
            progress.Value = 0;
            SlowLoadText("Downloading " + url);
            try
            {
                // Task.Run moves the download and parsing off the UI thread; an exception escaping
                // Download comes back through the await and ends in Failed.
                await Task.Run(() => Download(sourceList.SelectedIndex, url, useDefaults.Checked));
            }
            catch (Exception ex)
            {
                Failed(ex.Message);
            }
            // An importer can end without Complete or Error; Import is given back all the same.
            importButton.Enabled = true;
        }

        /// <summary>Runs the source's importer; its events end the import.</summary>
        private async Task Download(int source, string url, bool defaults)
        {
            // Each branch wires the same three handlers before awaiting GetData, so events raised
            // during the download reach this panel; the using block disposes the importer once
            // GetData's task ends.
            switch (source)
            {
                case 0:
                    using (var aoki = new Aoki(this) { UseDefaults = defaults })
                    {
                        aoki.DownloadProgress += Progress;
                        aoki.DownloadComplete += Complete;
                        aoki.Error += Error;
                        await aoki.GetData(url);
                    }
                    break;
                case 1:
                    using (var eibi = new Eibi(this) { UseDefaults = defaults })
                    {
                        eibi.DownloadProgress += Progress;
                        eibi.DownloadComplete += Complete;
                        eibi.Error += Error;
                        await eibi.GetData(url);
                    }
                    break;
                case 2:
                    using (var fmList = new FmList(this) { UseDefaults = defaults })
                    {
                        fmList.DownloadProgress += Progress;
                        fmList.DownloadComplete += Complete;
                        fmList.Error += Error;
                        await fmList.GetData(url);
                    }
                    break;
                default:
                    // Unlike the other importers, ClassaxeExcel is built without a reference to
                    // this panel.
                    using (var classaxe = new ClassaxeExcel { UseDefaults = defaults })
                    {
                        classaxe.DownloadProgress += Progress;
                        classaxe.DownloadComplete += Complete;
                        classaxe.Error += Error;
                        await classaxe.GetData(url);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clamped because ProgressBar.Value throws outside Minimum and Maximum, which default to 0
        /// and 100; for example, 104 is shown as 100 and -3 as 0.
        /// </summary>
        private void Progress(object sender, ProgressEventArgs e) =>
            OnUi(() => progress.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage)));

        private void Error(object sender, ErrorEventArgs e) => Failed(e.Message);

        /// <summary>
        /// Both an importer's Error event and an exception from the await end here: progress is
        /// reset, Import is re-enabled and the message is shown on the UI thread.
        /// </summary>
        private void Failed(string message) => OnUi(() =>
        {
            progress.Value = 0;
            SlowLoadText("The import failed.");
            importButton.Enabled = true;
            MessageBox.Show(message, PluginDisplayName + " Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        });

        /// <summary>Writes the parsed stations into the current frequency database's Data table.</summary>
        private void Complete(object sender, CompleteEventArgs e)
        {
            SlowLoadText("Saving " + e.Data.Count + " stations");
            // A new connection to the current database; GetSqlConnection first creates the file
            // and its tables if the file is missing.
            using (var conn = Shared.GetSqlConnection())
            using (var transaction = conn.BeginTransaction())
            {
                // Built once and reused for every record, with only the parameters replaced.
                // Columns left out here, such as Shift, Squelch, Locked, Flagged, Heard and
                // SpectrumDisplay, take the table's defaults.
                var cmd = new SQLiteCommand("insert into Data (Frequency, Center, Description, Mode, Protocol, [Call Sign], Service, [Filter Type], " +
                                            "[Filter Bandwidth], [Filter Order], StepSize, [CW Shift], Notes, Date, City, Country, Power, Azimuth, Target, " +
                                            "StartTime, StopTime, Days, Language, Lat, Long, Source) values (@Frequency, @Center, @Description, @Mode, " +
                                            "@Protocol, @Callsign, @Service, @FilterType, @FilterBandwidth, @FilterOrder, @StepSize, @CwShift, @Notes, @Date, " +
                                            "@City, @Country, @Power, @Azimuth, @Target, @StartTime, @StopTime, @Days, @Language, @Lat, @Long, @Source)", conn);
                foreach (var record in e.Data)
                {
                    cmd.Parameters.Clear();
                    // These are property names, each feeding the placeholder of the same name, so
                    // Callsign fills [Call Sign]. A name with no matching FreqRecord property
                    // makes GetProperty return null and the insert throws.
                    foreach (var name in new[] { "Frequency", "Center", "Description", "Mode", "Protocol", "Callsign", "Service", "FilterType", "FilterBandwidth",
                                 "FilterOrder", "StepSize", "CwShift", "Notes", "Date", "City", "Country", "Power", "Azimuth", "Target", "StartTime",
                                 "StopTime", "Days", "Language", "Lat", "Long", "Source" })
                    {
                        // The ?? turns a null property, such as an unset FilterType, into ''.
                        cmd.Parameters.AddWithValue("@" + name, typeof(FreqRecord).GetProperty(name).GetValue(record) ?? string.Empty);
                    }
                    cmd.ExecuteNonQuery();
                }
                // One commit after all the rows: if anything throws before it, disposing the
                // uncommitted transaction rolls back, and no station from the list is saved.
                transaction.Commit();
            }
            // Progress is set to 100 and Import re-enabled on the UI thread, whatever the progress
            // events last reported.
            OnUi(() =>
            {
                progress.Value = 100;
                importButton.Enabled = true;
                SlowLoadText($"{e.Data.Count} stations were imported into {System.IO.Path.GetFileName(Shared.DbFileName)}.");
            });
        }
    }
}
