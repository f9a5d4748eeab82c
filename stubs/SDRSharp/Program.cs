// Stand-in for the SDR# host program's start: loads the plug-ins beside it and shows the window.
using System;
using System.Windows.Forms;

namespace SDRSharp
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm(MainForm.FindPlugins(AppDomain.CurrentDomain.BaseDirectory)));
        }
    }
}
