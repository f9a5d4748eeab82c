/*
 * Declares the argument types the frequency manager panel uses for its events: a detailed
 * frequency-activity record, a scanning flag, data-free notices for group and protocol updates,
 * and a frequency-change pair. The file also holds a wait handle and a read-only text property,
 * both static and shared by all panel instances.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Radio;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrPanel : UserControl
    {
        /// <summary>
        /// Starts unsignaled, and each Set releases one waiting thread before resetting itself.
        /// Because the field is static, one Set affects waiters across every panel instance.
        /// </summary>
        private static readonly AutoResetEvent PauseForBusyTest = new AutoResetEvent(false);
        /// <summary>
        /// Every property is a plain settable auto-property with no validation. Receivers get
        /// exactly what the raiser assigned, and unset strings stay null.
        /// </summary>
        public class FrequencyActivityEventArgs : EventArgs
        {
            public DateTime ReceptionStart { get; set; }
            public DateTime ReceptionEnd { get; set; }
            public int TimeoutSeconds { get; set; }
            public long Frequency { get; set; }
            public long Center { get; set; }
            public string Description { get; set; }
            public string Mode { get; set; }
            public string Protocol { get; set; }
            public string Service { get; set; }
            public string CallSign { get; set; }
            public bool ShiftEnabled { get; set; }
            public int Shift { get; set; }
            public string FilterType { get; set; }
            public int FilterBandwidth { get; set; }
            public bool SquelchEnabled { get; set; }
            public int Squelch { get; set; }
            public int CwShift { get; set; }
            public string Notes { get; set; }
            public DateTime DateUpdated { get; set; }
            public bool Locked { get; set; }
            public bool Flagged { get; set; }
            public int MinimumSignalStrength { get; set; }
            public int ActualSignalStrength { get; set; }
            public bool Heard { get; set; }
            public int StepSize { get; set; }
            public string LogReason { get; set; }
        }

        public class ScannerStateChangedEventArgs : EventArgs
        {
            public bool IsScanning { get; set; }
        }

        /// <summary>
        /// Carries no data, so the event itself is the whole message.
        /// </summary>
        public class GroupsUpdatedEventArgs : EventArgs
        {
        }

        /// <summary>
        /// Like the groups notice, it has no members.
        /// </summary>
        public class ProtocolsUpdatedEventArgs : EventArgs
        {
        }

        public class FreqChangeEventArgs : EventArgs
        {
            public long Frequency { get; set; }
            public string Description { get; set; }
        }

        public static string Copyright { get; } = "Copyright © Sam Rivers 2022";
    }
}
