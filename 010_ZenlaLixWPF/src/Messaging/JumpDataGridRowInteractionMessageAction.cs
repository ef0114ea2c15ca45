/*
 * Scrolls the associated DataGrid to a given data item and reports whether it succeeded. The
 * grid's selection is cleared, the item is made current in the default collection view, and the
 * grid scrolls to it. All of this runs synchronously on the UI dispatcher, so the bool response is
 * final when the message returns.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using Livet;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// 指定のデータオブジェクトの行までスクロールする
    /// メッセージアクション
    /// </summary>
    public class JumpDataGridRowInteractionMessageAction :
        InteractionMessageAction<DataGrid>
    {
        public JumpDataGridRowInteractionMessageAction()
        {
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // The payload is the data item and the response is true only if the grid actually
            // scrolled to it.
            if (message is GenericResponsiveInteractionMessage<object, bool> casted)
            {
                casted.Response = Filter(casted.Value);
            }
        }

        private bool Filter(object dataItem)
        {
            // Captured by the dispatcher callback; Invoke is synchronous, so it is set before the
            // return reads it.
            bool isJumped = false;
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                DataGrid grid = AssociatedObject;
                if (grid != null)
                {
                    // Selection is cleared even when the item is null or cannot be found.
                    grid.UnselectAll();
                    if (dataItem != null)
                    {
                        ICollectionView cv = CollectionViewSource.GetDefaultView(grid.ItemsSource);
                        if (cv != null && !cv.IsEmpty)
                        {
                            // MoveCurrentTo returns false when the item is not in the view, for
                            // example because it is filtered out, and then no scroll happens.
                            bool result = cv.MoveCurrentTo(dataItem);
                            if (result)
                            {
                                // A null column scrolls only vertically to the row.
                                grid.ScrollIntoView(dataItem, null);
                                isJumped = true;
                            }
                        }
                    }
                }
            });
            return isJumped;
        }

        /// <summary>
        /// Required so Freezable cloning produces this derived type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new JumpDataGridRowInteractionMessageAction();
        }
    }
}
