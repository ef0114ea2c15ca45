// Stand-in for Livet (compile-only; WPF does not run here): the interaction messages a view model
// sends to its view, and the messenger that delivers them to the view's triggers.
using System;
using System.Windows;

namespace Livet.Messaging
{
    /// <summary>
    /// A message sent from a view model to its view, picked up by the trigger whose key matches.
    /// </summary>
    public class InteractionMessage : Freezable
    {
        /// <summary>MessageKey dependency property.</summary>
        public static readonly DependencyProperty MessageKeyProperty =
            DependencyProperty.Register("MessageKey", typeof(string), typeof(InteractionMessage), new PropertyMetadata(null));

        /// <summary>Creates a message without key.</summary>
        public InteractionMessage()
        {
        }

        /// <summary>Creates a message with the key.</summary>
        public InteractionMessage(string messageKey)
        {
            MessageKey = messageKey;
        }

        /// <summary>The key the view's trigger listens for.</summary>
        public string MessageKey
        {
            get { return (string)GetValue(MessageKeyProperty); }
            set { SetValue(MessageKeyProperty, value); }
        }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new InteractionMessage(MessageKey);
        }
    }

    /// <summary>
    /// A message the view answers by setting a response.
    /// </summary>
    public abstract class ResponsiveInteractionMessage : InteractionMessage
    {
        /// <summary>Creates a message without key.</summary>
        protected ResponsiveInteractionMessage()
        {
        }

        /// <summary>Creates a message with the key.</summary>
        protected ResponsiveInteractionMessage(string messageKey) : base(messageKey)
        {
        }
    }

    /// <summary>
    /// A message the view answers with a value of type T.
    /// </summary>
    public abstract class ResponsiveInteractionMessage<T> : ResponsiveInteractionMessage
    {
        /// <summary>Creates a message without key.</summary>
        protected ResponsiveInteractionMessage()
        {
        }

        /// <summary>Creates a message with the key.</summary>
        protected ResponsiveInteractionMessage(string messageKey) : base(messageKey)
        {
        }

        /// <summary>The view's answer.</summary>
        public T Response { get; set; }
    }

    /// <summary>
    /// A message carrying a value.
    /// </summary>
    public class GenericInteractionMessage<T> : InteractionMessage
    {
        /// <summary>Creates the message with its value.</summary>
        public GenericInteractionMessage(T value)
        {
            Value = value;
        }

        /// <summary>The value carried.</summary>
        public T Value { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new GenericInteractionMessage<T>(Value) { MessageKey = MessageKey };
        }
    }

    /// <summary>
    /// A message carrying a value that the view answers with a response.
    /// </summary>
    public class GenericResponsiveInteractionMessage<TValue, TResponse> : ResponsiveInteractionMessage<TResponse>
    {
        /// <summary>Creates the message with its value.</summary>
        public GenericResponsiveInteractionMessage(TValue value)
        {
            Value = value;
        }

        /// <summary>The value carried.</summary>
        public TValue Value { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new GenericResponsiveInteractionMessage<TValue, TResponse>(Value) { MessageKey = MessageKey };
        }
    }

    /// <summary>
    /// A message asking the view to show an information box.
    /// </summary>
    public class InformationMessage : InteractionMessage
    {
        /// <summary>Creates the message.</summary>
        public InformationMessage(string text, string caption, MessageBoxImage image, string messageKey) : base(messageKey)
        {
            Text = text;
            Caption = caption;
            Image = image;
        }

        /// <summary>The text shown.</summary>
        public string Text { get; set; }

        /// <summary>The caption of the box.</summary>
        public string Caption { get; set; }

        /// <summary>The icon of the box.</summary>
        public MessageBoxImage Image { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new InformationMessage(Text, Caption, Image, MessageKey);
        }
    }

    /// <summary>
    /// A message asking the view to show a confirmation box; the response is true for Yes/OK,
    /// false for No and null for Cancel.
    /// </summary>
    public class ConfirmationMessage : ResponsiveInteractionMessage<bool?>
    {
        /// <summary>Creates the message.</summary>
        public ConfirmationMessage(string text, string caption, MessageBoxImage image, MessageBoxButton button, MessageBoxResult defaultResult, string messageKey)
            : base(messageKey)
        {
            Text = text;
            Caption = caption;
            Image = image;
            Button = button;
            DefaultResult = defaultResult;
        }

        /// <summary>The text shown.</summary>
        public string Text { get; set; }

        /// <summary>The caption of the box.</summary>
        public string Caption { get; set; }

        /// <summary>The icon of the box.</summary>
        public MessageBoxImage Image { get; set; }

        /// <summary>The buttons of the box.</summary>
        public MessageBoxButton Button { get; set; }

        /// <summary>The button chosen by default.</summary>
        public MessageBoxResult DefaultResult { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new ConfirmationMessage(Text, Caption, Image, Button, DefaultResult, MessageKey);
        }
    }

    /// <summary>
    /// How TransitionInteractionMessageAction shows its window.
    /// </summary>
    public enum TransitionMode
    {
        /// <summary>Not set.</summary>
        UnKnown,
        /// <summary>Modal: the call returns when the window closes.</summary>
        Modal
    }

    /// <summary>
    /// A message asking the view to open a window for the view model.
    /// </summary>
    public class TransitionMessage : InteractionMessage
    {
        /// <summary>Creates the message for the view model.</summary>
        public TransitionMessage(ViewModel transitionViewModel)
        {
            TransitionViewModel = transitionViewModel;
        }

        /// <summary>The view model of the window to open.</summary>
        public ViewModel TransitionViewModel { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new TransitionMessage(TransitionViewModel) { MessageKey = MessageKey };
        }
    }

    /// <summary>
    /// Event data of InteractionMessenger.Raised.
    /// </summary>
    public class InteractionMessageRaisedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public InteractionMessageRaisedEventArgs(InteractionMessage message)
        {
            Message = message;
        }

        /// <summary>The message raised.</summary>
        public InteractionMessage Message { get; }
    }

    /// <summary>
    /// Delivers a view model's messages to the view's triggers listening to it.
    /// </summary>
    public class InteractionMessenger
    {
        /// <summary>Raised for every message sent.</summary>
        public event EventHandler<InteractionMessageRaisedEventArgs> Raised;

        /// <summary>Sends the message to the listening triggers.</summary>
        public void Raise(InteractionMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            Raised?.Invoke(this, new InteractionMessageRaisedEventArgs(message));
        }

        /// <summary>Sends the message and returns it with the response the view set.</summary>
        public T GetResponse<T>(T message) where T : ResponsiveInteractionMessage
        {
            Raise(message);
            return message;
        }
    }
}

namespace Livet.Messaging.Windows
{
    /// <summary>
    /// What a WindowActionMessage does to the window.
    /// </summary>
    public enum WindowAction
    {
        /// <summary>Closes the window.</summary>
        Close,

        /// <summary>Activates the window.</summary>
        Active,
    }

    /// <summary>
    /// A message asking the view to act on its window.
    /// </summary>
    public class WindowActionMessage : InteractionMessage
    {
        /// <summary>Creates the message without key.</summary>
        public WindowActionMessage(WindowAction action)
        {
            Action = action;
        }

        /// <summary>Creates the message.</summary>
        public WindowActionMessage(WindowAction action, string messageKey) : base(messageKey)
        {
            Action = action;
        }

        /// <summary>The action.</summary>
        public WindowAction Action { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new WindowActionMessage(Action, MessageKey);
        }
    }
}

namespace Livet.Messaging.IO
{
    /// <summary>
    /// A message asking the view to choose files; the response holds the chosen paths or null.
    /// </summary>
    public abstract class FileSelectionMessage : ResponsiveInteractionMessage<string[]>
    {
        /// <summary>Creates the message.</summary>
        protected FileSelectionMessage()
        {
        }

        /// <summary>The dialog title.</summary>
        public string Title { get; set; }

        /// <summary>The file type filter.</summary>
        public string Filter { get; set; }

        /// <summary>Whether the default extension is added.</summary>
        public bool AddExtension { get; set; }

        /// <summary>The folder shown first.</summary>
        public string InitialDirectory { get; set; }

        /// <summary>The file name shown first.</summary>
        public string FileName { get; set; }
    }

    /// <summary>
    /// A message asking the view to choose files to open.
    /// </summary>
    public class OpeningFileSelectionMessage : FileSelectionMessage
    {
        /// <summary>Creates the message.</summary>
        public OpeningFileSelectionMessage()
        {
        }

        /// <summary>Whether several files may be chosen.</summary>
        public bool MultiSelect { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new OpeningFileSelectionMessage
            {
                MessageKey = MessageKey, Title = Title, Filter = Filter, AddExtension = AddExtension,
                InitialDirectory = InitialDirectory, FileName = FileName, MultiSelect = MultiSelect,
            };
        }
    }

    /// <summary>
    /// A message asking the view to choose a file to save to.
    /// </summary>
    public class SavingFileSelectionMessage : FileSelectionMessage
    {
        /// <summary>Creates the message.</summary>
        public SavingFileSelectionMessage()
        {
        }

        /// <summary>Whether to ask before creating a new file.</summary>
        public bool CreatePrompt { get; set; }

        /// <summary>Whether to ask before overwriting a file.</summary>
        public bool OverwritePrompt { get; set; }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new SavingFileSelectionMessage
            {
                MessageKey = MessageKey, Title = Title, Filter = Filter, AddExtension = AddExtension,
                InitialDirectory = InitialDirectory, FileName = FileName, CreatePrompt = CreatePrompt,
                OverwritePrompt = OverwritePrompt,
            };
        }
    }
}
