using System;
using System.Collections.Generic;
using System.IO.Compression;
using PelvaZa.Common;

namespace PelvaZa.DataTools
{
    /// <summary>How far a download has come, in percent.</summary>
    internal class ProgressEventArgs : EventArgs
    {
        internal int ProgressPercentage { get; set; }
    }

    /// <summary>The records an importer parsed from its list.</summary>
    internal class CompleteEventArgs : EventArgs
    {
        internal List<FreqRecord> Data { get; set; }
    }

    internal class TimeoutEventArgs : EventArgs
    {
    }

    /// <summary>One line of an AOKI schedule, cut into its fixed-width fields.</summary>
    internal class AokiStructureFromZip
    {
        internal string Freq { get; set; }
        internal string Station { get; set; }
        internal string StartTime { get; set; }
        internal string StopTime { get; set; }
        internal string Days { get; set; }
        internal string Language { get; set; }
        internal string Power { get; set; }
        internal string Azimuth { get; set; }
        internal string Location { get; set; }
        internal string Admin { get; set; }
        internal string LatLong { get; set; }
        internal string Remarks { get; set; }
    }

    internal static class ReadZip
    {
        /// <summary>Extracts the archive args[0] into the folder args[1].</summary>
        internal static void Unzip(string[] args)
        {
            ZipFile.ExtractToDirectory(args[0], args[1]);
        }
    }
}
