/*
 * Swallows keystrokes on the attached element in the preview phase, so Ctrl+Tab never reaches a
 * tab control and Left or Right arrow presses do nothing while keyboard focus is on a tab item.
 * Setup attaches a weak PreviewKeyDown listener kept under a tag, and cleanup removes every tagged
 * disposable, so filtering lasts only from setup to cleanup.
 */
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ZenlaLix.WPF.Behaviors
{
    public class IgnoreCtrlTabBehavior : BehaviorBase<FrameworkElement>
    {
        public IgnoreCtrlTabBehavior()
        {
        }

        protected override void OnSetup()
        {
            FrameworkElement associatedElement = this.AssociatedObject;
            if (associatedElement is not null)
                SubscribePreviewKeyDownEvent(associatedElement);
        }

        protected override void OnCleanup()
        {
            this.RemoveAllTaggedDisposables();
        }

        private void SubscribePreviewKeyDownEvent(FrameworkElement element)
        {
            ThrowIf.Null(element, nameof(element));
            const string TagID = @"AssociatedObject_PreviewKeyDown";

            this.RemoveTaggedDisposable(TagID);

            var listener = new LivetWeakEventListener<KeyEventHandler, KeyEventArgs>(
                handler => new KeyEventHandler(handler.Invoke),
                handler => element.PreviewKeyDown += handler,
                handler => element.PreviewKeyDown -= handler,
                AssociatedObject_PreviewKeyDown);

            this.AddTaggedDisposable(TagID, listener);
        }


        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender == this.AssociatedObject)
            {
                ModifierKeys pushedKeys = Keyboard.Modifiers & ModifierKeys.Control; // Ctrlキーが押下されていればControlを取得
                // Masking keeps only the Control bit, so Ctrl+Shift+Tab matches as well:
                // Control|Shift masked with Control gives Control.
                if (e.Key == Key.Tab && pushedKeys == ModifierKeys.Control)
                {
                    e.Handled = true;
                    return;
                }

                // Focus is taken from the active window's focus scope, not from the event. The
                // arrow check below runs only when that focused element's exact type is TabItem or
                // RibbonTabItem, so subclasses of either are not matched.
                var window = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
                if (window is not null)
                {
                    var element = FocusManager.GetFocusedElement(window);
                    if (element is not null)
                    {
                        if (element.GetType() == typeof(System.Windows.Controls.TabItem) || element.GetType() == typeof(Fluent.RibbonTabItem))
                        {
                            if (e.Key == Key.Left || e.Key == Key.Right)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
