using System;

namespace PelvaZa.Common
{
    /// <summary>Raised when the groups change; it carries no data, handlers reload the groups.</summary>
    public class GroupsUpdatedEventArgs : EventArgs
    {
    }

    /// <summary>One scanner decision: the frequency, what was decided, and whether the frequency is new.</summary>
    public class DecisionEventArgs : EventArgs
    {
        public long Freq { get; set; }
        public string Decision { get; set; }
        public bool NewFreq { get; set; }
    }
}
