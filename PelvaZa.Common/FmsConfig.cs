/*
 * Reads and writes string key/value settings in a config file kept beside the executing assembly,
 * which the static constructor loads once before any member is used. The typed getters parse the
 * stored text and return the caller's default when the key is missing, the value does not parse,
 * or any exception occurs. SaveSetting reloads the file, replaces one key and saves it.
 * ExtractValues turns a comma-separated pair into two integers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PelvaZa.Common
{
#pragma warning disable 1591

    public static class FmsConfig
    {
        static FmsConfig()
        {
            BuildConfigObjects();
        }

        // Configuration
        private static KeyValueConfigurationCollection _appSettings;
        private static Configuration _configObject;

        private static void BuildConfigObjects()
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            // The path is the assembly's folder plus a fixed file name, so the settings come from
            // PelvaZa.FreqMgr.Config rather than the executable's own config file.
            fileMap.ExeConfigFilename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\PelvaZa.FreqMgr.Config";
            _configObject = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            _appSettings = _configObject.AppSettings.Settings;
        }

        public static String GetStringSetting(String key, String deflt)
        {
            try
            {
                // A missing key makes the indexer return null, so reading Value throws and the
                // catch returns the default; an empty value also gives the default.
                String retVal = _appSettings[key].Value;
                return String.IsNullOrEmpty(retVal) ? deflt : retVal;
            }
            catch
            {
                return deflt;
            }
        }

        public static Int64 GetLongSetting(String key, Int64 deflt)
        {
            try
            {
                Int64 retVal;
                // Unlike the decimal and double getters, this uses the current culture and integer
                // style, so "1,000" fails and returns deflt.
                return Int64.TryParse(_appSettings[key].Value, out retVal) ? retVal : deflt;
            }
            catch
            {
                return deflt;
            }
        }

        public static decimal GetDecimalSetting(String key, decimal deflt)
        {
            try
            {
                decimal retVal;
                // Number style accepts thousands separators and a dot as decimal point, so
                // "1,234.5" reads as 1234.5.
                return decimal.TryParse(_appSettings[key].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out retVal) ? retVal : deflt;
            }
            catch
            {
                return deflt;
            }
        }

        public static Double GetDoubleSetting(String key, Double deflt)
        {
            try
            {
                Double retVal;
                // Float style also accepts an exponent, so "1e3" reads as 1000.
                return Double.TryParse(_appSettings[key].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out retVal) ? retVal : deflt;
            }
            catch
            {
                return deflt;
            }
        }

        public static Int32 GetIntSetting(String key, Int32 deflt)
        {
            try
            {
                Int32 retVal;
                return Int32.TryParse(_appSettings[key].Value, out retVal) ? retVal : deflt;
            }
            catch
            {
                return deflt;
            }
        }

        public static Color GetColorSetting(String key, Color deflt)
        {
            try
            {
                String colorvalue = _appSettings[key].Value;
                // The value is read as six hex digits RRGGBB with alpha 255: "FF8000" gives 255,
                // 128, 0. Text shorter than six characters or not hex throws and returns deflt;
                // anything past the sixth character is ignored.
                return Color.FromArgb(
                    Int32.Parse(colorvalue.Substring(0, 2), NumberStyles.HexNumber),
                    Int32.Parse(colorvalue.Substring(2, 2), NumberStyles.HexNumber),
                    Int32.Parse(colorvalue.Substring(4, 2), NumberStyles.HexNumber));
            }
            catch
            {
                return deflt;
            }
        }

        public static Boolean GetBooleanSetting(String key)
        {
            String retVal;

            try
            {
                retVal = _appSettings[key].Value ?? String.Empty;
            }
            catch
            {
                return false;
            }

            const String trueStr = "YyTt";
            // Appending a space keeps index 0 valid for an empty value. Only the first character
            // counts, so "yes" and "True" give true, while "1" or an empty value give false.
            return trueStr.IndexOf((retVal + " ")[0]) >= 0;
        }

        public static void SaveSetting(String key, Object value)
        {
            // Reloading makes the write start from the file's current contents rather than from
            // the copy loaded earlier.
            BuildConfigObjects();
            // Invariant culture keeps decimals written with a dot, and the decimal and double
            // getters read them back the same way.
            String strValue = Convert.ToString(value, CultureInfo.InvariantCulture);

            // Removing first means the key holds only the new value after Add.
            _appSettings.Remove(key);
            _appSettings.Add(key, strValue);
            _configObject.Save();
        }

        public static Int32[] ExtractValues(String dataPair)
        {
            try
            {
                // "100, 200" gives {100, 200}, since Int32.Parse allows surrounding spaces; extra
                // parts are ignored, and null, a single value or non-integers give null.
                String[] values = dataPair.Split(',');
                return new Int32[] { Int32.Parse(values[0]), Int32.Parse(values[1]) };
            }
            catch (Exception) { return null; }
        }

    #pragma warning restore 1591
    }
}
