// Stand-in for Livet (compile-only; WPF does not run here): LivetWeakEventListener, which
// subscribes a handler to an event until it is disposed.
using System;

namespace Livet.EventListeners.WeakEvents
{
    /// <summary>
    /// Subscribes the handler to an event through the given add/remove actions and unsubscribes
    /// it on Dispose. (The handler is held strongly here.)
    /// </summary>
    public class LivetWeakEventListener<THandler, TEventArgs> : IDisposable where TEventArgs : EventArgs
    {
        private THandler subscribed;
        private Action<THandler> remove;

        /// <summary>Converts the handler to the event's delegate type and subscribes it.</summary>
        public LivetWeakEventListener(Func<EventHandler<TEventArgs>, THandler> conversion, Action<THandler> add, Action<THandler> remove, EventHandler<TEventArgs> handler)
        {
            if (conversion == null) throw new ArgumentNullException(nameof(conversion));
            if (add == null) throw new ArgumentNullException(nameof(add));
            if (remove == null) throw new ArgumentNullException(nameof(remove));
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            this.remove = remove;
            subscribed = conversion(handler);
            add(subscribed);
        }

        /// <summary>Unsubscribes the handler.</summary>
        public void Dispose()
        {
            var action = remove;
            remove = null;
            action?.Invoke(subscribed);
            subscribed = default(THandler);
        }
    }
}
