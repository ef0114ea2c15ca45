namespace LmCore.Utility
{
    /// <summary>
    /// Aggregate event.
    /// </summary>
    /// <remarks>
    /// Share using a IoC container.
    /// </remarks>
    public interface IEventAggregator
    {
        /// <summary>
        /// Publish specified event type to subscribers.
        /// </summary>
        /// <typeparam name="TEventType">The event type.</typeparam>
        /// <param name="e">The event.</param>
        void Publish<TEventType>(TEventType e);

        /// <summary>
        /// Subscribe sepecified subscriber corresponding subscribers interface.
        /// </summary>
        /// <param name="subscriber">The subsriber.</param>
        void Subsribe(object subscriber);
    }
}
