/*
 * Registers three attached properties for Fluent ribbon elements: Icon and SelectedIcon, typed
 * object and browsable on RibbonTabItem, and HideLabel, a bool browsable on RibbonGroupBox and
 * DropDownButton. None has a change callback, so setting one only stores a value for bindings or
 * styles to read; the icons default to null and HideLabel to false.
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
        // icon
        public static readonly DependencyProperty IconProperty = DependencyProperty.RegisterAttached(
            "Icon",
            typeof(object),
            typeof(RibbonProperties),
            new UIPropertyMetadata(null));

        // icon
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static object GetIcon(DependencyObject o)
        {
            // Typed object, so any value is stored and returned unconverted; callers must handle
            // null when nothing is set.
            return o.GetValue(IconProperty);
        }

        // icon
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static void SetIcon(DependencyObject o, object value)
        {
            o.SetValue(IconProperty, value);
        }

        // icon(Selected)
        public static readonly DependencyProperty SelectedIconProperty = DependencyProperty.RegisterAttached(
            "SelectedIcon",
            typeof(object),
            typeof(RibbonProperties),
            new UIPropertyMetadata(null));

        // icon(Selected)
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static object GetSelectedIcon(DependencyObject o)
        {
            // Kept separately from Icon: setting one never fills in the other, so SelectedIcon
            // stays null unless set on its own.
            return o.GetValue(SelectedIconProperty);
        }

        // icon(Selected)
        [AttachedPropertyBrowsableForType(typeof(RibbonTabItem))]
        public static void SetSelectedIcon(DependencyObject o, object value)
        {
            o.SetValue(SelectedIconProperty, value);
        }

        // ラベルを表示しない
        public static readonly DependencyProperty HideLabelProperty = DependencyProperty.RegisterAttached(
            "HideLabel",
            typeof(bool),
            typeof(RibbonProperties),
            new UIPropertyMetadata(false));

        // ラベルを表示しない
        [AttachedPropertyBrowsableForType(typeof(RibbonGroupBox))]
        [AttachedPropertyBrowsableForType(typeof(DropDownButton))]
        public static bool GetHideLabel(DependencyObject o)
        {
            // The unboxing cast always succeeds because the property is registered as bool with a
            // false default.
            return (bool)o.GetValue(HideLabelProperty);
        }

        // ラベルを表示しない
        [AttachedPropertyBrowsableForType(typeof(RibbonGroupBox))]
        [AttachedPropertyBrowsableForType(typeof(DropDownButton))]
        public static void SetHideLabel(DependencyObject o, bool value)
        {
            o.SetValue(HideLabelProperty, value);
        }
    }
}
