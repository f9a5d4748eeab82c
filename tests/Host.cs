using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SDRSharp;
using SDRSharp.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelvaZa.Tests
{
    /// <summary>The host stand-in's window with the given plug-ins, shown and pumped as a user would see it.</summary>
    internal sealed class Host : IDisposable
    {
        public Host(params ISharpPlugin[] plugins)
        {
            Window = new MainForm(plugins);
            Window.Show();
            Pump();
        }

        public MainForm Window { get; }

        public static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        /// <summary>Runs the message loop until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until = null, int milliseconds = 300)
        {
            var end = DateTime.Now.AddMilliseconds(until == null ? milliseconds : Math.Max(milliseconds, 10000));
            do
            {
                Application.DoEvents();
                if (until != null && until()) return true;
                Thread.Sleep(10);
            } while (DateTime.Now < end);
            return until == null;
        }

        public void Dispose()
        {
            Window.Close();
            Window.Dispose();
            Pump();
        }
    }
}
