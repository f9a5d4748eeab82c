/*
 * Describes one fixed-width text record as a sequential Unicode struct. Each field takes exactly
 * its SizeConst characters in declaration order, and the widths add up to 158 characters per
 * record. Named fields hold data columns, and the spacerNN fields fill the gaps between them, so
 * every column's position depends on all earlier widths.
 */
using System.Runtime.InteropServices;

using PelvaZa.Common;

namespace PelvaZa.DataTools {
    /// <summary>
    /// Sequential layout keeps the fields in declaration order, so reordering or resizing any
    /// field, including a spacer, shifts every later column.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct HfccStructure {
        /// <summary>
        /// Freq spans characters 0 to 4, and StartTime follows a one-character gap at offsets 6 to
        /// 9.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string Freq;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer01;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string StartTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer03;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string StopTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer02;
        /// <summary>
        /// Target is the widest data column, 30 characters at offsets 16 to 45.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string Target;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer16;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string Station;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer04;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string Power;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer07;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string Azimuth;
        /// <summary>
        /// A nine-character gap: Azimuth ends at 62, and Days begins at 72.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string spacer08;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string Days;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 15)]
        public string spacer05;
        /// <summary>
        /// Mode is a single character at offset 94, and Language covers offsets 102 to 111.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string Mode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string spacer17;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string Language;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer06;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string Admin;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string spacer10;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string Broadcaster;
        /// <summary>
        /// Skips 31 characters after Broadcaster, so Notes fills the last 7 characters, offsets 151
        /// to 157.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string spacer09;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string Notes;
    }
}
