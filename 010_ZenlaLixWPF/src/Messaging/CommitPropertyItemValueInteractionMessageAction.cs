/*
 * Turns a message carrying CommitPropertyItemValueMessageArgs into an edit-completed event on the
 * associated Xceed PropertyGrid. InvokeAction filters for that message type and passes its payload
 * to CommitValue. CommitValue marks the args as handled and then, on the UI dispatcher, copies the
 * args fields into a PropertyEditEventArgs and hands it to the grid's RaiseCompleteEdit.
 */
using System.Windows;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using Navi.Messaging;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid.Xaml;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// プロパティの値を更新するメッセージアクション
    /// </summary>
    public class CommitPropertyItemValueInteractionMessageAction :
        InteractionMessageAction<PropertyGrid>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommitPropertyItemValueInteractionMessageAction()
        {
            // Lets the commit run even when the window that hosts the grid is not the active
            // window.
            InvokeActionOnlyWhenWindowIsActive = false;
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // Messages of any other type are ignored without error.
            if (message is GenericInteractionMessage<CommitPropertyItemValueMessageArgs> casted)
            {
                CommitValue(casted.Value);
            }
        }

        private void CommitValue(CommitPropertyItemValueMessageArgs e)
        {
            // Only the first action that receives a given args object commits it; any other action
            // bound to the same message sees Handled and returns.
            if (e.Handled) return;
            // The flag is set before the grid is checked, so the args count as consumed even when
            // no grid is attached.
            e.Handled = true;

            // Invoke is synchronous, so the message sender waits until the edit event has been
            // raised on the UI thread.
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                PropertyGrid pg = AssociatedObject;
                if (pg != null)
                {
                    var ea = new PropertyEditEventArgs(
                        e.Target,
                        e.NewValues,
                        e.CancelAction,
                        e.UseConverter,
                        e.IsEnableRefresh,
                        e.IsUndoable);
                    // The grid is read inside the dispatcher callback, so a detached action at
                    // that moment does nothing.
                    pg.RaiseCompleteEdit(ea);
                }
            });
        }
    }
}
