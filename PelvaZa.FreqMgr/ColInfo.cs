/*
 * Serializable holder of a name, index and width, all set only inside the assembly.
 */
using System;

namespace PelvaZa.FreqMgr {
    [Serializable]
    public class ColInfo {

        internal string Name { get; set; }
        internal int Index { get; set; }
        internal int Width { get; set; }

        /// <summary>
        /// Leaves Name null and Index and Width at zero.
        /// </summary>
        public ColInfo() {
        }

        internal static string Copyright { get; } = "Copyright © Alex Morgan 2022";
    }
}
