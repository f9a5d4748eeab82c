using System;
using System.Windows.Forms.DataVisualization.Charting;
using System.Data.SQLite;

namespace PelvaZa.ScannerMetrics
{
    class ConfigUtils
    {
        public int[] ExtractValues(string dataPair)
        {
            
                try
                {
                    // Parts after the second are ignored, so "3,4,5" gives {3, 4}.
                    string[] entities = dataPair.Split(',');
                    int[] myInt = new int[2];
                    myInt[0] = int.Parse(entities[0]);
                    myInt[1] = int.Parse(entities[1]);
                    return myInt;

                }
                catch (Exception)
                {
                    // Null input, fewer than two parts, non-numeric text or values beyond int
                    // range all return null here.
                    return (null);
                }
           
        }
    }
}
