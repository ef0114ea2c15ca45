/*
 * Selects the rows holding the given data items in the associated DataGridEx and scrolls to the
 * first selected row. An empty or null collection clears the selection instead.
 */
using System.Collections;
using System.Windows.Controls;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// DataGridExコントロールに対し、指定の要素を選択させるメッセージアクション
    /// </summary>
    public class SelectDataGridRowsInteractionMessageAction :
        InteractionMessageAction<DataGridEx>
    {
        public SelectDataGridRowsInteractionMessageAction()
        {
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (message is GenericInteractionMessage<ICollection> casted)
            {
                SelectRows(casted.Value);
            }
        }

        private void SelectRows(ICollection target)
        {
            DataGridEx grid = AssociatedObject;
            // Nothing happens when no grid is attached.
            if (grid == null) return;

            // The clearing path calls UnselectAll directly on the calling thread, while the
            // selecting path goes through the UI dispatcher.
            if (target == null || target.Count <= 0)
            {
                grid.UnselectAll();
                return;
            }

            // Invoke is synchronous, so the selection is in place when the message returns.
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                grid.SelectRows(target);
                // Scrolling targets the first entry of SelectedItems, which may be none if no item
                // in the collection matched a row.
                if (0 < grid.SelectedItems.Count)
                {
                    grid.ScrollIntoView(grid.SelectedItems[0]);
                }
            });
        }
    }
}
