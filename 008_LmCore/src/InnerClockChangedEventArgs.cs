using System;

namespace LmCore
{
    /// <summary>
    /// The data of the event raised when the marker's inner clock has changed.
    /// </summary>
    public class InnerClockChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The marker's new clock time.
        /// </summary>
        public DateTime NewValue { get; private set; }

        public InnerClockChangedEventArgs(DateTime newValue)
        {
            this.NewValue = newValue;
        }
    }
}
