/*
 * Keeps a ListBox's selected item scrolled into view, once at setup and again after every
 * SelectionChanged. The event arrives through a Livet weak event listener that is stored under a
 * tag and disposed at cleanup.
 */
using System;
using System.Windows.Controls;
using Livet.EventListeners;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;
using Livet.Behaviors;
using System.Windows.Threading;
using Livet;

namespace ZenlaLix.WPF.Behaviors
{
    public class ScrollSelectedListBoxItemBehavior :
        BehaviorBase<ListBox>
    {
        public ScrollSelectedListBoxItemBehavior()
            : base() { }

        protected override void OnSetup()
        {
            ListBox list = AssociatedObject;
            if (list != null)
            {
                SubscribeSelectionChangedEvent(list);
                this.ScrollIntoView(list);
            }

            return;
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();

            return;
        }

        private void SubscribeSelectionChangedEvent(ListBox list)
        {
            ThrowIf.Null(list, "list");

            string tag = "AssociatedObject_SelectionChanged";
            // Removing the old tagged listener first keeps repeated setups down to one
            // subscription.
            this.RemoveTaggedDisposable(tag);

            LivetWeakEventListener<
                SelectionChangedEventHandler,
                SelectionChangedEventArgs> listener =
                new LivetWeakEventListener<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                    h => { return new SelectionChangedEventHandler(h.Invoke); },
                    h => { list.SelectionChanged += h; },
                    h => { list.SelectionChanged -= h; },
                    this.OnSelectionChanged);
            this.AddTaggedDisposable(tag, listener);

            return;
        }

        /// <summary>
        /// Uses the sender rather than AssociatedObject and ignores senders that are not a ListBox.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = sender as ListBox;
            if (list == null) { return; }

            this.ScrollIntoView(list);

            return;
        }

        private void ScrollIntoView(ListBox list)
        {
            // ContextIdle priority runs after pending layout and render work, so the scroll
            // happens once that work is done. SelectedItem is read when the queued action runs, so
            // a selection cleared in the meantime causes no scroll.
            DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                if (list.SelectedItem != null)
                {
                    list.ScrollIntoView(list.SelectedItem);
                }
            }));

            return;
        }
    }
}
