/*
 * Returns a vertical alignment for a TreeViewItem by its place among its siblings: Top for the
 * last child of its parent and Stretch for any other. It gives UnsetValue when the value is not a
 * TreeViewItem or has no owning ItemsControl.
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
	/// テストデータ出力ウインドウの Treeview の VerticalAlignment 切り替え用コンバーター
	/// </summary>
	[ValueConversion(typeof(TreeViewItem), typeof(VerticalAlignment))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class TreeViewItemToLineVAlignmentConverter : MarkupExtension, IValueConverter
	{
		private static TreeViewItemToLineVAlignmentConverter instance;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new TreeViewItemToLineVAlignmentConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var item = value as TreeViewItem;
			if (item != null)
			{
				var parent = ItemsControl.ItemsControlFromItemContainer(item);
				if (parent != null)
				{
					int index = parent.ItemContainerGenerator.IndexFromContainer(item);
					// Example: in a parent with 3 items, the container at index 2 is last, since 2
					// equals Count - 1, and gets Top; indexes 0 and 1 get Stretch.
					bool isLastItem = (index == parent.Items.Count - 1);
					return (isLastItem ? VerticalAlignment.Top : VerticalAlignment.Stretch);
				}
			}
			return DependencyProperty.UnsetValue;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
