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
        public static bool GetNavigationParameter(DependencyObject o)
        {
            // The stored value is unboxed as bool.
            return (bool)o.GetValue(NavigationParameterProperty);
        }

        // ナビパラメータが設定されている場合に有効になるか
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static void SetNavigationParameter(DependencyObject o, bool value)
        {
            // The bool is stored boxed in the object-typed property.
            o.SetValue(NavigationParameterProperty, value);
        }
    }
}
