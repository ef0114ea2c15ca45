/*
 * Stops mouse wheel input from reaching the children of an element and sends it to the element and
 * its ancestors instead, through a weak PreviewMouseWheel listener.
 */
using System.Windows;
using System.Windows.Input;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
	public class IgnoreMouseWheelBehavior : BehaviorBase<FrameworkElement>
	{
		protected override void OnSetup()
		{
			var element = AssociatedObject;
			if (null != element)
			{
				SubscribeMouseWheelEvent(element);
			}
		}

		protected override void OnCleanup()
		{
			RemoveAllTaggedDisposables();
		}

		private void SubscribeMouseWheelEvent(FrameworkElement element)
		{
			ThrowIf.Null(element, "element");

			var key = "AssociatedObject_PreviewMouseWheel";
			RemoveTaggedDisposable(key);
			var disposable = new LivetWeakEventListener<MouseWheelEventHandler, MouseWheelEventArgs>(
				(h) => new MouseWheelEventHandler(h.Invoke),
				(h) => element.PreviewMouseWheel += h,
				(h) => element.PreviewMouseWheel -= h,
				AssociatedObject_PreviewMouseWheel);
			AddTaggedDisposable(key, disposable);
		}

		private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (object.ReferenceEquals(sender, AssociatedObject))
			{
				// Marking the tunnelling PreviewMouseWheel as handled keeps the wheel from
				// descendants such as inner scroll viewers. A new MouseWheelEvent with the same
				// device, time and delta is then raised on the associated element, so it bubbles
				// upward from there.
				e.Handled = true;
                var mwargs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                    { RoutedEvent = UIElement.MouseWheelEvent };
				AssociatedObject.RaiseEvent(mwargs);
			}
		}
	}
}
