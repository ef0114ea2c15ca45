/*
 * Declares attached properties for Xceed PropertyGrid, GroupItem and property item elements: plain
 * settings (expandable groups, title icon, title template, combined category-and-name display) and
 * three value properties, CustomTitle, CustomCategory and CustomDisplayName, each paired with a
 * read-only Has flag. Each value property's change callback recomputes its flag and writes it
 * through a private DependencyPropertyKey, so XAML can bind or trigger on the flag but only this
 * class can set it. A flag becomes true when its value turns non-null (title) or non-empty
 * (category, display name), and is cleared back to its false default otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.AttachedProperties
{
    /// <summary>
    /// Holds only static registrations and accessors; it keeps no instance state, and every value
    /// lives on the DependencyObject it is attached to.
    /// </summary>
    public class PropertyGridProperties
    {
        #region IsExpandableGroup

        /// <summary>
        /// Defaults to true, so GetIsExpandableGroup returns true on any object where nothing has
        /// set it.
        /// </summary>
        public static readonly DependencyProperty IsExpandableGroupProperty =
            DependencyProperty.RegisterAttached(
            "IsExpandableGroup",
            typeof(bool),
            typeof(PropertyGridProperties),
            new UIPropertyMetadata(true));

        /// <summary>
        /// The attribute only limits where a designer offers the property; GetValue itself accepts
        /// any DependencyObject.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static bool GetIsExpandableGroup(DependencyObject o)
        {
            // The unboxing cast never meets null here because the property is registered as bool
            // with a non-null default.
            return (bool)o.GetValue(IsExpandableGroupProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static void SetIsExpandableGroup(DependencyObject o, bool value)
        {
            o.SetValue(IsExpandableGroupProperty, value);
        }

        #endregion

        #region TitleIcon

        public static readonly DependencyProperty TitleIconProperty =
            DependencyProperty.RegisterAttached(
            "TitleIcon",
            typeof(ImageSource),
            typeof(PropertyGridProperties),
            new UIPropertyMetadata(null));

        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static ImageSource GetTitleIcon(DependencyObject o)
        {
            return (ImageSource)o.GetValue(TitleIconProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static void SetTitleIcon(DependencyObject o, ImageSource value)
        {
            o.SetValue(TitleIconProperty, value);
        }

        #endregion

        #region CustomTitle

        // カスタムタイトル
        public static readonly DependencyProperty CustomTitleProperty =
            DependencyProperty.RegisterAttached(
            "CustomTitle",
            typeof(object),
            typeof(PropertyGridProperties),
            new PropertyMetadata((object)null, OnCustomTitlePropertyChanged));

        // カスタムタイトルの取得
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static object GetCustomTitle(DependencyObject o)
        {
            return o.GetValue(CustomTitleProperty);
        }

        // カスタムタイトルの指定
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static void SetCustomTitle(DependencyObject o, object value)
        {
            // Setting the value raises OnCustomTitlePropertyChanged, which updates HasCustomTitle,
            // so callers need no separate call to keep the flag in step.
            o.SetValue(CustomTitleProperty, value);
        }

        // CustomTitleProperty プロパティが変更された時
        private static void OnCustomTitlePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Both values are typed object, so == compares references; a null target or the same
            // reference returns without touching HasCustomTitle.
            if (o == null || e.OldValue == e.NewValue) return;

            // カスタムタイトルの指定があるかどうか
            // HasCustomTitle プロパティに反映する。
            bool hasCustomTitle = false;

            // Any non-null value counts, including an empty string: setting "" makes
            // HasCustomTitle true, whereas CustomCategory and CustomDisplayName treat an empty
            // string as absent.
            if (e.NewValue != null)
            {
                hasCustomTitle = true;
            }

            // Example: SetCustomTitle(grid, "Log") makes HasCustomTitle true; a later
            // SetCustomTitle(grid, null) clears it back to false.
            SetHasCustomTitle(o, hasCustomTitle);
        }

        #endregion

        #region CustomTitleTemplate

        // CustomTitle のテンプレート
        public static readonly DependencyProperty CustomTitleTemplateProperty =
            DependencyProperty.RegisterAttached(
            "CustomTitleTemplate",
            typeof(DataTemplate),
            typeof(PropertyGridProperties),
            new PropertyMetadata(GetDefaultCustomTitleTemplate()));

        // App.xamlから情報をさがす
        private static DataTemplate GetDefaultCustomTitleTemplate()
        {
            // Called from the CustomTitleTemplateProperty initializer, so it runs once while the
            // class's static fields are initialized; the template found then, or null, becomes the
            // metadata default shared by every object, and later changes to application resources
            // do not alter it.
            var app = Application.Current;

            // Without a current Application there are no application resources to search, so the
            // default template is null.
            if (app == null) return null;
            // TryFindResource returns null rather than throwing when the key is missing, and the
            // as-cast also yields null if the resource is not a DataTemplate.
            var template = app.TryFindResource("DefaultCustomTitleTemplate") as DataTemplate;

            return template;
        }

        // CustomTitle のテンプレート取得
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static DataTemplate GetCustomTitleTemplate(DependencyObject o)
        {
            return (DataTemplate)o.GetValue(CustomTitleTemplateProperty);
        }

        // CustomTitle のテンプレート指定
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static void SetCustomTitleTemplate(DependencyObject o, DataTemplate value)
        {
            // A value set here overrides the metadata default for that one object only.
            o.SetValue(CustomTitleTemplateProperty, value);
        }

        #endregion

        #region HasCustomTitle

        // カスタムタイトルの有無
        // This is readonly, so we register a key, since we will need to set it internally.
        private static readonly DependencyPropertyKey HasCustomTitlePropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "HasCustomTitle",
            typeof(bool),
            typeof(PropertyGridProperties),
            new PropertyMetadata(false));

        // カスタムタイトルの有無を取得する
        public static readonly DependencyProperty HasCustomTitleProperty = HasCustomTitlePropertyKey.DependencyProperty;

        // カスタムタイトルの有無を取得する
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static bool GetHasCustomTitle(DependencyObject o)
        {
            // Reads false until CustomTitle has been set to a non-null value on the same object.
            return (bool)o.GetValue(HasCustomTitleProperty);
        }

        // カスタムタイトルの有無を設定する
        // カスタムタイトルの有無は、CustomTitle プロパティ value の指定があるか否かで決定する
        private static void SetHasCustomTitle(DependencyObject o, bool value)
        {
            if (value)
            {
                // The key is required because the property is read-only; SetValue with
                // HasCustomTitleProperty alone would throw.
                o.SetValue(HasCustomTitlePropertyKey, true);
            }
            else
            {
                // ClearValue removes the local value instead of storing false, so the property
                // falls back to its metadata default of false.
                o.ClearValue(HasCustomTitlePropertyKey);
            }
        }

        #endregion

        #region CustomCategory

        // カスタム情報種別
        public static readonly DependencyProperty CustomCategoryProperty =
            DependencyProperty.RegisterAttached(
            "CustomCategory",
            typeof(string),
            typeof(PropertyGridProperties),
            new PropertyMetadata(string.Empty, OnCustomCategoryPropertyChanged));

        // カスタム情報種別の取得
        [AttachedPropertyBrowsableForType(typeof(GroupItem))]
        public static string GetCustomCategory(DependencyObject o)
        {
            return (string)o.GetValue(CustomCategoryProperty);
        }

        // カスタム情報種別の指定
        [AttachedPropertyBrowsableForType(typeof(GroupItem))]
        public static void SetCustomCategory(DependencyObject o, string value)
        {
            // Triggers OnCustomCategoryPropertyChanged, which keeps HasCustomCategory in step.
            o.SetValue(CustomCategoryProperty, value);
        }

        // Category プロパティが変更された時
        private static void OnCustomCategoryPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o == null || e.OldValue == e.NewValue) return;

            // The property is typed string, so this mainly filters null: setting CustomCategory to
            // null returns here and leaves HasCustomCategory at its previous value; only an empty
            // string turns it back to false.
            if (!(e.NewValue is string)) return;

            // カスタムカテゴリの指定があるかどうか
            // HasCustomCategory プロパティに反映する。
            bool hasCustomCategory = false;

            // Example: "Geometry" sets the flag true; "" leaves it false, and SetHasCustomCategory
            // then clears it.
            if (!string.IsNullOrEmpty((string)e.NewValue))
            {
                hasCustomCategory = true;
            }

            SetHasCustomCategory(o, hasCustomCategory);
        }

        #endregion

        #region HasCustomCategory

        // カスタムカテゴリの有無
        // This is readonly, so we register a key, since we will need to set it internally.
        private static readonly DependencyPropertyKey HasCustomCategoryPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "HasCustomCategory",
            typeof(bool),
            typeof(PropertyGridProperties),
            new PropertyMetadata(false));

        // カスタムカテゴリの有無を取得する
        public static readonly DependencyProperty HasCustomCategoryProperty = HasCustomCategoryPropertyKey.DependencyProperty;

        // カスタムカテゴリの有無を取得する
        [AttachedPropertyBrowsableForType(typeof(GroupItem))]
        public static bool GetHasCustomCategory(DependencyObject o)
        {
            return (bool)o.GetValue(HasCustomCategoryProperty);
        }

        // カスタムカテゴリの有無を設定する
        // カスタムカテゴリの有無は、CustomCategory プロパティ value の指定があるか否かで決定する
        private static void SetHasCustomCategory(DependencyObject o, bool value)
        {
            if (value)
            {
                o.SetValue(HasCustomCategoryPropertyKey, true);
            }
            else
            {
                // Clearing rather than setting false lets the flag fall back to its registered
                // default.
                o.ClearValue(HasCustomCategoryPropertyKey);
            }
        }

        #endregion

        #region CustomDisplayName

        /// <summary>
        /// The default is string.Empty, which matches the false default of HasCustomDisplayName, so
        /// an untouched object reads consistently.
        /// </summary>
        public static readonly DependencyProperty CustomDisplayNameProperty =
            DependencyProperty.RegisterAttached(
            "CustomDisplayName",
            typeof(string),
            typeof(PropertyGridProperties),
            new PropertyMetadata(string.Empty, OnCustomDisplayNamePropertyChanged));

        /// <summary>
        /// The three attributes make the property browsable on PropertyItemBase, CustomPropertyItem
        /// and PropertyItem in a designer.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(PropertyItemBase))]
        [AttachedPropertyBrowsableForType(typeof(CustomPropertyItem))]
        [AttachedPropertyBrowsableForType(typeof(PropertyItem))]
        public static string GetCustomDisplayName(DependencyObject o)
        {
            return (string)o.GetValue(CustomDisplayNameProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(PropertyItemBase))]
        [AttachedPropertyBrowsableForType(typeof(CustomPropertyItem))]
        [AttachedPropertyBrowsableForType(typeof(PropertyItem))]
        public static void SetCustomDisplayName(DependencyObject o, string value)
        {
            o.SetValue(CustomDisplayNameProperty, value);
        }

        // DisplayName プロパティが変更された時
        private static void OnCustomDisplayNamePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o == null || e.OldValue == e.NewValue) return;

            // As with CustomCategory, a null value returns here, so only an empty string resets
            // HasCustomDisplayName.
            if (!(e.NewValue is string)) return;

            // カスタム表示名の指定があるかどうか
            // HasCustomDisplayName プロパティに反映する。
            bool hasCustomDisplayName = false;

            // Example: "Width (mm)" sets the flag true; "" makes it false.
            if (!string.IsNullOrEmpty((string)e.NewValue))
            {
                hasCustomDisplayName = true;
            }

            SetHasCustomDisplayName(o, hasCustomDisplayName);
        }

        #endregion

        #region HasCustomDisplayName

        // カスタム表示名の有無
        // This is readonly, so we register a key, since we will need to set it internally.
        private static readonly DependencyPropertyKey HasCustomDisplayNamePropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "HasCustomDisplayName",
            typeof(bool),
            typeof(PropertyGridProperties),
            new PropertyMetadata(false));


        // カスタム表示名の有無を取得する
        public static readonly DependencyProperty HasCustomDisplayNameProperty = HasCustomDisplayNamePropertyKey.DependencyProperty;

        // カスタム表示名の有無を取得する
        [AttachedPropertyBrowsableForType(typeof(PropertyItemBase))]
        [AttachedPropertyBrowsableForType(typeof(CustomPropertyItem))]
        [AttachedPropertyBrowsableForType(typeof(PropertyItem))]
        public static bool GetHasCustomDisplayName(DependencyObject o)
        {
            return (bool)o.GetValue(HasCustomDisplayNameProperty);
        }

        // カスタム表示名の有無を設定する
        // カスタム表示名の有無は、CustomDisplayName プロパティ value の指定があるか否かで決定する
        private static void SetHasCustomDisplayName(DependencyObject o, bool value)
        {
            if (value)
            {
                o.SetValue(HasCustomDisplayNamePropertyKey, true);
            }
            else
            {
                // Falls back to the registered default of false instead of keeping a local value.
                o.ClearValue(HasCustomDisplayNamePropertyKey);
            }
        }

        #endregion

        #region IsShowCategoryWithItemName

        // カテゴリー名と項目名を表示するか否か
        public static readonly DependencyProperty IsShowCategoryWithItemNameProperty =
            DependencyProperty.RegisterAttached(
            "IsShowCategoryWithItemName",
            typeof(bool),
            typeof(PropertyGridProperties),
            new UIPropertyMetadata(false));

        // カテゴリー名と項目名を表示するか否か
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static bool GetIsShowCategoryWithItemName(DependencyObject o)
        {
            // Returns false unless set, per the registration default.
            return (bool)o.GetValue(IsShowCategoryWithItemNameProperty);
        }

        // カテゴリー名と項目名を表示するか否か
        [AttachedPropertyBrowsableForType(typeof(PropertyGrid))]
        public static void SetIsShowCategoryWithItemName(DependencyObject o, bool value)
        {
            o.SetValue(IsShowCategoryWithItemNameProperty, value);
        }

        #endregion

    }
}
