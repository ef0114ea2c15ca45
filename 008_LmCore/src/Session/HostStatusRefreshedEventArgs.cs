using System;

namespace LmCore.Session
{
    /// <summary>
    /// Provides information for events that are raised after the system status is updated.
    /// </summary>
    public class HostStatusRefreshedEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves OldStatus and NewStatus null, so handlers that receive this form must allow for a
        /// missing status on either side.
        /// </summary>
        public HostStatusRefreshedEventArgs()
            : this(null, null)
        { }

        public HostStatusRefreshedEventArgs(HostStatus oldStatus, HostStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public HostStatus OldStatus { get; private set; }

        public HostStatus NewStatus { get; private set; }
    }
}
