/*
 * Applies a Predicate<object> from a GenericInteractionMessage as the filter of the associated
 * TreeView's root items. The predicate is set on the default collection view of the tree's
 * ItemsSource. The tree's own dispatcher runs it at ContextIdle priority, and the call waits for
 * it to finish. Only the top-level collection view is filtered; child collections are not touched
 * by this code.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using System.Windows.Threading;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// ツリービューの表示内容をフィルタリングするメッセージアクション
    /// </summary>
    public class FilterTreeViewContentInteractionMessageAction :
        InteractionMessageAction<TreeView>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FilterTreeViewContentInteractionMessageAction()
        {
            // Filtering also runs while the hosting window is inactive.
            InvokeActionOnlyWhenWindowIsActive = false;
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (message is GenericInteractionMessage<Predicate<object>> casted)
            {
                Filter(casted.Value);
            }
        }

        private void Filter(Predicate<object> predicate)
        {
            TreeView treeView = AssociatedObject;
            // The null check happens on the calling thread, so a detached action never queues any
            // work.
            if (treeView == null) return;

            // ContextIdle runs the callback after higher-priority work such as layout and
            // rendering that is already queued; Invoke still blocks the caller until it completes.
            treeView.Dispatcher.Invoke(DispatcherPriority.ContextIdle,
                new Action(() =>
                {
                    // ツリーの表示はItemsSourceにバインドされたもの(GetDefaultViewで取得できるもの)
                    // を見ているので、そっちを更新する必要がある。
                    if (treeView != null)
                    {
                        ICollectionView cv = CollectionViewSource.GetDefaultView(treeView.ItemsSource);
                        if (cv != null && cv.CanFilter)
                        {
                            // A null predicate clears the filter and shows every root item again.
                            cv.Filter = predicate;
                        }
                    }
                }));
        }

        /// <summary>
        /// Required so Freezable cloning produces this derived type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new FilterTreeViewContentInteractionMessageAction();
        }
    }
}
