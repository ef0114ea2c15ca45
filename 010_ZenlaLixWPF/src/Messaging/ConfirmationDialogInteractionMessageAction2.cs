/*
 * Extends Livet's confirmation action so that ConfirmationMessage2 messages show a MessageBox2
 * dialog, and the pressed button becomes a nullable bool response. Other message types go
 * unchanged to the base action. The dialog is owned by the application's main window unless
 * ShowOnSubWindow is set. In that case the owner is the window that contains the associated
 * element, except that a BusyIndicator is replaced by the main window. GetOwnerWindow must run
 * before the dialog is built, because the owner is set in the initializer.
 */
using System.Windows;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using Navi.Messaging;
using ZenlaLix.WPF.Dialogs;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// メッセージボックスを表示するメッセージアクション
    /// </summary>
    public class ConfirmationDialogInteractionMessageAction2 :
        ConfirmationDialogInteractionMessageAction
    {
        public ConfirmationDialogInteractionMessageAction2()
        {

        }

        /// <summary>
        /// Bindable switch that picks the element's own window as the dialog owner; false keeps the
        /// main window.
        /// </summary>
        public bool ShowOnSubWindow
        {
            // GetValue returns object, so the bool? cast plus ?? false yields false rather than
            // throwing if no value is stored.
            get { return (bool?)GetValue(ShowOnSubWindowProperty) ?? false; }
            set { SetValue(ShowOnSubWindowProperty, value); }
        }

        public static readonly DependencyProperty ShowOnSubWindowProperty =
            DependencyProperty.Register(
                nameof(ShowOnSubWindow),
                typeof(bool),
                typeof(ConfirmationDialogInteractionMessageAction2),
                new PropertyMetadata(false));

        protected override void InvokeAction(InteractionMessage message)
        {
            // The derived message type is checked first; any other message, including plain
            // confirmation messages, falls through to the base implementation below.
            if (message is ConfirmationMessage2 message2)
            {
                InvokeActionInternal(message2);
                return;
            }
            base.InvokeAction(message);
        }

        private void InvokeActionInternal(ConfirmationMessage2 message)
        {
            if (message == null) return;
            Window owner = GetOwnerWindow();
            // The MessageBoxInfo built from the message is the dialog's DataContext and is
            // disposed once the result has been read.
            using (Navi.Utilities.MessageBoxInfo info = Navi.Utilities.MessageBoxInfo.CreateFrom(message))
            {
                var msgBox = new MessageBox2
                {
                    Owner = owner,
                    DataContext = info,
                    Title = message.Caption,
                    Layout = message.Button,
                    DefaultResult = message.DefaultResult,
                };
                // ShowDialog blocks until the dialog closes, and Invoke waits for it, so
                // MessageBoxResult is final when read below.
                DispatcherHelper.UIDispatcher.Invoke(() => msgBox.ShowDialog());
                // Yes and OK map to true, No maps to false, and any other result, such as Cancel
                // or a closed box, maps to null.
                switch (msgBox.MessageBoxResult)
                {
                    case MessageBoxResult.Yes:
                    case MessageBoxResult.OK:
                        message.Response = true;
                        break;

                    case MessageBoxResult.No:
                        message.Response = false;
                        break;

                    default:
                        message.Response = null;
                        break;
                }
            }
        }

        private Window GetOwnerWindow()
        {
            Window owner = null;

            if (ShowOnSubWindow)
            {
                // エレメントに対応するWindowを特定する
                var assoc = AssociatedObject;
                if (assoc is Window window)
                {
                    owner = window;
                }
                else
                {
                    // When the element is not itself a Window, its containing Window is looked up;
                    // a null result is covered by the fallback at the return.
                    owner = assoc.GetAncestorFromType<Window>();
                }
                // BusyIndicatorの場合はメインウィンドウを使用する
                if (owner is BusyIndicator)
                {
                    owner = Application.Current.MainWindow;
                }
            }
            // With ShowOnSubWindow false, owner stays null here, so the main window is always
            // used.
            return owner ?? Application.Current.MainWindow;
        }
    }
}
