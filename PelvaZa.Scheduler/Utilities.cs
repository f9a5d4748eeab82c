using System;
using System.IO;

namespace PelvaZa.Scheduler;

/// <summary>The scheduler's status codes and its activity log.</summary>
internal static class Utilities
{
    internal enum StatusCodes
    {
        Success,
        Stopped,
        Ended,
        Error,
        Info,
        Warning,
        AllDataInPast
    }

    /// <summary>
    /// Appends one time-stamped line to the log file, creating its folder first; a null level
    /// logs as INFO.
    /// </summary>
    internal static void Logger(string file, string? level, string message)
    {
        // The path may be written with backslashes, which Path does not split on every system.
        var folder = file.Substring(0, file.LastIndexOfAny(new[] { '\\', '/' }));
        Directory.CreateDirectory(folder);
        File.AppendAllText(file, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level ?? "INFO"} {message}{Environment.NewLine}");
    }
}

/// <summary>One scheduled tuning: when, and to which frequency.</summary>
internal class ScheduleEvent
{
    public DateTime StartDateTime { get; set; }
    public long Frequency { get; set; }
}

internal class NextEventFiredArgs : EventArgs
{
    public NextEventFiredArgs(ScheduleEvent nextEvent)
    {
        NextEvent = nextEvent;
    }

    public ScheduleEvent? NextEvent { get; }
}

internal class StatusEventFiredArgs : EventArgs
{
    public long Frequency { get; set; }
    public Utilities.StatusCodes Status { get; set; }
    public string? Message { get; set; }
}
