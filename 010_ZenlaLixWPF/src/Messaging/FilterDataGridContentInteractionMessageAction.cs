/*
 * Applies a Predicate<object> from a GenericInteractionMessage as the filter of the associated
 * DataGrid's data. The predicate is set on the default collection view of the grid's ItemsSource,
 * synchronously on the UI dispatcher, after the current selection is cleared.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// データグリッドの表示内容をフィルタリングするメッセージアクション
    /// </summary>
    public class FilterDataGridContentInteractionMessageAction :
        InteractionMessageAction<DataGrid>
    {
        public FilterDataGridContentInteractionMessageAction()
        {
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // Only a message whose value is a Predicate<object> is handled; a null predicate is
            // passed through and removes any existing filter.
            if (message is GenericInteractionMessage<Predicate<object>> casted)
            {
                Filter(casted.Value);
            }
        }

        private void Filter(Predicate<object> predicate)
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                DataGrid grid = AssociatedObject;
                if (grid != null)
                {
                    // Selection is cleared first so that no row hidden by the new filter stays
                    // selected.
                    grid.UnselectAll();
                    // The default view is shared by every control bound to the same source
                    // collection, so they all see the filter.
                    ICollectionView cv = CollectionViewSource.GetDefaultView(grid.ItemsSource);
                    // If the view cannot filter, the predicate is dropped silently.
                    if (cv != null && cv.CanFilter)
                    {
                        cv.Filter = predicate;
                    }
                }
            });
        }

        /// <summary>
        /// A Freezable must be able to create a fresh instance of its own type; returning the base
        /// type here would break cloning of this action.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new FilterDataGridContentInteractionMessageAction();
        }
    }
}
