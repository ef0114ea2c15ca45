/*
 * Shows the Cursor set on this behavior while the mouse is over a GridSplitter, and removes it
 * when the mouse leaves. OnSetup attaches weak MouseEnter and MouseLeave listeners, each stored
 * under its own key with AddTaggedDisposable, and OnCleanup calls RemoveAllTaggedDisposables. Both
 * handlers clear Mouse.OverrideCursor, which would otherwise win over the splitter's own Cursor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
	public class GridSplitterCursorBehavior : BehaviorBase<GridSplitter>
	{
        /// <summary>
        /// Defaults to Cursors.Arrow when the XAML sets no value.
        /// </summary>
        public static readonly DependencyProperty CursorProperty =
            DependencyProperty.Register("Cursor", typeof(Cursor), typeof(GridSplitterCursorBehavior),
                new UIPropertyMetadata(Cursors.Arrow));

        public Cursor Cursor
        {
            get { return (Cursor)GetValue(CursorProperty); }
            set { SetValue(CursorProperty, value); }
        }

        protected override void OnSetup()
        {
            var splitter = AssociatedObject;
            if (null != splitter)
            {
                SubscribeMouseEnterEvent(splitter);
                SubscribeMouseLeaveEvent(splitter);
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeMouseEnterEvent(GridSplitter splitter)
        {
            ThrowIf.Null(splitter, "splitter");

            // Removing the key before adding it keeps one entry for this event key when the method
            // runs again.
            var key = "AssociatedObject_MouseEnter";
            RemoveTaggedDisposable(key);
            var disposable = new LivetWeakEventListener<MouseEventHandler, MouseEventArgs>(
                (h) => new MouseEventHandler(h.Invoke),
                (h) => splitter.MouseEnter += h,
                (h) => splitter.MouseEnter -= h,
                AssociatedObject_MouseEnter);
            AddTaggedDisposable(key, disposable);
        }

        private void SubscribeMouseLeaveEvent(GridSplitter splitter)
        {
            ThrowIf.Null(splitter, "splitter");

            var key = "AssociatedObject_MouseLeave";
            RemoveTaggedDisposable(key);
            var disposable = new LivetWeakEventListener<MouseEventHandler, MouseEventArgs>(
                (h) => new MouseEventHandler(h.Invoke),
                (h) => splitter.MouseLeave += h,
                (h) => splitter.MouseLeave -= h,
                AssociatedObject_MouseLeave);
            AddTaggedDisposable(key, disposable);
        }

        private void AssociatedObject_MouseEnter(object sender, MouseEventArgs e)
        {
            // Events whose sender is not the associated splitter change nothing.
            if (object.ReferenceEquals(sender, AssociatedObject))
            {
                // Invoke waits until the UI dispatcher has applied both assignments before the
                // handler returns.
                Application.Current.Dispatcher.Invoke(() =>
                {
					// ※ 既定のカーソルを上書きしているカーソルをリセットしないと、既定のカーソルが反映されない。
					Mouse.OverrideCursor = null;
                    AssociatedObject.Cursor = Cursor;
                });
            }
        }

        private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            if (object.ReferenceEquals(sender, AssociatedObject))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Setting Cursor to null leaves the splitter without a cursor of its own. The
                    // override is cleared again so that none set while the mouse was inside
                    // carries over.
                    AssociatedObject.Cursor = null;
                    Mouse.OverrideCursor = null;
                });
            }
        }
    }
}
