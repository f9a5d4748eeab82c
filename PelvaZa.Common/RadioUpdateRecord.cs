/*
 * Holds one set of radio tuning values (frequency, center, mode, shift, filter, squelch, CW shift,
 * step size) as properties, with no behavior.
 */
using System;
using SDRSharp.Radio;

namespace PelvaZa.Common
{
    internal class RadioUpdateRecord
    {
        internal Int32 Id { get; set; }
        internal Int64 Frequency { get; set; }
        internal Int64 Center { get; set; }
        internal String Mode { get; set; }
        internal Int32 ShiftEnabled { get; set; }
        internal Int64 Shift { get; set; }
        /// <summary>
        /// The filter window type comes from the SDRSharp.Radio enum.
        /// </summary>
        internal WindowType FilterType { get; set; }
        internal Int32 FilterBandwidth { get; set; }
        internal Int32 FilterOrder { get; set; }
        internal Int32 SquelchEnabled { get; set; }
        internal Int32 Squelch { get; set; }
        internal Int32 CwShift { get; set; }
        internal Int32 StepSize { get; set; }
    }
}
