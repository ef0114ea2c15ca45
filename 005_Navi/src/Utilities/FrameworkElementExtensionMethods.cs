/*
 * Forces an immediate synchronous layout pass on a loaded element by invalidating measure, and
 * optionally arrange, then calling UpdateLayout; unloaded or null elements are skipped.
 */
using System.Windows;

namespace Navi.Utilities
{
	public static class FrameworkElementExtensionMethods
	{
		public static void ForceMeasure(this FrameworkElement element)
		{
			if (null == element || !element.IsLoaded)
				return;

			element.InvalidateMeasure();
			element.UpdateLayout();
		}

		public static void ForceMeasureArrange(this FrameworkElement element)
		{
			if (null == element || !element.IsLoaded)
				return;

			element.InvalidateMeasure();
			element.InvalidateArrange();
			element.UpdateLayout();
		}
	}
}
