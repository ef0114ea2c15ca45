/*
 * Selects the tree items of the associated TreeViewEx that match the given data values, or clears
 * the selection for a null or empty collection. The work runs on the tree's own dispatcher at
 * ContextIdle priority, and the sender waits for it to finish.
 */
using System.Collections;
using System.Windows;
using System.Windows.Threading;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// 指定のデータ要素をツリービューの表示項目と照合し、項目を選択させるメッセージアクション
    /// </summary>
    public class SelectTreeViewItemsInteractionMessageAction :
        InteractionMessageAction<TreeViewEx>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectTreeViewItemsInteractionMessageAction()
        {
            // Selection also happens while the hosting window is inactive.
            InvokeActionOnlyWhenWindowIsActive = false;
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
                SelectItems(casted.Value);
            }
        }

        private void SelectItems(ICollection target)
        {
            TreeViewEx treeView = AssociatedObject;
            // The null check happens before dispatching, so a detached action queues nothing.
            if (treeView == null) return;

            // フィルタリングでツリーアイテムが作成されるのは念のためDispatcherを挟む
            treeView.Dispatcher.Invoke(DispatcherPriority.ContextIdle,
                new System.Action(() =>
            {
                // Unlike the DataGrid variant, the empty check runs inside the dispatched
                // callback, so clearing is also delayed until ContextIdle.
                if (target == null || target.Count <= 0)
                {
                    treeView.UnselectAll();
                    return;
                }

                // Matching the values to tree items is done by the TreeViewEx method.
                treeView.SelectValues(target);
            }));
        }
    }
}
