/*
 * Splits a comma-separated string into its first two integers, returning null instead of throwing
 * on bad input.
 */
using System;

namespace PelvaZa.ScannerMetrics
{
    class ConfigUtils
    {
        public int[] ExtractValues(string dataPair)
        {
            
                try
                {
                    string[] entities = dataPair.Split(',');
                    int[] values = new int[2];
                    values[0] = int.Parse(entities[0]);
                    // Parts after the second comma are ignored, so "3,4,5" yields [3,4].
                    values[1] = int.Parse(entities[1]);
                    return values;

                }
                catch (Exception)
                {
                    // Null input, a missing second part, or non-numeric text all end here.
                    return null;
                }
           
        }
    }
}
