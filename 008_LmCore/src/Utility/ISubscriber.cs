namespace LmCore.Utility
{
    /// <summary>
    /// Subscriber interface can subscribe specific type events.
    /// </summary>
    /// <typeparam name="TEventType">The type of event to subscribe.</typeparam>
    public interface ISubscriber<TEventType>
    {
        /// <summary>
        /// Handles the event that published.
        /// </summary>
        /// <param name="e">The event.</param>
        void OnPublished(TEventType e);
    }
}
