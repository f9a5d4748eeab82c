/*
 * Carries one frequency entry between the database, the editors and the importers. Most properties
 * match a Data table column, with spaced names in the table: Callsign is stored as [Call Sign] and
 * FilterType as [Filter Type]. The last three flags and ModesList have no column at all. The
 * import reads properties by name through reflection, and the user defaults set them the same way,
 * so renaming a property means changing those name lists too.
 */
namespace PelvaZa.Common
{
    /// <summary>
    /// One row of the frequency database's Data table, plus the state the editors pass along with
    /// it. The flags are kept as integers, as the table stores them.
    /// </summary>
    public class FreqRecord
    {
        public int Id { get; set; }
        public long Frequency { get; set; }
        public long Center { get; set; }
        /// <summary>
        /// Text fields start empty rather than null, so a record written without them stores ''
        /// like the table's own defaults.
        /// </summary>
        public string Description { get; set; } = string.Empty;
        public string Mode { get; set; } = string.Empty;
        public string Protocol { get; set; } = string.Empty;
        public string Callsign { get; set; } = string.Empty;
        public string Service { get; set; } = string.Empty;
        public int ShiftEnabled { get; set; }
        public long Shift { get; set; }
        /// <summary>
        /// Unlike the other text fields, this one starts null; the import's insert sends '' in its
        /// place.
        /// </summary>
        public string FilterType { get; set; }
        public int FilterBandwidth { get; set; }
        public int FilterOrder { get; set; }
        public int SquelchEnabled { get; set; }
        public int Squelch { get; set; }
        public int CwShift { get; set; }
        public string Notes { get; set; } = string.Empty;
        public string Date { get; set; } = string.Empty;
        public int Flagged { get; set; }
        public int Locked { get; set; }
        public int Heard { get; set; }
        public string City { get; set; } = string.Empty;
        public string Country { get; set; } = string.Empty;
        /// <summary>
        /// The table lets Power be null, but this property defaults to 0, so an imported record
        /// without it stores 0.
        /// </summary>
        public int Power { get; set; }
        public string Azimuth { get; set; } = string.Empty;
        public string Target { get; set; } = string.Empty;
        public string StartTime { get; set; } = string.Empty;
        public string StopTime { get; set; } = string.Empty;
        public string Days { get; set; } = string.Empty;
        public string Language { get; set; } = string.Empty;
        public string Lat { get; set; } = string.Empty;
        public string Long { get; set; } = string.Empty;
        public int StepSize { get; set; }
        public string Source { get; set; } = string.Empty;
        public int SpectrumDisplay { get; set; }
        public string[] ModesList { get; set; }
        /// <summary>
        /// These three and ModesList are never written by the import's insert.
        /// </summary>
        public bool UpdatingRec { get; set; }
        public bool BrowseEditAddedRec { get; set; }
        public bool MultipleRecsOnFreq { get; set; }
    }
}
