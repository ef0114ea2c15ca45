/*
 * Runs actions on a dispatcher's thread. RunInDispatcher executes the action immediately when
 * already on that thread and queues it otherwise, while RunInDispatcherAsync always queues it with
 * BeginInvoke. With no dispatcher the action runs inline; with a null DispatcherObject it is
 * skipped.
 */
using System;
using System.Windows.Threading;

namespace Navi.Utilities
{
	public static class DispatcherExtensionMethods
	{
		public static void RunInDispatcher(this DispatcherObject obj, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			if (null != obj)
				RunInDispatcher(obj.Dispatcher, action, priority);
		}

		public static void RunInDispatcher(this Dispatcher dispatcher, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			// Calling this from the UI thread therefore completes the action before returning.
			if (null == dispatcher || dispatcher.CheckAccess())
			{
				action();
			}
			else
			{
				dispatcher.BeginInvoke(priority, action);
			}
		}

		public static void RunInDispatcherAsync(this DispatcherObject obj, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			if (null != obj)
				RunInDispatcherAsync(obj.Dispatcher, action, priority);
		}

		public static void RunInDispatcherAsync(this Dispatcher dispatcher, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			if (null == dispatcher)
			{
				action();
			}
			else
			{
				dispatcher.BeginInvoke(priority, action);
			}
		}
	}
}
