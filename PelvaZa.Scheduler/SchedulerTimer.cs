/*
 * Steps a radio through a table of timed tuning events. Column 0 of each row is the start time,
 * column 1 the frequency and column 2 a description. Start picks the first event to run, or with
 * IgnoreDates moves every event to its next clock time and re-sorts. It then announces that event
 * and starts a one-second timer. Each TimerProc tick waits for the target time, saves the user's
 * tuning settings once, tunes, reports, and moves to the next row, calling Stop after the last
 * one. Stop halts the timer, reports the end and restores the saved settings; the state is shared
 * between the caller's thread and the timer's callbacks.
 */
using System;
using System.Data;
using System.Threading;
using SDRSharp.Common;
using SDRSharp.Radio;
using Timer = System.Threading.Timer;

namespace PelvaZa.Scheduler;

public class SchedulerTimer : IDisposable
{
    internal delegate void NextEventFiredHandler(object sender, NextEventFiredArgs e);

    internal delegate void StatusEventFiredHandler(object sender, StatusEventFiredArgs e);

    /// <summary>
    /// Used both as the log text and as the AllDataInPast status message when no dated event lies
    /// in the future.
    /// </summary>
    private const string IsNotATimeMachine =
        "All dates in this schedule are in the past; the schedule cannot be run.  This is not a time machine!";

    private readonly ISharpControl _controlInterface;
    private readonly string _fileTarget;
    /// <summary>
    /// Index into _events of the row held in _scheduledEvent; TimerProc advances it after each tune
    /// and compares it with _eventCount.
    /// </summary>
    private int _counter;
    private DataTable _events;
    private int _eventCount;
    private Timer _eventTimer;
    private string _scheduleName;
    private DataRow _scheduledEvent;
    private DateTime _targetDateTime;
    /// <summary>
    /// _saveTuningLimit and _saveTuningStyle hold the user's values from the first tick that tunes.
    /// _tuningSaved stops later ticks from overwriting them with the scheduler's own values and
    /// tells Stop whether there is anything to restore.
    /// </summary>
    private float _saveTuningLimit;
    private TuningStyle _saveTuningStyle;
    private bool _tuningSaved;
    /// <summary>
    /// Nothing in this class clears this flag, so once Stop has run, later Stop calls return at
    /// once and ticks end without tuning.
    /// </summary>
    private bool _stopRequested;

    public SchedulerTimer(ISharpControl control, string fileTarget)
    {
        _controlInterface = control;
        _fileTarget = fileTarget;
    }

    /// <summary>
    /// Stop sets this back to false after writing its own line, so a later run logs only if the
    /// caller sets it again.
    /// </summary>
    public bool LogActivities { get; set; }
    public bool IgnoreDates { get; set; }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    internal event StatusEventFiredHandler OnUpdateStatus;

    internal event NextEventFiredHandler OnNextEventStatus;

    /// <summary>
    /// Returns true only when the timer was created. An empty table, a schedule wholly in the past
    /// or any exception returns false, with a status sent if OnUpdateStatus has subscribers.
    /// </summary>
    public bool Start(DataTable events, string scheduleName)
    {
        try
        {
            var i = 0;
            _scheduleName = scheduleName;
            if (LogActivities)
            {
                Utilities.Logger(_fileTarget, null, new string('-', 50));
                Utilities.Logger(_fileTarget, null, "Started Schedule " + _scheduleName);
                Utilities.Logger(_fileTarget, null, $"Ignore Dates = {IgnoreDates}");
            }

            _eventCount = events.Rows.Count;
            if (_eventCount > 0)
            {
                // if we are ignoring dates, move each event to today or tomorrow
                if (IgnoreDates)
                {
                    var now = DateTime.Now;
                    var tomorrow = now.AddDays(1);
                    for (var x = 0; x <= _eventCount - 1; x++)
                    {
                        var eventDateTime = Convert.ToDateTime(events.Rows[x].ItemArray[0]);
                        var timeOfDay = eventDateTime.TimeOfDay;
                        DateTime nextStart;

                        var dtNow = DateTime.Now;
                        // Parsing the "HH:mm" text gives the current minute with zero seconds, so
                        // an event within the current minute stays today and fires on the first
                        // tick. For example, at 14:30:20 an event at 14:30 stays today, while one
                        // at 09:15 moves to tomorrow.
                        var nowMinute = Convert.ToDateTime(dtNow.ToString("HH:mm"));
                        if (timeOfDay >= nowMinute.TimeOfDay)
                            nextStart = new DateTime(now.Year, now.Month, now.Day, eventDateTime.Hour, eventDateTime.Minute, 0);
                        else
                            nextStart = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, eventDateTime.Hour, eventDateTime.Minute, 0);

                        // The yyyy-MM-dd HH:mm layout orders the same as text or as a date, so the
                        // sort below is chronological either way.
                        events.Rows[x]["StartDateTime"] = $"{nextStart:yyyy-MM-dd HH:mm:00}";
                        events.AcceptChanges();
                    }

                    // re-sort the dataset
                    var dv = events.DefaultView;
                    dv.Sort = "StartDateTime";
                    // ToTable returns a new table in sorted order; that copy is what gets stored
                    // in _events. The caller's rows have still had their start times rewritten.
                    events = dv.ToTable();

                    i = 0;
                }
                else
                {
                    // Only leading past rows are skipped; scanning stops at the first row not in
                    // the past, and rows after it are not checked.
                    var startDateTime = Convert.ToDateTime(events.Rows[0].ItemArray[0]);
                    do
                    {
                        if (startDateTime < DateTime.Now)
                        {
                            var when = $"{startDateTime.ToShortDateString()} {startDateTime:HH:mm}";
                            if (LogActivities)
                                Utilities.Logger(_fileTarget, null, "Skipped Scheduled Time " + when + " because it is in the past");
                            i++;
                            // After the last row is skipped, Rows[i] throws. startDateTime keeps its past
                            // value and the loop then ends on the count check.
                            try
                            {
                                startDateTime = Convert.ToDateTime(events.Rows[i].ItemArray[0]);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    } while (startDateTime < DateTime.Now && i < _eventCount);

                    // every event is in the past?  Not a time machine!
                    if (i == _eventCount)
                    {
                        // Unlike the other log calls, this one runs even when LogActivities is
                        // false.
                        Utilities.Logger(_fileTarget, null, IsNotATimeMachine);

                        if (OnUpdateStatus == null)
                            return false;

                        var status = new StatusEventFiredArgs
                        {
                            Frequency = 0,
                            Status = Utilities.StatusCodes.AllDataInPast,
                            Message = IsNotATimeMachine
                        };
                        OnUpdateStatus(this, status);
                        return false;
                    }
                }

                _events = events;
                _scheduledEvent = events.Rows[i];
                // Keeping _counter equal to i lets TimerProc step to the row after the one just
                // chosen.
                _counter = i;
                _targetDateTime = Convert.ToDateTime(_scheduledEvent.ItemArray[0]);

                if (OnNextEventStatus != null)
                {
                    // Convert.ToInt64 accepts the frequency stored either as a number or as
                    // numeric text.
                    var freq = Convert.ToInt64(_scheduledEvent.ItemArray[1]);
                    var e = new NextEventFiredArgs(new ScheduleEvent
                        { StartDateTime = _targetDateTime, Frequency = freq });
                    OnNextEventStatus(this, e);
                }

                var autoEvent = new AutoResetEvent(false);
                var timerCallback = new TimerCallback(TimerProc);
                // The first callback comes after one second and then every second, so an event
                // fires within about a second of its time.
                _eventTimer = new Timer(timerCallback, autoEvent, 1000, 1000);
            }
            else
            {
                var message = "Schedule " + _scheduleName + " contains no events.";
                if (LogActivities)
                    Utilities.Logger(_fileTarget, null, message);
                if (OnUpdateStatus == null)
                    return false;

                var status = new StatusEventFiredArgs
                {
                    Frequency = 0,
                    Status = Utilities.StatusCodes.Error,
                    Message = message
                };
                OnUpdateStatus(this, status);
                return false;
            }
        }
        catch (Exception ex)
        {
            var status = new StatusEventFiredArgs { Frequency = 0, Status = Utilities.StatusCodes.Error };
            var message = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
            status.Message = message;
            OnUpdateStatus?.Invoke(this, status);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stopping uses Change rather than Dispose, so the timer object stays alive until Dispose is
    /// called.
    /// </summary>
    public void Stop()
    {
        if (_stopRequested)
            return;

        try
        {
            // Change with -1 disables further ticks, but a callback already running can go on,
            // which is why TimerProc checks _stopRequested twice.
            _eventTimer?.Change(-1, -1);
            _stopRequested = true;
            var message = "Schedule " + _scheduleName + " ended";
            if (LogActivities)
                Utilities.Logger(_fileTarget, null, message);
            if (OnUpdateStatus != null)
            {
                var status = new StatusEventFiredArgs
                {
                    Frequency = 0,
                    Status = Utilities.StatusCodes.Ended,
                    Message = message
                };

                OnUpdateStatus(this, status);
            }

            LogActivities = false;
            
            // restore to previous settings
            if (_tuningSaved)
            {
                _controlInterface.TuningStyle = _saveTuningStyle;
                _controlInterface.TuningLimit = _saveTuningLimit;
            }
        }
        catch (Exception ex)
        {
            // If the failure came after LogActivities was cleared, for example while restoring
            // tuning, the error reaches only the status event.
            var message = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
            if (LogActivities)
                Utilities.Logger(_fileTarget, "ERROR", message);
            if (OnUpdateStatus != null)
            {
                var status = new StatusEventFiredArgs
                {
                    Frequency = 0,
                    Status = Utilities.StatusCodes.Error,
                    Message = message
                };

                OnUpdateStatus(this, status);
            }
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread each second. Until the current target time is reached it does
    /// nothing; then it tunes to that row and loads the next one as the new target.
    /// </summary>
    private void TimerProc(object state)
    {
        try
        {
            // stop?
            if (_stopRequested)
            {
                Stop();
                return;
            }

            // A target at or before the current time fires, so a past-due row fires on the next
            // tick.
            if (_targetDateTime > DateTime.Now)
                return;

            var frequency = Convert.ToInt64(_scheduledEvent.ItemArray[1]);
            if (!_tuningSaved)
            {
                _saveTuningLimit = _controlInterface.TuningLimit;
                _saveTuningStyle = _controlInterface.TuningStyle;
                _tuningSaved = true;
            }
            // These values are forced before every tune, not only the first, in case they were
            // changed between events.
            _controlInterface.TuningLimit = 0.5f;
            _controlInterface.TuningStyle = TuningStyle.CenterMarker;
            // A Stop that came in meanwhile may have given the user's settings back first.
            if (_stopRequested)
            {
                _controlInterface.TuningStyle = _saveTuningStyle;
                _controlInterface.TuningLimit = _saveTuningLimit;
                return;
            }
            _controlInterface.SetFrequency(frequency, true);
            var description = _scheduledEvent.ItemArray[2];
            if (LogActivities)
                Utilities.Logger(_fileTarget, null, $"Tuned to {frequency:N0}  {description}");

            if (OnUpdateStatus != null)
            {
                var status = new StatusEventFiredArgs
                {
                    Frequency = frequency,
                    Status = Utilities.StatusCodes.Success,
                    Message = string.Empty
                };

                OnUpdateStatus(this, status);
            }

            // With three events, tuning row 2 makes _counter 3, which reaches _eventCount and ends
            // the schedule.
            _counter++;
            if (_counter >= _eventCount)
            {
                if (LogActivities)
                    Utilities.Logger(_fileTarget, null, "No more events in this schedule");

                // Stop raises its own Ended status with frequency 0; the one below carries the
                // last tuned frequency, so subscribers see two Ended statuses.
                Stop();

                if (OnUpdateStatus == null)
                    return;

                var status = new StatusEventFiredArgs
                {
                    Frequency = frequency,
                    Status = Utilities.StatusCodes.Ended,
                    Message = string.Empty
                };

                OnUpdateStatus(this, status);
                return;
            }

            // If this row's time has already passed, it fires on the next tick, about a second
            // later.
            _scheduledEvent = _events.Rows[_counter];
            _targetDateTime = Convert.ToDateTime(_scheduledEvent.ItemArray[0]);

            if (OnNextEventStatus == null)
                return;

            var freq = Convert.ToInt64(_scheduledEvent.ItemArray[1]);
            var e = new NextEventFiredArgs(new ScheduleEvent { StartDateTime = _targetDateTime, Frequency = freq });
            OnNextEventStatus(this, e);
        }
        catch (Exception ex)
        {
            var status = new StatusEventFiredArgs { Frequency = 0, Status = Utilities.StatusCodes.Error };
            var message = "An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim();
            status.Message = message;
            OnUpdateStatus?.Invoke(this, status);
        }
    }

    /// <summary>
    /// Disposing only releases the timer; it does not call Stop, so saved tuning settings are
    /// restored only through Stop.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
            _eventTimer?.Dispose();
    }
}
