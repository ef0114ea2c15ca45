// Stand-in for Livet (compile-only; WPF does not run here): the view side of messaging, the
// trigger that listens to a messenger and the actions that carry out its messages.
using System;
using System.Linq;
using System.Windows;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Microsoft.Win32;
using Microsoft.Xaml.Behaviors;

namespace Livet.Behaviors.Messaging
{
    /// <summary>
    /// Listens to a messenger and runs its actions for each message whose key matches.
    /// </summary>
    public class InteractionMessageTrigger : TriggerBase<FrameworkElement>
    {
        /// <summary>Messenger dependency property.</summary>
        public static readonly DependencyProperty MessengerProperty =
            DependencyProperty.Register("Messenger", typeof(InteractionMessenger), typeof(InteractionMessageTrigger),
                new PropertyMetadata(null, OnMessengerChanged));

        /// <summary>MessageKey dependency property.</summary>
        public static readonly DependencyProperty MessageKeyProperty =
            DependencyProperty.Register("MessageKey", typeof(string), typeof(InteractionMessageTrigger), new PropertyMetadata(null));

        /// <summary>The messenger listened to.</summary>
        public InteractionMessenger Messenger
        {
            get { return (InteractionMessenger)GetValue(MessengerProperty); }
            set { SetValue(MessengerProperty, value); }
        }

        /// <summary>The key of the messages handled; null or empty handles every message.</summary>
        public string MessageKey
        {
            get { return (string)GetValue(MessageKeyProperty); }
            set { SetValue(MessageKeyProperty, value); }
        }

        private static void OnMessengerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (InteractionMessageTrigger)d;
            if (e.OldValue is InteractionMessenger oldMessenger)
            {
                oldMessenger.Raised -= trigger.OnMessageRaised;
            }
            if (e.NewValue is InteractionMessenger newMessenger)
            {
                newMessenger.Raised += trigger.OnMessageRaised;
            }
        }

        private void OnMessageRaised(object sender, InteractionMessageRaisedEventArgs e)
        {
            var message = e.Message;
            if (AssociatedObject == null || message == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(MessageKey) && MessageKey != message.MessageKey)
            {
                return;
            }
            if (AssociatedObject.Dispatcher.CheckAccess())
            {
                InvokeActions(message);
            }
            else
            {
                AssociatedObject.Dispatcher.Invoke(new Action(() => InvokeActions(message)));
            }
        }

        /// <inheritdoc/>
        protected override void OnDetaching()
        {
            var messenger = Messenger;
            if (messenger != null)
            {
                messenger.Raised -= OnMessageRaised;
            }
            base.OnDetaching();
        }
    }

    /// <summary>
    /// An action that carries out an interaction message on its element.
    /// </summary>
    public abstract class InteractionMessageAction<T> : TriggerAction<T> where T : DependencyObject
    {
        /// <summary>InvokeActionOnlyWhenWindowIsActive dependency property.</summary>
        public static readonly DependencyProperty InvokeActionOnlyWhenWindowIsActiveProperty =
            DependencyProperty.Register("InvokeActionOnlyWhenWindowIsActive", typeof(bool), typeof(InteractionMessageAction<T>), new PropertyMetadata(true));

        /// <summary>Whether the action runs only while its window is the active one.</summary>
        public bool InvokeActionOnlyWhenWindowIsActive
        {
            get { return (bool)GetValue(InvokeActionOnlyWhenWindowIsActiveProperty); }
            set { SetValue(InvokeActionOnlyWhenWindowIsActiveProperty, value); }
        }

        /// <inheritdoc/>
        protected sealed override void Invoke(object parameter)
        {
            if (!(parameter is InteractionMessage message))
            {
                return;
            }
            if (InvokeActionOnlyWhenWindowIsActive)
            {
                var window = AssociatedObject as Window ?? Window.GetWindow(AssociatedObject);
                if (window != null && !window.IsActive)
                {
                    return;
                }
            }
            InvokeAction(message);
        }

        /// <summary>Carries out the message.</summary>
        protected abstract void InvokeAction(InteractionMessage message);

        /// <summary>The window that holds the element, else the application's main window.</summary>
        internal Window OwnerWindow => AssociatedObject as Window ?? Window.GetWindow(AssociatedObject) ?? Application.Current?.MainWindow;
    }

    /// <summary>
    /// Opens a window of WindowType for a TransitionMessage, with its view model as DataContext.
    /// </summary>
    public class TransitionInteractionMessageAction : InteractionMessageAction<FrameworkElement>
    {
        /// <summary>WindowType dependency property.</summary>
        public static readonly DependencyProperty WindowTypeProperty =
            DependencyProperty.Register("WindowType", typeof(Type), typeof(TransitionInteractionMessageAction), new PropertyMetadata(null));

        /// <summary>Mode dependency property.</summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(TransitionMode), typeof(TransitionInteractionMessageAction), new PropertyMetadata(TransitionMode.UnKnown));

        /// <summary>The type of window opened.</summary>
        public Type WindowType
        {
            get { return (Type)GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }

        /// <summary>How the window is shown: modally for Modal, else modeless.</summary>
        public TransitionMode Mode
        {
            get { return (TransitionMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <inheritdoc/>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (!(message is TransitionMessage transition) || WindowType == null)
            {
                return;
            }
            var window = (Window)Activator.CreateInstance(WindowType);
            window.DataContext = transition.TransitionViewModel;
            window.Owner = OwnerWindow;
            if (Mode == TransitionMode.Modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }

    /// <summary>
    /// Carries out a WindowActionMessage on the element's window.
    /// </summary>
    public class WindowInteractionMessageAction : InteractionMessageAction<FrameworkElement>
    {
        /// <inheritdoc/>
        protected override void InvokeAction(InteractionMessage message)
        {
            var window = AssociatedObject as Window ?? Window.GetWindow(AssociatedObject);
            if (window == null || !(message is WindowActionMessage windowAction))
            {
                return;
            }
            switch (windowAction.Action)
            {
                case WindowAction.Close:
                    window.Close();
                    break;
                case WindowAction.Active:
                    window.Activate();
                    break;
            }
        }
    }

    /// <summary>
    /// Shows an information box for an InformationMessage.
    /// </summary>
    public class InformationDialogInteractionMessageAction : InteractionMessageAction<DependencyObject>
    {
        /// <inheritdoc/>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (message is InformationMessage information)
            {
                var owner = OwnerWindow;
                if (owner != null)
                {
                    MessageBox.Show(owner, information.Text, information.Caption, MessageBoxButton.OK, information.Image);
                }
                else
                {
                    MessageBox.Show(information.Text, information.Caption, MessageBoxButton.OK, information.Image);
                }
            }
        }
    }

    /// <summary>
    /// Shows a confirmation box for a ConfirmationMessage and sets its response.
    /// </summary>
    public class ConfirmationDialogInteractionMessageAction : InteractionMessageAction<DependencyObject>
    {
        /// <inheritdoc/>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (!(message is ConfirmationMessage confirmation))
            {
                return;
            }
            var owner = OwnerWindow;
            var result = owner != null
                ? MessageBox.Show(owner, confirmation.Text, confirmation.Caption, confirmation.Button, confirmation.Image, confirmation.DefaultResult)
                : MessageBox.Show(confirmation.Text, confirmation.Caption, confirmation.Button, confirmation.Image, confirmation.DefaultResult);
            switch (result)
            {
                case MessageBoxResult.Yes:
                case MessageBoxResult.OK:
                    confirmation.Response = true;
                    break;
                case MessageBoxResult.No:
                    confirmation.Response = false;
                    break;
                default:
                    confirmation.Response = null;
                    break;
            }
        }
    }
}

namespace Livet.Behaviors.Messaging.IO
{
    /// <summary>
    /// Shows an open-file dialog for an OpeningFileSelectionMessage and sets the chosen paths.
    /// </summary>
    public class OpenFileDialogInteractionMessageAction : InteractionMessageAction<DependencyObject>
    {
        /// <inheritdoc/>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (!(message is OpeningFileSelectionMessage selection))
            {
                return;
            }
            var dialog = new OpenFileDialog
            {
                Title = selection.Title,
                Filter = selection.Filter,
                AddExtension = selection.AddExtension,
                InitialDirectory = selection.InitialDirectory,
                FileName = selection.FileName,
                Multiselect = selection.MultiSelect,
            };
            selection.Response = dialog.ShowDialog(OwnerWindow) == true ? dialog.FileNames : null;
        }
    }

    /// <summary>
    /// Shows a save-file dialog for a SavingFileSelectionMessage and sets the chosen path.
    /// </summary>
    public class SaveFileDialogInteractionMessageAction : InteractionMessageAction<DependencyObject>
    {
        /// <inheritdoc/>
        protected override void InvokeAction(InteractionMessage message)
        {
            if (!(message is SavingFileSelectionMessage selection))
            {
                return;
            }
            var dialog = new SaveFileDialog
            {
                Title = selection.Title,
                Filter = selection.Filter,
                AddExtension = selection.AddExtension,
                InitialDirectory = selection.InitialDirectory,
                FileName = selection.FileName,
                CreatePrompt = selection.CreatePrompt,
                OverwritePrompt = selection.OverwritePrompt,
            };
            selection.Response = dialog.ShowDialog(OwnerWindow) == true ? dialog.FileNames : null;
        }
    }
}
