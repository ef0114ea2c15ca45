/*
 * Turns two left-button releases on the attached element, close enough in time, into one
 * parameterless execution of Command. The allowed gap is the system double-click time, read once
 * through user32 at setup, with 500 ms as the fallback. lastClickTime holds the pending first
 * release and is cleared when a pair completes, so a third click starts a new pair.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Livet;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
    public class FrameworkElementDoubleClickBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The command is always executed and checked with a null parameter.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(FrameworkElementDoubleClickBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to true; while false, releases are neither counted nor executed.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(FrameworkElementDoubleClickBehavior), new PropertyMetadata(true));

        /// <summary>
        /// Null means no first click is pending.
        /// </summary>
        private DateTime? lastClickTime;
        /// <summary>
        /// Null means the interval has not been read yet or the native call failed.
        /// </summary>
        private int? doubleClickTime;

        public FrameworkElementDoubleClickBehavior()
        {
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        protected override void OnSetup()
        {
            var fe = AssociatedObject;
            if (fe != null) {
                SubscribeMouseLeftButtonUpEvent(fe);
                // The interval is queried only on the first setup; later setups reuse the stored
                // value.
                if (doubleClickTime == null) {
                    doubleClickTime = NativeMethods.GetDoubleClickTime();
                }
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeMouseLeftButtonUpEvent(FrameworkElement element)
        {
            ThrowIf.Null(element, nameof(element));

            const string TaggedKey = "AssociatedObject_MouseLeftButtonUp";
            RemoveTaggedDisposable(TaggedKey);
            var wel = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                (h) => new MouseButtonEventHandler(h.Invoke),
                (h) => element.MouseLeftButtonUp += h,
                (h) => element.MouseLeftButtonUp -= h,
                AssociatedObject_MouseLeftButtonUp);
            AddTaggedDisposable(TaggedKey, wel);
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // These checks return before a click time is recorded, so releases made while Command
            // is null or IsEditable is false never count as a first click.
            if (Command == null) {
                return;
            }
            if (sender != AssociatedObject) {
                return;
            }
            if (!IsEditable) {
                return;
            }

            var clickTime = DateTime.Now;

            int? maxInterval = doubleClickTime;
            // Example: with a 500 ms interval, releases at 0 ms and 320 ms execute the command;
            // releases at 0 ms and 600 ms make the second release the new first click.
            int max = maxInterval == null ? NativeMethods.DefaultDoubleClickTime : maxInterval.GetValueOrDefault();

            if (lastClickTime != null) {
                var diff = clickTime.Subtract(lastClickTime.Value);
                if (diff.TotalMilliseconds < max) {
                    // Clearing happens before execution, so releases at 0, 200 and 400 ms fire
                    // once at 200 ms and leave 400 ms pending.
                    lastClickTime = null;
                    // If CanExecute is false, the pair is still consumed and nothing runs.
                    if (Command.CanExecute(null)) {
                        Command.Execute(null);
                    }
                    return;
                }
            }
            lastClickTime = clickTime;
        }

        private static class NativeMethods
        {
            public static int? GetDoubleClickTime()
            {
                try {
                    // The unsigned result is cast to int, and any exception from the call yields
                    // null so that the default interval is used.
                    return (int)_GetDoubleClickTime();
                } catch {
                    // ignore
                }
                return null;
            }

            public static readonly int DefaultDoubleClickTime = 500;

            [DllImport("user32.dll", EntryPoint = "GetDoubleClickTime", SetLastError = true)]
            private static extern uint _GetDoubleClickTime();
        }
    }
}
