/*
 * Inserts the string from a GenericInteractionMessage into the associated TextBox at the caret,
 * replacing any current selection. The edit is queued on the UI dispatcher, so the sender returns
 * before the text changes. The box is focused first if it does not already contain keyboard focus.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// テキストボックスにテキストを挿入するメッセージアクション
    /// </summary>
    public class InsertTextInteractionMessageAction :
        InteractionMessageAction<TextBox>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InsertTextInteractionMessageAction()
        {
            // Insertion also happens while the hosting window is inactive.
            InvokeActionOnlyWhenWindowIsActive = false;
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (message is GenericInteractionMessage<string> casted)
            {
                InsertText(casted.Value);
            }
        }

        private void InsertText(string text)
        {
            // Null or empty text is ignored, so the selection and caret stay as they were.
            if (string.IsNullOrEmpty(text)) return;

            // BeginInvoke queues the edit without waiting, so a caller reading Text right after
            // sending sees the old value.
            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(
                () =>
                {
                    TextBox textBox = AssociatedObject;
                    if (textBox != null)
                    {
                        if (!textBox.IsKeyboardFocusWithin)
                        {
                            Keyboard.Focus(textBox);
                        }
                        // Example: Text "abcdef" with selection start 2 and length 2 becomes
                        // "abef", then "abXYef" after inserting "XY", and the caret ends at 4.
                        int start = textBox.SelectionStart;
                        string buffer = textBox.Text.Remove(start, textBox.SelectionLength);
                        // The whole Text is replaced in one assignment rather than edited in
                        // place.
                        textBox.Text = buffer.Insert(start, text);
                        // A zero-length selection leaves the caret right after the inserted text.
                        textBox.Select(start + text.Length, 0);
                    }
                }));
        }
    }
}
