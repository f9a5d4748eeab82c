using System;
using System.Windows.Forms;

namespace PelvaZa.Scheduler;

/// <summary>A grid cell holding a date, edited with a date picker.</summary>
public class CalendarCell : DataGridViewTextBoxCell
{
    public CalendarCell()
    {
        Style.Format = Format;
    }

    /// <summary>How the cell shows its value, and how its picker edits it.</summary>
    protected virtual string Format => "d";

    public override Type EditType => typeof(DateTimeEditingControl);

    public override Type ValueType => typeof(DateTime);

    public override object DefaultNewRowValue => DateTime.Now;

    public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        // A grid that keeps its own text box for text cells (Mono's does) edits the formatted
        // text instead, which parses back to a DateTime.
        if (!(DataGridView.EditingControl is DateTimeEditingControl picker)) return;
        picker.Format = DateTimePickerFormat.Custom;
        picker.CustomFormat = Format == "d" ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : Format;
        picker.ShowUpDown = Format != "d";
        picker.Value = Value is DateTime value ? value : (DateTime)DefaultNewRowValue;
    }
}

/// <summary>A grid cell holding a time of day, edited with an up-down time picker.</summary>
public class TimeCell : CalendarCell
{
    protected override string Format => "HH:mm";
}

/// <summary>The date and time picker that edits a CalendarCell or TimeCell in place.</summary>
internal class DateTimeEditingControl : DateTimePicker, IDataGridViewEditingControl
{
    public DataGridView EditingControlDataGridView { get; set; }

    public object EditingControlFormattedValue
    {
        get => Value.ToString(CustomFormat);
        set
        {
            if (value is string text && DateTime.TryParse(text, out var parsed)) Value = parsed;
        }
    }

    public int EditingControlRowIndex { get; set; }

    public bool EditingControlValueChanged { get; set; }

    public Cursor EditingPanelCursor => base.Cursor;

    public bool RepositionEditingControlOnValueChange => false;

    public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) => EditingControlFormattedValue;

    public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
    {
        Font = dataGridViewCellStyle.Font;
    }

    /// <summary>The picker keeps the keys it uses to move between and change its fields.</summary>
    public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) =>
        (key & Keys.KeyCode) is Keys.Left or Keys.Right or Keys.Up or Keys.Down or Keys.Home or Keys.End
            or Keys.PageUp or Keys.PageDown || !dataGridViewWantsInputKey;

    public void PrepareEditingControlForEdit(bool selectAll)
    {
    }

    protected override void OnValueChanged(EventArgs eventargs)
    {
        // Tells the grid the cell changed, so the new value is committed.
        EditingControlValueChanged = true;
        EditingControlDataGridView?.NotifyCurrentCellDirty(true);
        base.OnValueChanged(eventargs);
    }
}
