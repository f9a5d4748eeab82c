/*
 * Holds shared SQLite connection state, database paths, number format and chart fonts.
 * GetDatabaseConfig must run before either connection getter, because the getters build their
 * connections from the strings it sets.
 */
using System;
using PelvaZa.Common;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace PelvaZa.ScannerMetrics
{
    internal static class Common
    {
        public static string Copyright { get; } = "Copyright © Sample Author 2015-2017";

        internal static SQLiteConnection Conn;
        internal static SQLiteConnection ReadOnlyConn;
        internal static SQLiteCommand Cmd;
        internal static SQLiteCommand ReadOnlyCmd;
        internal static SQLiteDataAdapter Da;

        internal static string DbPath;
        internal static string DbConnString;
        internal static string DbReadOnlyConnString;
        internal static string DbFileName;

        internal static string NumericFormat;

        internal static Font ChartTitleFont;
        internal static Font AxisTitleFont;

        static Common()
        {
            // N0 adds group separators and no decimals, so 12345.6 shows as "12,346" under a
            // culture that uses commas.
            NumericFormat = "N0";
            // Pixel units keep the font size fixed whatever the screen DPI.
            ChartTitleFont = new Font("Arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
            AxisTitleFont = new Font("Arial", 20, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        internal enum Reports
        {
            Count,
            Duration, 
            Times
        }

        internal static void GetDatabaseConfig()
        {
            DbPath = Shared.DatabasePath;
            DbFileName = "ScannerMetrics.db";

            // DbPath is joined straight to the file name, so it must end with a directory
            // separator.
            DbConnString = "Data Source=" + DbPath + DbFileName + ";Version=3;New=True;";
            DbReadOnlyConnString = "Data Source=" + DbPath + DbFileName + ";Version=3;Read Only=True;";
        }

        internal static SQLiteConnection GetSqlConnection()
        {
            // The connection opens on the first call, and every later call gets that same
            // instance, so callers share one connection.
            if (Conn != null)
                return Conn;

            Conn = new SQLiteConnection(DbConnString);
            Conn.Open();

            return Conn;
        }

        internal static SQLiteConnection GetReadOnlySqlConnection()
        {
            if (ReadOnlyConn != null)
                return ReadOnlyConn;

            ReadOnlyConn = new SQLiteConnection(DbReadOnlyConnString);
            ReadOnlyConn.Open();

            return ReadOnlyConn;
        }

        internal static string GetFormattedDateTime(DateTime date, DateTime time)
        {
            // Takes the calendar day from date and the clock time from time, dropping
            // milliseconds; "s" renders it as yyyy-MM-ddTHH:mm:ss.
            DateTime dt = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
            return dt.ToString("s");
        }
    }
}
