/*
 * Lists the schedules by name and runs every change as SQL against the shared database. Each
 * action opens its own connection and then reloads the list. The list is bound with Id as its
 * value, so SelectedId is the row's Id, or 0 when nothing is selected. Choose sets SchedId and
 * closes the dialog only for a real Id, so closing any other way leaves SchedId as it was.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;
using PelvaZa.Common;

namespace PelvaZa.Scheduler;

/// <summary>
/// The "Manage Schedules" dialog: lists the schedules; creates one or edits its rows in AddEdit,
/// renames and deletes one, and chooses one to run (SchedId stays 0 when none is chosen).
/// </summary>
internal sealed class Manage : Form
{
    private const string PluginDisplayName = "ᶠᵐˢ Scheduler";
    private readonly ThemeData _theme;
    private readonly ListBox schedules = new() { Name = "schedules", Dock = DockStyle.Fill, DisplayMember = "Name", ValueMember = "Id" };
    private readonly TextBox nameBox = new() { Name = "nameBox", Dock = DockStyle.Bottom };

    public Manage(ThemeData theme)
    {
        _theme = theme;
        Text = "ᶠᵐˢ Manage Schedules";
        Size = new Size(420, 360);
        StartPosition = FormStartPosition.CenterParent;
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 110, FlowDirection = FlowDirection.TopDown };
        // Each tuple gives a button's name, caption and click handler. The panel stacks them
        // top-down in this order.
        foreach (var (name, text, click) in new (string, string, EventHandler)[]
                 {
                     ("newButton", "New...", (s, e) => EditSchedule(0)),
                     ("editButton", "Edit...", (s, e) => EditSchedule(SelectedId)),
                     ("renameButton", "Rename", RenameClick),
                     ("deleteButton", "Delete", DeleteClick),
                     ("chooseButton", "Choose", ChooseClick),
                     ("closeButton", "Close", (s, e) => Close())
                 })
        {
            var button = new Button { Name = name, Text = text, Width = 100 };
            button.Click += click;
            buttons.Controls.Add(button);
        }
        Controls.Add(schedules);
        Controls.Add(nameBox);
        Controls.Add(buttons);
        // Copies the selected schedule's name into the text box, ready for Rename to edit.
        schedules.SelectedIndexChanged += (s, e) => nameBox.Text = schedules.Text;
        LoadSchedules();
    }

    /// <summary>The chosen schedule's Id, or 0.</summary>
    public long SchedId { get; private set; }

    /// <summary>
    /// Convert accepts whatever numeric type the DataTable holds for Id. A null SelectedValue, as
    /// with an empty list, gives 0.
    /// </summary>
    private long SelectedId => schedules.SelectedValue is null ? 0 : Convert.ToInt64(schedules.SelectedValue);

    private void LoadSchedules()
    {
        var table = new DataTable();
        using (var conn = Shared.GetSqlConnection())
        using (var adapter = new SQLiteDataAdapter("select Id, Name from Schedules order by Name", conn))
        {
            adapter.Fill(table);
        }
        // Setting a new DataSource rebuilds the list, so it reflects the latest inserts, renames
        // and deletes.
        schedules.DataSource = table;
    }

    private void Execute(string sql, long id, string? name = null)
    {
        using (var conn = Shared.GetSqlConnection())
        {
            var cmd = new SQLiteCommand(sql, conn);
            cmd.Parameters.AddWithValue("@id", id);
            cmd.Parameters.AddWithValue("@name", name);
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>AddEdit creates a schedule for id 0, or edits the rows and name of the given one.</summary>
    private void EditSchedule(long id)
    {
        // The dialog is modal. The list reloads after it closes however it ended, because AddEdit
        // may have created or renamed a schedule.
        using (var addEdit = new AddEdit(id, _theme) { Icon = Icon })
        {
            addEdit.ShowDialog(this);
        }
        LoadSchedules();
    }

    private void RenameClick(object? sender, EventArgs e)
    {
        // Does nothing when no schedule is selected or the new name is blank. The name is trimmed
        // before it is saved.
        if (SelectedId == 0 || nameBox.Text.Trim().Length == 0) return;
        Execute("update Schedules set Name = @name where Id = @id", SelectedId, nameBox.Text.Trim());
        LoadSchedules();
    }

    private void DeleteClick(object? sender, EventArgs e)
    {
        if (SelectedId == 0) return;
        if (MessageBox.Show($"{schedules.Text}\n\rAre you sure you want to delete this Schedule?", $"{PluginDisplayName} Warning",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
        // The detail rows are deleted first so that no ScheduleDetails rows are left pointing at a
        // removed schedule.
        Execute("delete from ScheduleDetails where SchedId = @id", SelectedId);
        Execute("delete from Schedules where Id = @id", SelectedId);
        LoadSchedules();
    }

    private void ChooseClick(object? sender, EventArgs e)
    {
        // SchedId is set even when nothing is selected. Choose with no selection therefore resets
        // it to 0 and keeps the dialog open.
        SchedId = SelectedId;
        if (SchedId != 0) Close();
    }
}
