/*
 * Selects all text in the associated TextBox by queueing SelectAll on the UI dispatcher at Input
 * priority. It handles every incoming message regardless of type.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// テキストボックスの内容を全選択するメッセージアクション
    /// </summary>
    public class SelectAllTextInteractionMessageAction :
        InteractionMessageAction<TextBox>
    {
        public SelectAllTextInteractionMessageAction()
        {
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // メッセージがかぶってるから、ディスパッチャで呼び出しておく。
            // ターゲットによって、後に選択系のイベントが流れると、
            // 全選択が機能しないケースがあった。
            DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.Input, new Action(
                () =>
                {
                    // The TextBox is read when the queued callback runs, so a detach before then
                    // makes this a no-op.
                    TextBox textBox = AssociatedObject;
                    if (textBox != null)
                    {
                        textBox.SelectAll();
                    }
                }));
        }
    }
}
