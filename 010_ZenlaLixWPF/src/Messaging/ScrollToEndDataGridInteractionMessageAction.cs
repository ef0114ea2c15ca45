/*
 * Scrolls the associated DataGridEx to its last row by calling ScrollToEnd on the ScrollViewer
 * found inside it. The bool message chooses between a queued scroll at ContextIdle priority and a
 * synchronous one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// データグリッドを最下行までスクロールする
    /// メッセージアクション
    /// </summary>
    public class ScrollToEndDataGridInteractionMessageAction :
        InteractionMessageAction<DataGridEx>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScrollToEndDataGridInteractionMessageAction()
        {
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (message is GenericInteractionMessage<bool> casted)
            {
                ScrollToEnd(casted.Value);
            }
        }

        private void ScrollToEnd(bool isAsync)
        {
            DataGridEx grid = AssociatedObject;
            // All checks run on the calling thread before anything is dispatched; an empty grid or
            // a grid with no scroll viewer does nothing.
            if (grid == null) return;

            if (grid.Items.Count <= 0) return;

            // The ScrollViewer is looked up at call time, so a grid whose template has not been
            // applied yet has none and returns here.
            var scroll = grid.GetDescendantFromType<ScrollViewer>();
            if (scroll == null) return;

            var ea = new Action(() =>
            {
                scroll.ScrollToEnd();
            });

            if (isAsync)
            {
                // Queued at ContextIdle, so the scroll happens after pending layout, which lets
                // newly added rows be measured first; the sender does not wait.
                scroll.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, ea);
            }
            else
            {
                // Invoke without a priority runs at Send priority and blocks until the scroll is
                // done.
                scroll.Dispatcher.Invoke(ea);
            }
        }
    }
}
