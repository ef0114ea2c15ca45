/*
 * Lets delegates bound to two dependency properties govern a TreeViewEx's multi-selection. Before
 * the selected values change, ValidationFunc receives the proposed values, and a false result
 * cancels the change; after they change, CompleteAction runs. Both events arrive through Livet
 * weak event listeners, which are kept as tagged disposables and released together in OnCleanup.
 */
using System;
using System.Collections;
using System.Windows;
using Livet.Behaviors;
using Livet.EventListeners.WeakEvents;

using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Behaviors
{
    public class TreeViewMultipleSelectionBehavior : BehaviorBase<TreeViewEx>
    {
        public TreeViewMultipleSelectionBehavior() : base() { }

        /// <summary>
        /// Null, the default, lets every selection through.
        /// </summary>
        public Func<IEnumerable, bool> ValidationFunc
        {
            get { return (Func<IEnumerable, bool>)GetValue(ValidationFuncProperty); }
            set { SetValue(ValidationFuncProperty, value); }
        }

        public static readonly DependencyProperty ValidationFuncProperty = DependencyProperty.Register
            (nameof(ValidationFunc), typeof(Func<IEnumerable, bool>), typeof(TreeViewMultipleSelectionBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Optional; when null, nothing runs after a change.
        /// </summary>
        public Action CompleteAction
        {
            get { return (Action)GetValue(CompleteActionProperty); }
            set { SetValue(CompleteActionProperty, value); }
        }

        public static readonly DependencyProperty CompleteActionProperty = DependencyProperty.Register
            (nameof(CompleteAction), typeof(Action), typeof(TreeViewMultipleSelectionBehavior), new PropertyMetadata(null));

        protected override void OnSetup()
        {
            var treeView = AssociatedObject;

            if (treeView != null)
            {
                this.SubscribeEvents(treeView);
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeEvents(TreeViewEx treeView)
        {
            if (treeView == null) 
                throw new ArgumentNullException(nameof(treeView));

            // Each event gets its own tag, so the two listeners can be replaced independently
            // while cleanup still removes both.
            string tag = @"AssociatedObject_SelectedValuesChanging";

            RemoveTaggedDisposable(tag);

            // The first delegate converts the handler to the event's delegate type through its
            // Invoke method group, and the next two attach and detach it on the tree view.
            var weakListener = new LivetWeakEventListener<EventHandler<CancelSelectValuesEventArgs>, CancelSelectValuesEventArgs>
                (eventHandler => eventHandler.Invoke,
                eventHandler => treeView.SelectedValuesChanging += eventHandler,
                eventHandler => treeView.SelectedValuesChanging -= eventHandler,
                AssociatedObject_SelectedValuesChanging);

            AddTaggedDisposable(tag, weakListener);

            tag = @"AssociatedObject_SelectedValuesChanged";

            RemoveTaggedDisposable(tag);

            var weakChangedListener = new LivetWeakEventListener<EventHandler, EventArgs>
                (eventHandler => eventHandler.Invoke,
                eventHandler => treeView.SelectedValuesChanged += eventHandler,
                eventHandler => treeView.SelectedValuesChanged -= eventHandler,
                AssociatedObject_SelectedValuesChanged);

            AddTaggedDisposable(tag, weakChangedListener);
        }

        private void AssociatedObject_SelectedValuesChanging(object sender, CancelSelectValuesEventArgs e)
        {
            if (this.ValidationFunc != null)
            {
                // Only a false result sets Cancel; true leaves Cancel as it already is, so a
                // cancellation by another handler is not undone.
                bool result = this.ValidationFunc.Invoke(e.SelectingValues);

                if (result == false)
                    e.Cancel = true;
            }
        }

        private void AssociatedObject_SelectedValuesChanged(object sender, EventArgs e)
        {
            // Runs on every change notification with no arguments, so the action has to read any
            // state it needs by itself.
            this.CompleteAction?.Invoke();
        }
    }
}
