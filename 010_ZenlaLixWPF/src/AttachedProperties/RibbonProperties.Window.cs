using System.Windows;
using Fluent;

namespace ZenlaLix.WPF.AttachedProperties
{
    /// <summary>
    /// リボン用の添付プロパティを定義します。
    /// </summary>
    public partial class RibbonProperties
    {
        // ナビパラメータが設定されている場合に有効になるか
        public static readonly DependencyProperty NavigationParameterProperty = DependencyProperty.RegisterAttached(
            "NavigationParameter",
            typeof(object),
            typeof(RibbonProperties),
            new UIPropertyMetadata(null));

        // ナビパラメータが設定されている場合に有効になるか
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static object GetNavigationParameter(DependencyObject o)
        {
            // The page type the tab navigates to (read as a Type by NavigateRibbonTabItemBehavior).
            return o.GetValue(NavigationParameterProperty);
        }

        // ナビパラメータが設定されている場合に有効になるか
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static void SetNavigationParameter(DependencyObject o, object value)
        {
            o.SetValue(NavigationParameterProperty, value);
        }

        /// <summary>
        /// The width the window commands' items had at the last resize of their dialog.
        /// </summary>
        public static readonly DependencyProperty LastVisibleWidthProperty = DependencyProperty.RegisterAttached(
            "LastVisibleWidth",
            typeof(double),
            typeof(RibbonProperties),
            new UIPropertyMetadata(0d));

        public static double GetLastVisibleWidth(DependencyObject o)
        {
            return (double)o.GetValue(LastVisibleWidthProperty);
        }

        public static void SetLastVisibleWidth(DependencyObject o, double value)
        {
            o.SetValue(LastVisibleWidthProperty, value);
        }
    }
}
