// Stand-in for Livet (compile-only; WPF does not run here): the core helpers DispatcherHelper,
// ViewModel, LivetCompositeDisposable and AnonymousDisposable, and the XAML namespace mapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Threading;
using Livet.Messaging;

[assembly: XmlnsDefinition("http://schemas.livet-mvvm.net/2011/wpf", "Livet.Behaviors.Messaging")]

namespace Livet
{
    /// <summary>
    /// Holds the UI thread's dispatcher; the application sets it at start-up.
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>The dispatcher of the UI thread.</summary>
        public static Dispatcher UIDispatcher { get; set; }
    }

    /// <summary>
    /// A disposable that runs an action when it is disposed (once).
    /// </summary>
    public sealed class AnonymousDisposable : IDisposable
    {
        private Action releaseAction;

        /// <summary>Creates the disposable with the action to run on Dispose.</summary>
        public AnonymousDisposable(Action releaseAction)
        {
            this.releaseAction = releaseAction ?? throw new ArgumentNullException(nameof(releaseAction));
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            var action = releaseAction;
            releaseAction = null;
            action?.Invoke();
        }
    }

    /// <summary>
    /// A collection of disposables that disposes them all when it is disposed.
    /// </summary>
    public class LivetCompositeDisposable : IEnumerable<IDisposable>, IDisposable
    {
        private readonly List<IDisposable> items = new List<IDisposable>();
        private bool disposed;

        /// <summary>Adds an item; once disposed, the item is disposed at once instead.</summary>
        public void Add(IDisposable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            lock (items)
            {
                if (!disposed)
                {
                    items.Add(item);
                    return;
                }
            }
            item.Dispose();
        }

        /// <summary>Removes an item without disposing it.</summary>
        public bool Remove(IDisposable item)
        {
            lock (items) { return items.Remove(item); }
        }

        /// <summary>Removes every item without disposing them.</summary>
        public void Clear()
        {
            lock (items) { items.Clear(); }
        }

        /// <inheritdoc/>
        public IEnumerator<IDisposable> GetEnumerator()
        {
            lock (items) { return ((IEnumerable<IDisposable>)items.ToArray()).GetEnumerator(); }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Disposes every item and empties the collection.</summary>
        public void Dispose()
        {
            IDisposable[] toDispose;
            lock (items)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                toDispose = items.ToArray();
                items.Clear();
            }
            foreach (var item in toDispose)
            {
                item.Dispose();
            }
        }
    }

    /// <summary>
    /// A view model with its messenger to the view.
    /// </summary>
    public abstract class ViewModel
    {
        private InteractionMessenger messenger;

        /// <summary>The messenger the view's triggers listen to.</summary>
        public InteractionMessenger Messenger => messenger ?? (messenger = new InteractionMessenger());
    }
}

namespace Livet.Commands
{
    /// <summary>Keeps the namespace that callers import.</summary>
    internal static class NamespaceMarker
    {
    }
}
