/*
 * Two event-argument types that each pass one FreqRecord to handlers; the record is set once in
 * the constructor and never checked for null.
 */
using System;

namespace PelvaZa.Common
{
	public class StationSelectedEventArgs : EventArgs
	{
		public StationSelectedEventArgs(FreqRecord rec)
		{
			Record = rec;
		}
		public FreqRecord Record { get; }
	}
	public class StationEditedEventArgs : EventArgs
	{
		public StationEditedEventArgs(FreqRecord rec)
		{
			Record = rec;
		}
		public FreqRecord Record { get; }
	}
}
