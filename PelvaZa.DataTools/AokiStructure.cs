/*
 * Describes one fixed-width text record as a sequence of inline character fields, so that interop
 * marshalling can map between the struct and a flat block of characters. Each named field is
 * followed by a spacer field, and the data and spacer widths add up to 168 characters in all.
 */
using System.Runtime.InteropServices;

namespace PelvaZa.DataTools {
  /// <summary>
  /// Sequential layout keeps the fields in declaration order with no reordering. CharSet.Unicode
  /// makes every character take two bytes when marshalled, so the whole record is 336 bytes.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  internal struct AokiStructure {
    /// <summary>
    /// Each SizeConst counts characters stored inline in the record. For example, Freq takes
    /// characters 0–4, and Station starts at character 6, after the one-character spacer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
    internal string Freq;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer01;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
    internal string Station;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer02;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
    internal string StartTime;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer03;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
    internal string StopTime;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer04;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
    internal string Days;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer05;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
    internal string Language;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer06;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
    internal string Power;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer07;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
    internal string Azimuth;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer08;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 22)]
    internal string Location;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer09;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
    internal string Admin;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer10;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
    internal string LatLong;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer11;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
    internal string Remarks;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer12;

    /// <summary>
    /// LatA starts at character 154, after Remarks (characters 129–152) and its spacer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
    internal string LatA;

    /// <summary>
    /// Unlike the other spacers, this one and spacer14 are two characters wide, so LatB starts at
    /// character 158.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
    internal string spacer13;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
    internal string LatB;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
    internal string spacer14;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
    internal string LongA;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
    internal string spacer15;

    /// <summary>
    /// LongB takes characters 166–167, the last two of the 168-character record.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
    internal string LongB;
  }
}
