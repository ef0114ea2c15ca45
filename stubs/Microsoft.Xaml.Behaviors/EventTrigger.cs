// Stand-in for Microsoft.Xaml.Behaviors.Wpf (compile-only; WPF does not run here):
// EventTrigger, which runs its actions when an event of its object is raised, and
// InvokeCommandAction, which runs a command.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A trigger that runs its actions when the event named by EventName is raised on its object.
    /// </summary>
    public class EventTrigger : TriggerBase<DependencyObject>
    {
        /// <summary>The EventName property.</summary>
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register(nameof(EventName), typeof(string), typeof(EventTrigger), new PropertyMetadata("Loaded"));

        private EventInfo hookedEvent;
        private Delegate hookedHandler;

        /// <summary>The name of the event that runs the actions.</summary>
        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        /// <inheritdoc/>
        protected override void OnAttached()
        {
            base.OnAttached();
            var source = AssociatedObject;
            var eventInfo = source?.GetType().GetEvent(EventName ?? string.Empty);
            if (eventInfo == null)
            {
                return;
            }
            var method = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            hookedHandler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            eventInfo.AddEventHandler(source, hookedHandler);
            hookedEvent = eventInfo;
        }

        /// <inheritdoc/>
        protected override void OnDetaching()
        {
            if (hookedEvent != null && AssociatedObject != null)
            {
                hookedEvent.RemoveEventHandler(AssociatedObject, hookedHandler);
            }
            hookedEvent = null;
            hookedHandler = null;
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }

    /// <summary>
    /// An action that runs Command with CommandParameter when the command can run.
    /// </summary>
    public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        /// <summary>The Command property.</summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));

        /// <summary>The CommandParameter property.</summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

        /// <summary>The command to run.</summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>The parameter handed to the command.</summary>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <inheritdoc/>
        protected override void Invoke(object parameter)
        {
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }
    }
}
