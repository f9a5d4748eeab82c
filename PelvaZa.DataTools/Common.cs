using System;
using System.Data;
using System.IO;
using PelvaZa.Common;

namespace PelvaZa.DataTools
{
    /// <summary>
    /// The importers' helpers: temporary folders, the user's defaults for new records, and the
    /// radio settings each mode gets.
    /// </summary>
    internal static class Common
    {
        /// <summary>The form new records' dates are saved in (sortable: 2026-12-14T00:00:00).</summary>
        internal const string DateSaveFormat = "s";

        /// <summary>What a character the list's encoding cannot show turns into.</summary>
        internal const string BadChar = "\uFFFD";

        /// <summary>The fields a user may give defaults for, each kept as the setting "ImportDefault" + name.</summary>
        internal static readonly string[] DefaultFields = { "Mode", "Protocol", "Service", "FilterType", "FilterBandwidth", "FilterOrder", "StepSize", "CwShift", "Notes" };

        private static readonly DataTable ModeSettings = BuildModeSettings();

        internal static string GetTemporaryDirectory()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Fills the record with the defaults the user set in the wizard; unset ones stay empty.</summary>
        internal static void GetUserDefaults(ref FreqRecord record)
        {
            foreach (var field in DefaultFields)
            {
                var value = FmsConfig.GetStringSetting("ImportDefault" + field, string.Empty);
                if (value.Length == 0) continue;
                var property = typeof(FreqRecord).GetProperty(field);
                property.SetValue(record, Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>The filter and step settings for a mode, or null for a mode without them.</summary>
        internal static DataRow GetRadioModeSettings(string mode)
        {
            var rows = ModeSettings.Select($"Mode = '{mode.Replace("'", "''")}'");
            return rows.Length == 0 ? null : rows[0];
        }

        private static DataTable BuildModeSettings()
        {
            var table = new DataTable();
            foreach (var column in new[] { "Mode", "Bandwidth", "Order", "StepSize", "CwShift", "FilterType" }) table.Columns.Add(column);
            table.Rows.Add("NFM", 12500, 500, 12500, 0, "Blackman-Harris 4");
            table.Rows.Add("WFM", 200000, 500, 100000, 0, "Blackman-Harris 4");
            table.Rows.Add("AM", 10000, 500, 5000, 0, "Blackman-Harris 4");
            table.Rows.Add("DSB", 10000, 500, 5000, 0, "Blackman-Harris 4");
            table.Rows.Add("LSB", 2400, 500, 1000, 0, "Blackman-Harris 4");
            table.Rows.Add("USB", 2400, 500, 1000, 0, "Blackman-Harris 4");
            table.Rows.Add("CW", 300, 500, 100, 600, "Blackman-Harris 4");
            table.Rows.Add("RAW", 10000, 500, 5000, 0, "Blackman-Harris 4");
            return table;
        }
    }
}
