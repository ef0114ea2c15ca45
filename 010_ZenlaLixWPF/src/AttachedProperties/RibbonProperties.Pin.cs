/*
 * Attaches a DataTemplate to a Fluent RibbonTabItem through PinnedContentTemplate and mirrors
 * whether one is present in the read-only HasPinnedContentTemplate flag.
 * OnPinnedContentTemplateChanged writes the flag on each change through a private key, so the flag
 * can be read or bound from outside but set only here.
 */
using System.Windows;
using Fluent;

namespace ZenlaLix.WPF.AttachedProperties
{
    /// <summary>
    /// リボン用の添付プロパティを定義します。
    /// </summary>
    public partial class RibbonProperties
    {
        // ピンで固定するリボンのデータテンプレート
        public static readonly DependencyProperty PinnedContentTemplateProperty = DependencyProperty.RegisterAttached(
            "PinnedContentTemplate",
            typeof(DataTemplate),
            typeof(RibbonProperties),
            new UIPropertyMetadata(null, OnPinnedContentTemplateChanged));

        // ピンで固定するリボンの有無
        // This is readonly, so we register a key, since we will need to set it internally.
        private static readonly DependencyPropertyKey HasPinnedContentTemplatePropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "HasPinnedContentTemplate",
            typeof(bool),
            typeof(RibbonProperties),
            new UIPropertyMetadata(false));

        // ピンで固定するリボンの有無を取得する
        public static readonly DependencyProperty HasPinnedContentTemplateProperty = HasPinnedContentTemplatePropertyKey.DependencyProperty;

        // ピンで固定するリボンのデータテンプレートを取得する
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static DataTemplate GetPinnedContentTemplate(DependencyObject o)
        {
            return (DataTemplate)o.GetValue(PinnedContentTemplateProperty);
        }

        // ピンで固定するリボンのデータテンプレートを指定する
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static void SetPinnedContentTemplate(DependencyObject o, DataTemplate value)
        {
            o.SetValue(PinnedContentTemplateProperty, value);
        }

        /// <summary>
        /// Runs for each change of the template; unlike the flags in PropertyGridProperties, it
        /// always stores a local value, so removing the template leaves a local false rather than
        /// clearing the value.
        /// </summary>
        private static void OnPinnedContentTemplateChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Example: assigning a template makes the flag true; setting the template back to null
            // makes it false.
            SetHasPinnedContentTemplate(o, e.NewValue != null);
        }

        // ピンで固定するリボンの有無を取得する
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static bool GetHasPinnedContentTemplate(DependencyObject o)
        {
            return (bool)o.GetValue(HasPinnedContentTemplateProperty);
        }

        // ピンで固定するリボンの有無を設定する
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        private static void SetHasPinnedContentTemplate(DependencyObject o, bool value)
        {
            // The key is required because the property is read-only; SetValue with
            // HasPinnedContentTemplateProperty would throw.
            o.SetValue(HasPinnedContentTemplatePropertyKey, value);
        }
    }
}
