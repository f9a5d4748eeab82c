/*
 * Serializable exception type derived from ApplicationException, created with or without a
 * message.
 */
using System;

#pragma warning disable SYSLIB0051

namespace PelvaZa.DataTools
{
    [Serializable]
    internal class EmptyFileException : ApplicationException
    {
        internal EmptyFileException()
        {
            
        }
        internal EmptyFileException(string message) : base(message)
        {

        }
    }
}
