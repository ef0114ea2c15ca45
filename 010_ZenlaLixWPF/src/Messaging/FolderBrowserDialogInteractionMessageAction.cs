/*
 * Shows a folder browser for a FolderSelectionMessage and writes the chosen path back as the
 * message response. The dialog is set up from the message's description, new-folder flag and
 * starting path.
 */
using System.Windows;
using Livet.Messaging;
using Navi.Messaging;
using ZenlaLix.WPF.Dialogs;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// フォルダ選択ダイアログを表示するメッセージアクション
    /// </summary>
    public class FolderBrowserDialogInteractionMessageAction : 
        Livet.Behaviors.Messaging.InteractionMessageAction<DependencyObject>
    {
        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // Other message types are ignored and their response is left untouched.
            if (message is FolderSelectionMessage casted)
            {
                InvokeActionInternal(casted);
            }
        }

        private void InvokeActionInternal(FolderSelectionMessage message)
        {
            if (message == null) return;

            var fd = new Win32FolderBrowserDialog
            {
                Description = message.Description,
                ShowNewFolderButton = message.AllowCreateNewFolder, 
                SelectedPath = message.SelectedPath,
            };
            string result = null;
            // On a true result the response is the selected path, or an empty string if the dialog
            // reports none; in every other case it is null, so callers can tell a cancel from a
            // selection.
            if (fd.ShowOnMainWindow())
            {
                result = fd.SelectedPath ?? string.Empty;
            }
            message.Response = result;
        }
    }
}
