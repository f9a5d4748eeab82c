using System;
using System.Windows.Forms;

namespace PelvaZa.Scheduler;

/// <summary>
/// This grid column shows and edits its cells as TimeCell.
/// </summary>
public class TimeColumn : DataGridViewColumn
{
    public TimeColumn()
        : base(new TimeCell())
    {
    }

    public override DataGridViewCell CellTemplate
    {
        get => base.CellTemplate;
        set
        {
            // Null is passed through to the base. Any other template must be a TimeCell or a
            // subclass of it.
            if (value != null && !typeof(TimeCell).IsAssignableFrom(value.GetType()))
                throw new InvalidCastException("Must be a TimeCell");
            base.CellTemplate = value;
        }
    }

    public static string Copyright { get; } = "Copyright © Sam Porter 2022";
}
