using System.Reflection;
using System.Windows.Forms;

namespace PelvaZa.Common
{
    /// <summary>Turns on the protected double buffering of controls that the designer cannot reach.</summary>
    public static class NativeMethods
    {
        public static void EnableDoubleBuffer(Control control) => control.DoubleBuffered(true);

        public static void DoubleBuffered(this Control control, bool enabled) =>
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(control, enabled, null);
    }
}
