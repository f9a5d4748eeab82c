using System;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace PelvaZa.Common
{
    /// <summary>
    /// The frequency database, the lists the panels offer, window settings and small conversions
    /// shared by the plug-ins.
    /// </summary>
    public static partial class Shared
    {
        public const string NoneText = "None";
        private const string DefaultDbFileName = "freqmgr.db";
        private const string AllText = "All";

        /// <summary>Set by the Frequency Manager panel when it is created.</summary>
        public static UserControl FreqMgrPanel { get; set; }

        /// <summary>The text stored for what the scanner found but nobody has named.</summary>
        public static string UnidText => FmsConfig.GetStringSetting("UnidText", "Unidentified");

        /// <summary>The folder of the plug-ins, ending in a separator; the databases live there.</summary>
        public static string DatabasePath =>
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;

        /// <summary>The current frequency database, with its path.</summary>
        public static string DbFileName { get; private set; }

        /// <summary>The filter names in the host's order (WindowType less one).</summary>
        public static readonly string[] FilterTypeArray =
            { "Hamming", "Blackman-Harris", "Blackman-Harris 4", "Blackman-Harris 7", "Hann-Poisson", "Youssef" };

        /// <summary>The 8.33 kHz aeronautical channels of the air band, three to each 25 kHz.</summary>
        public static readonly int[] AeroFreqs = Enumerable.Range(0, (137000000 - 118000000) / 25000 * 3)
            .Select(i => 118000000 + i / 3 * 25000 + (int)Math.Round(i % 3 * 25000 / 3.0)).ToArray();

        public static DataTable StepSizeTable { get; private set; }

        public static Color FmsGrayColorLight => Color.FromArgb(224, 224, 224);
        public static Color FmsGrayColorDark => Color.FromArgb(64, 64, 64);

        private static readonly string[] Schema =
        {
            "create table Data (Id integer primary key autoincrement, Frequency integer not null default 0, " +
            "Center integer not null default 0, Description text default '', Mode text default '', " +
            "Protocol text default '', [Call Sign] text default '', Service text default '', " +
            "[Shift Enabled] integer not null default 0, Shift integer not null default 0, [Filter Type] text default '', " +
            "[Filter Bandwidth] integer not null default 0, [Filter Order] integer not null default 0, " +
            "[Squelch Enabled] integer not null default 0, Squelch integer not null default 0, " +
            "[CW Shift] integer not null default 0, StepSize integer not null default 0, Notes text default '', " +
            "Date text default '', Locked integer not null default 0, Flagged integer not null default 0, " +
            "Heard integer not null default 0, City text default '', Country text default '', Power integer, " +
            "Azimuth text default '', Target text default '', StartTime text default '', StopTime text default '', " +
            "Days text default '', Language text default '', Lat text default '', Long text default '', " +
            "Source text default '', SpectrumDisplay integer not null default 0)",
            "create table Groups (Id integer primary key autoincrement, Name text not null)",
            "create table GroupFreq (Id integer primary key autoincrement, GroupId integer not null, FreqId integer not null)",
            "create table Protocol (Id integer primary key autoincrement, Name text not null)",
            "create table Service (Id integer primary key autoincrement, Name text not null)",
            "create table Version (Rev integer not null)",
            "create table Schedules (Id integer primary key autoincrement, Name text not null)",
            "create table ScheduleDetails (Id integer primary key autoincrement, SchedId integer not null, " +
            "StartDateTime text not null, FreqId integer not null)",
            "insert into Version (Rev) values (1)"
        };

        /// <summary>
        /// Takes the current database from the settings (the default one when none is set); a
        /// name without a folder lives in DatabasePath.
        /// </summary>
        public static void BuildConnectionString()
        {
            var db = FmsConfig.GetStringSetting("CurrentDatabase", DefaultDbFileName);
            DbFileName = string.IsNullOrEmpty(Path.GetDirectoryName(db)) ? DatabasePath + db : db;
        }

        /// <summary>
        /// Creates the database with all its tables when the file is missing (or, with replace, in
        /// any case).
        /// </summary>
        public static void CheckDb(string dbFile, bool replace)
        {
            if (replace && File.Exists(dbFile)) File.Delete(dbFile);
            if (File.Exists(dbFile)) return;
            using (var conn = new SQLiteConnection($"Data Source={dbFile};Version=3;"))
            {
                conn.Open();
                using (var transaction = conn.BeginTransaction())
                {
                    foreach (var sql in Schema) new SQLiteCommand(sql, conn).ExecuteNonQuery();
                    foreach (var table in new[] { "Groups", "Protocol", "Service" })
                    {
                        var cmd = new SQLiteCommand($"insert into {table} (Name) values (@name)", conn);
                        cmd.Parameters.AddWithValue("@name", table == "Groups" ? NoneText : UnidText);
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>A new open connection on every call (to the current database for null); the caller disposes it.</summary>
        public static SQLiteConnection GetSqlConnection(string dbFile = null)
        {
            if (dbFile == null)
            {
                if (DbFileName == null) BuildConnectionString();
                dbFile = DbFileName;
            }
            CheckDb(dbFile, false);
            var conn = new SQLiteConnection($"Data Source={dbFile};Version=3;");
            conn.Open();
            return conn;
        }

        /// <summary>The groups by name, with an "All" row (Id 0) for the filters before them.</summary>
        public static DataView GetGroupList()
        {
            var table = new DataTable();
            using (var conn = GetSqlConnection())
            using (var adapter = new SQLiteDataAdapter("select Id, Name from Groups order by Name", conn))
            {
                adapter.Fill(table);
            }
            var all = table.NewRow();
            all["Id"] = 0;
            all["Name"] = AllText;
            table.Rows.InsertAt(all, 0);
            return table.DefaultView;
        }

        public static string[] GetModesList() => Enum.GetNames(typeof(DetectorType));

        /// <summary>The step sizes a record can carry, by name and value in Hz.</summary>
        public static void BuildStepSizeTable()
        {
            if (StepSizeTable != null) return;
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(int));
            foreach (var hz in new[] { 1, 10, 100, 500, 1000, 2500, 5000, 6250, 8330, 9000, 10000, 12500, 15000, 20000, 25000, 30000, 50000, 100000, 150000, 200000, 250000, 500000 })
            {
                table.Rows.Add(hz < 1000 ? $"{hz} Hz" : $"{hz / 1000.0:0.##} kHz", hz);
            }
            StepSizeTable = table;
        }

        public static double RoundUpFreq(double value) => Math.Ceiling(value);

        public static double RoundDownFreq(double value) => Math.Floor(value);

        /// <summary>"RRGGBB", the form the colour settings are kept in.</summary>
        public static string ColorToRgbString(Color color) => $"{color.R:X2}{color.G:X2}{color.B:X2}";

        public static Color GetColorFromString(string color) =>
            ColorTranslator.FromHtml(color.StartsWith("#") ? color : "#" + color);

        public static void SaveWindowSettings(string key, Size size, Point location)
        {
            FmsConfig.SaveSetting(key + "Size", $"{size.Width},{size.Height}");
            FmsConfig.SaveSetting(key + "Location", $"{location.X},{location.Y}");
        }

        /// <summary>Empty size and location where none were saved.</summary>
        public static void GetWindowSettings(string key, out Size size, out Point location)
        {
            var s = FmsConfig.ExtractValues(FmsConfig.GetStringSetting(key + "Size", string.Empty));
            var l = FmsConfig.ExtractValues(FmsConfig.GetStringSetting(key + "Location", string.Empty));
            size = s == null ? Size.Empty : new Size(s[0], s[1]);
            location = l == null ? Point.Empty : new Point(l[0], l[1]);
        }

        /// <summary>The clipboard listener needs Windows Vista or later; elsewhere it stays off.</summary>
        public static bool IsGoodWindowsVersion() =>
            Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RemoveClipboardFormatListener(IntPtr hwnd);

        public static void AddClipboardListener(IntPtr handle) => AddClipboardFormatListener(handle);

        public static void RemoveClipboardListener(IntPtr handle) => RemoveClipboardFormatListener(handle);

        public static void PaintButtonBorders(object sender, PaintEventArgs e) => PaintButton(sender, e);
    }
}
