using System;

namespace PelvaZa.DataTools
{
    /// <summary>
    /// Inside PelvaZa.DataTools this type takes precedence over System.IO.ErrorEventArgs, even
    /// where System.IO is imported.
    /// </summary>
    internal class ErrorEventArgs : EventArgs
    {
        internal string Message { get; set; }
    }
}
