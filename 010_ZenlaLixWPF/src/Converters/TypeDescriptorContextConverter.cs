/*
 * Builds a ContextInformation from an Xceed PropertyGrid item's property descriptor and the object
 * it edits. Its ValueConversion attribute declares the result as ITypeDescriptorContext, the kind
 * WrappedTypeConverter reads from its converter parameter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.Converters
{
	[ValueConversion(typeof(PropertyItem), typeof(ITypeDescriptorContext))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class TypeDescriptorContextConverter : MarkupExtension, IValueConverter
	{
		private static TypeDescriptorContextConverter _instance;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _instance ?? (_instance = new TypeDescriptorContextConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var propertyItem = value as PropertyItem;
			if (propertyItem != null)
			{
				// The descriptor is read from the CustomPropertyItem view of the item, while the
				// edited instance comes from PropertyItem.Instance.
				var customPropertyItem = propertyItem as CustomPropertyItem;

				var descriptor = customPropertyItem.PropertyDescriptor;
				var instance = propertyItem.Instance;

				if (descriptor != null)
				{
					// A new context object is made on every conversion.
					return new Navi.Utilities.ContextInformation(descriptor, instance);
				}
			}

			// A value that is not a PropertyItem, or a missing descriptor, leaves the target
			// unchanged.
			return Binding.DoNothing;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
