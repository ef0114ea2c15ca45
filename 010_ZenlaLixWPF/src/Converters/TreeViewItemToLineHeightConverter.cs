/*
 * Returns a height for a TreeViewItem by its place among its siblings. The last child of its
 * parent gets a fixed 9, and every other child gets NaN, which WPF treats as automatic height.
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
	/// テストデータ出力ウインドウの Treeview の Height 切り替え用コンバーター
	/// </summary>
	[ValueConversion(typeof(TreeViewItem), typeof(double))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class TreeViewItemToLineHeightConverter : MarkupExtension, IValueConverter
	{
		private static TreeViewItemToLineHeightConverter instance;
		/// <summary>
		/// NaN is WPF's Auto value, so items that are not last size to their layout.
		/// </summary>
		private const double previousToNextHeight = Double.NaN;
		private const double previousToCurrentHeight = 9;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new TreeViewItemToLineHeightConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var item = value as TreeViewItem;
			if (item != null)
			{
				// ItemsControlFromItemContainer gives the TreeView or parent TreeViewItem that
				// generated this container; without one, as for an item not yet in a tree,
				// UnsetValue is returned.
				var parent = ItemsControl.ItemsControlFromItemContainer(item);
				if (parent != null)
				{
					int index = parent.ItemContainerGenerator.IndexFromContainer(item);
					bool isLastItem = (index == parent.Items.Count - 1);
					return (isLastItem ? previousToCurrentHeight : previousToNextHeight);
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
