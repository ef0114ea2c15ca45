/*
 * Shows an element for a TreeViewItem only when that item is nested under another TreeViewItem;
 * items directly under the TreeView itself get Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
	/// <summary>
	/// テストデータ出力ウインドウの Treeview の表示切り替え用コンバーター
	/// </summary>
	[ValueConversion(typeof(TreeViewItem), typeof(Visibility))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class TreeViewItemToLineVisibilityConverter : MarkupExtension, IValueConverter
	{
		private static TreeViewItemToLineVisibilityConverter instance;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new TreeViewItemToLineVisibilityConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var item = value as TreeViewItem;
			if (item != null)
			{
				// Hidden rather than Collapsed, so the element still takes its layout space when
				// not shown.
				var visibility = Visibility.Hidden;
				var parent = ItemsControl.ItemsControlFromItemContainer(item);
				// A top-level item's owner is the TreeView, which fails the TreeViewItem test; a
				// nested item's owner holds at least this item, so HasItems is normally true.
				if (parent is TreeViewItem && parent.HasItems)
				{
					visibility = Visibility.Visible;
				}
				return visibility;
			}
			return DependencyProperty.UnsetValue;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
