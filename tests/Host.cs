using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp;
using SDRSharp.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelvaZa.Tests
{
    /// <summary>
    /// The host stand-in's window with the given plug-ins, shown and pumped as a user would see
    /// it. Every message box that opens meanwhile is answered and kept in Dialogs.
    /// </summary>
    internal sealed class Host : IDisposable
    {
        private readonly System.Windows.Forms.Timer _dialogWatch = new() { Interval = 100 };
        private readonly HashSet<Form> _answered = new();
        private readonly DateTime _shown;

        public Host(params ISharpPlugin[] plugins)
        {
            _dialogWatch.Tick += (s, e) => CloseMessageBoxes();
            _dialogWatch.Start();
            Window = new MainForm(plugins);
            Window.Show();
            _shown = DateTime.Now;
            Pump();
        }

        public MainForm Window { get; }

        public List<string> Dialogs { get; } = new();

        /// <summary>Answers the message boxes with Cancel or No instead.</summary>
        public bool Refuse { get; set; }

        /// <summary>A fresh settings file and no databases, with the given settings.</summary>
        public static void Reset(params string[] keysAndValues)
        {
            foreach (var file in Directory.GetFiles(Shared.DatabasePath, "*.db").Append(Shared.DatabasePath + "PelvaZa.FreqMgr.Browse.dat")) File.Delete(file);
            File.WriteAllText(Shared.DatabasePath + "PelvaZa.FreqMgr.Config", "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings/></configuration>");
            FmsConfig.SaveSetting("CurrentDatabase", string.Empty);
            for (var i = 0; i < keysAndValues.Length; i += 2) FmsConfig.SaveSetting(keysAndValues[i], keysAndValues[i + 1]);
            Shared.BuildConnectionString();
        }

        /// <summary>Runs SQL on the current frequency database and returns the first value.</summary>
        public static object Sql(string sql)
        {
            using (var conn = Shared.GetSqlConnection())
                return new SQLiteCommand(sql, conn).ExecuteScalar();
        }

        /// <summary>The first column of every row the SQL returns.</summary>
        public static string[] Names(string sql)
        {
            using (var conn = Shared.GetSqlConnection())
            using (var reader = new SQLiteCommand(sql, conn).ExecuteReader())
            {
                var names = new List<string>();
                while (reader.Read()) names.Add(reader.GetValue(0).ToString());
                return names.ToArray();
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        /// <summary>Calls a method the window itself wires to a user's action.</summary>
        public static void Call(object owner, string name, params object[] args) =>
            (owner as Type ?? owner.GetType()).GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(owner is Type ? null : owner, args);

        /// <summary>
        /// Runs the action on the thread that owns the control, pumping this thread meanwhile, so
        /// a message box the action opens is still answered; its exception is thrown here.
        /// </summary>
        public static void On(Control control, Action action)
        {
            if (!control.InvokeRequired)
            {
                action();
                return;
            }
            Exception error = null;
            var done = control.BeginInvoke(new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            }));
            Assert.True(Pump(() => done.IsCompleted, 20000), "The form's thread did not finish the step");
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Starts the action on the control's thread without waiting, for one that opens a modal dialog.</summary>
        public static void Post(Control control, Action action) => control.BeginInvoke(action);

        /// <summary>Waits for a visible form of the type and returns it.</summary>
        public static T Open<T>() where T : Form
        {
            Assert.True(Pump(() => Application.OpenForms.OfType<T>().Any(f => f.Visible)), typeof(T).Name + " did not open");
            return Application.OpenForms.OfType<T>().First(f => f.Visible);
        }

        /// <summary>
        /// Runs the action on the first open form of the type once it shows, from whatever message
        /// loop runs next on this thread (a modal dialog's included).
        /// </summary>
        public static void WhenOpen<T>(Action<T> action) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                On(form, () => action(form));
            };
            timer.Start();
        }

        /// <summary>Runs the message loop until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until = null, int milliseconds = 300)
        {
            var end = DateTime.Now.AddMilliseconds(until == null ? milliseconds : Math.Max(milliseconds, 30000));
            do
            {
                Application.DoEvents();
                if (until != null && until()) return true;
                Thread.Sleep(10);
            } while (DateTime.Now < end);
            return until == null;
        }

        private void CloseMessageBoxes()
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && !_answered.Contains(f)).ToList())
            {
                _answered.Add(box);
                var text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box);
                Dialogs.Add($"{box.Text}: {text}");
                // Answered as a user who agrees: OK or Yes where the box offers it.
                var agree = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") is var text && (Refuse ? text is "Cancel" or "No" : text is "OK" or "Yes"));
                Action answer = () =>
                {
                    if (agree != null) agree.PerformClick();
                    else box.Close();
                };
                if (box.InvokeRequired) box.BeginInvoke(answer);
                else answer();
            }
        }

        public void Dispose()
        {
            // The Frequency Manager measures the spectrum on a thread of its own two seconds after
            // it shows; the window stays until that has run.
            var left = TimeSpan.FromSeconds(2.5) - (DateTime.Now - _shown);
            if (left > TimeSpan.Zero) Pump(milliseconds: (int)left.TotalMilliseconds);
            Window.Close();
            Window.Dispose();
            Pump();
            _dialogWatch.Dispose();
        }
    }
}
