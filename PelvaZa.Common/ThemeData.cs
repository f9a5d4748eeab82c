/*
 * A plain settable holder for a theme's name, a dark flag and three System.Drawing colors; nothing
 * here validates or fills in the values.
 */
using System.Drawing;

namespace PelvaZa.Common
{
    public class ThemeData
    {
        public string FmsThemeName { get; set; }
        public bool FmsThemeIsDark { get; set; }
        public Color FmsForeColor { get; set; }
        public Color FmsBackColor { get; set; }
        public Color FmsPanlColor { get; set; }
    }
}
