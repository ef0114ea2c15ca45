using System;

namespace LmCore
{
    /// <summary>
    /// The data of the event raised when the marker's inner marker name has changed.
    /// </summary>
    public class InnerMarkerNameChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The new marker name, as the marker returned it.
        /// </summary>
        public string NewValue { get; private set; }

        public InnerMarkerNameChangedEventArgs(string newValue)
        {
            this.NewValue = newValue;
        }
    }
}
