/*
 * Shows a settings object in a property grid and lets the user pick a database file. The
 * PropertyGrid edits the same PreferencesSettings instance the caller passes in, and ConfigData
 * returns that instance. Edits therefore land in the object as they are made, whether the dialog
 * ends with OK or Cancel. IsScanning is hidden from the grid and only decides, at construction,
 * whether the grid and the database button are enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelvaZa.FreqMgr
{
    /// <summary>The preferences that Edit Preferences passes in and reads back.</summary>
    internal sealed class PreferencesSettings
    {
        public string FreqCurrentDatabase { get; set; }
        public bool FreqAllowBulkEditDateChange { get; set; }
        public string FreqFreqDescColor { get; set; }
        public bool FreqFreqDescFontIsBold { get; set; }
        public int FreqInfoLineColor { get; set; }
        public int FreqInfoTextColor { get; set; }
        public int FreqInfoVertPadding { get; set; }
        public int FreqMinSigStrBarPattern { get; set; }
        public int FreqMinSigStrBarThickness { get; set; }
        public bool FreqMonitorClipboard { get; set; }
        public bool FreqShowMinSigStrBar { get; set; }
        public bool FreqShowSignalDesc { get; set; }
        public bool FreqShowSpectrumInfo { get; set; }
        public string FreqUnidFoundMessage { get; set; }
        public string FreqUnidText { get; set; }
        public bool FreqUpdateRadioFromDb { get; set; }
        public bool ScanCutoffLockFreqs { get; set; }
        public int ScanCutoffSkipSeconds { get; set; }
        public bool ScanEnableAudioMute { get; set; }
        public bool ScanEnableBenchmark { get; set; }
        public bool ScanEnableCutoff { get; set; }
        public bool ScanEnableWatchdog { get; set; }
        public string ScanFlaggedFreqBackcolor { get; set; }
        public string ScanFlaggedFreqForecolor { get; set; }
        public bool ScanHighResolution { get; set; }
        public string ScanLockedFreqBackcolor { get; set; }
        public string ScanLockedFreqForecolor { get; set; }
        public bool ScanLogNewFreqs { get; set; }
        public bool ScanNormalizeFreqs { get; set; }
        public int ScanRadioSettleMs { get; set; }
        public int ScanSlowdownMs { get; set; }
        public bool ScanSnapToStepSize { get; set; }
        public bool ScanUpdateDateTime { get; set; }
        public int ScanWatchdogSkipSeconds { get; set; }

        /// <summary>
        /// Browsable(false) keeps this flag out of the property grid, so the user cannot change it.
        /// The constructor reads it once to lock the editing controls.
        /// </summary>
        [Browsable(false)]
        public bool IsScanning { get; set; }
    }

    /// <summary>
    /// The preferences dialog: every setting in a property grid, and a button to choose another
    /// database file (a new name creates it). While the scanner runs the settings are read-only.
    /// </summary>
    internal sealed class Preferences : Form
    {
        private readonly PropertyGrid grid;

        internal Preferences(PreferencesSettings settings)
        {
            ConfigData = settings;
            Text = "ᶠᵐˢ Frequency Manager + Scanner Preferences";
            Size = new System.Drawing.Size(480, 600);
            // SelectedObject binds the grid straight to the caller's object. Disabling the grid
            // makes every setting read-only while scanning, though the values can still be seen.
            grid = new PropertyGrid { Name = "grid", Dock = DockStyle.Fill, SelectedObject = settings, Enabled = !settings.IsScanning };
            // RightToLeft flow puts the first control added at the right edge. With the order
            // below, Cancel is rightmost, then OK, then Database.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK };
            var database = new Button { Name = "databaseButton", Text = "Database...", AutoSize = true, Enabled = !settings.IsScanning };
            database.Click += DatabaseClick;
            buttons.Controls.AddRange(new Control[] { cancel, ok, database });
            Controls.Add(grid);
            Controls.Add(buttons);
            // Buttons with a DialogResult close the modal dialog with that result. These two lines
            // also map Enter to OK and Esc to Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// This is the same instance that was passed to the constructor, not a copy, so it holds
        /// whatever the grid and the database button changed.
        /// </summary>
        internal PreferencesSettings ConfigData { get; }

        private void DatabaseClick(object sender, EventArgs e)
        {
            // OverwritePrompt is off so that picking an existing database file asks nothing.
            // FileName starts at the current database path.
            using (var dialog = new SaveFileDialog { Filter = "Database (*.db)|*.db|All files|*.*", OverwritePrompt = false, FileName = ConfigData.FreqCurrentDatabase })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                ConfigData.FreqCurrentDatabase = dialog.FileName;
                // The grid does not notice a property set outside it, so it is refreshed to show
                // the new database path.
                grid.Refresh();
            }
        }
    }
}
