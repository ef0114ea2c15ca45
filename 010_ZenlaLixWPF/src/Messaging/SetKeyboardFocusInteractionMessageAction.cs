/*
 * Gives keyboard focus to the associated element, queued on the UI dispatcher at ContextIdle
 * priority. It handles every incoming message regardless of type, and the sender does not wait for
 * the focus change.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// コントロールにキーボードフォーカスを設定するメッセージアクション
    /// </summary>
    public class SetKeyboardFocusInteractionMessageAction :
        InteractionMessageAction<FrameworkElement>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetKeyboardFocusInteractionMessageAction()
        {
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // ContextIdle lets pending layout and input work finish first, so focus lands after
            // the element is ready.
            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(
                () =>
                {
                    FrameworkElement element = AssociatedObject;
                    if (element != null)
                    {
                        // Keyboard.Focus may fail, for example on a non-focusable element, and its
                        // result is not checked.
                        Keyboard.Focus(element);
                    }
                }), DispatcherPriority.ContextIdle);
        }
    }
}
