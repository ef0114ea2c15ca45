/*
 * Extends Livet's open-file action so that OpeningFileSelectionMessage2 messages show a Win32
 * OpenFileDialog. The dialog is owned by the main window or by the associated element's window.
 * The response is the array of selected paths, or null when the dialog is cancelled. The dialog
 * always requires existing files and paths, resolves shortcuts and validates names. Other message
 * types go to the base action unchanged.
 */
using System.Windows;
using Livet.Behaviors.Messaging.IO;
using Livet.Messaging;
using Livet.Messaging.IO;
using Microsoft.Win32;
using Navi.Messaging;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// 開くファイルを選択するダイアログを表示するメッセージアクションの拡張版
    /// </summary>
    public class OpenFileDialogInteractionMessageAction2 : OpenFileDialogInteractionMessageAction
    {
        public OpenFileDialogInteractionMessageAction2()
        {
        }

        /// <summary>
        /// When true, the dialog is owned by the window that contains the associated element
        /// instead of the main window.
        /// </summary>
        public bool ShowOnSubWindow
        {
            // The bool? cast plus ?? false gives false when no value is stored.
            get { return (bool?)GetValue(ShowOnSubWindowProperty) ?? false; }
            set { SetValue(ShowOnSubWindowProperty, value); }
        }

        public static readonly DependencyProperty ShowOnSubWindowProperty =
            DependencyProperty.Register(
                nameof(ShowOnSubWindow),
                typeof(bool),
                typeof(OpenFileDialogInteractionMessageAction2),
                new PropertyMetadata(false));

        protected override void InvokeAction(InteractionMessage message)
        {
            // The derived message is handled here and the method returns; everything else,
            // including the plain Livet open-file message, falls through to the base
            // implementation.
            if (message is OpeningFileSelectionMessage2 message2)
            {
                InvokeActionInternal(message2);
                return;
            }
            base.InvokeAction(message);
        }

        private void InvokeActionInternal(OpeningFileSelectionMessage2 message)
        {
            if (message == null) return;
            // The name, extension, filter, title, multiselect and default extension settings come
            // from the message; the four check flags below are fixed.
            var fd = new OpenFileDialog
            {
                FileName = message.FileName,
                AddExtension = message.AddExtension,
                Filter = message.Filter,
                FilterIndex = message.FilterIndex,
                Title = message.Title,
                Multiselect = message.MultiSelect,
                DefaultExt = message.DefaultExt,
                CheckFileExists = true,     // 指定のファイルは存在している
                CheckPathExists = true,     // 指定のパスは存在している
                DereferenceLinks = true,    // ショートカットが選択されていたらリンク先にする
                ValidateNames = true        // ファイル名検証有り
            };

            // The initial directory is applied through a separate helper after construction, not
            // through the initializer.
            fd.SetInitialDirectory(message.InitialDirectory);

            string[] result = null;
            Window owner = GetOwnerWindow();
            // ShowDialog returns bool?; a null result counts as cancel.
            if (fd.ShowDialog(owner) ?? false)
            {
                // FileNames holds every selected path, with one entry when multiselect is off.
                result = fd.FileNames;
            }
            // The response is written on both paths, so a cancel overwrites any earlier response
            // with null.
            message.Response = result;
        }

        private Window GetOwnerWindow()
        {
            Window owner = null;

            if (ShowOnSubWindow)
            {
                // エレメントに対応するWindowを特定する
                DependencyObject assoc = AssociatedObject;
                if (assoc is Window window)
                {
                    owner = window;
                }
                else
                {
                    // A null result here falls through to the main window at the return.
                    owner = assoc.GetAncestorFromType<Window>();
                }
            }
            // With ShowOnSubWindow false, the owner is always the main window.
            return owner ?? Application.Current.MainWindow;
        }
    }
}
