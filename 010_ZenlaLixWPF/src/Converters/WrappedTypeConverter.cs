/*
 * Converts in both directions through a TypeConverter, then forces the result to the binding's
 * type with Convert.ChangeType. The TypeConverter comes from the ITypeDescriptorContext passed as
 * the converter parameter or, without one, from the value's runtime type. Each step that cannot
 * convert yields Binding.DoNothing, so the other side keeps its value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
	[ValueConversion(typeof(object), typeof(object))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class WrappedTypeConverter : MarkupExtension, IValueConverter
	{
		private static WrappedTypeConverter instance;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new WrappedTypeConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var context = (parameter as ITypeDescriptorContext);
			// With no context and a null value there is no converter, so null converts to
			// DoNothing.
			var converter = (context != null) ? context.PropertyDescriptor.Converter : (value != null ? TypeDescriptor.GetConverter(value.GetType()) : null);
			if (converter != null)
			{
				var resultType = targetType;
				if (converter.CanConvertTo(context, resultType))
				{
					// Example: if the context's converter is an EnumConverter and the target is
					// string, an enum value becomes its name text, and ChangeType from string to
					// string passes it through.
					object result = converter.ConvertTo(context, culture, value, resultType);
					object convertOut;
					if (this.TryChangeType(result, targetType, out convertOut))
					{
						return convertOut;
					}
				}
			}
			return Binding.DoNothing;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null) return null; // nullはキャストできないので返す
			var context = (parameter as ITypeDescriptorContext);
			var converter = (context != null) ? context.PropertyDescriptor.Converter : TypeDescriptor.GetConverter(value.GetType());
			if (converter != null)
			{
				var sourceType = value.GetType();
				if (converter.CanConvertFrom(context, sourceType))
				{
					object convertInOut = converter.ConvertFrom(context, culture, value);
					object convertOut;
					if (this.TryChangeType(convertInOut, targetType, out convertOut))
					{
						return convertOut;
					}
				}
			}
			return Binding.DoNothing;
		}
		private bool TryChangeType(object source, Type conversionType, out object destination)
		{
			try
			{
				// Any exception from ChangeType, such as a result that is not IConvertible but
				// needs a different type, is caught and reported as false.
				destination = System.Convert.ChangeType(source, conversionType);
				return true;
			}
			catch
			{
				destination = null;
				return false;
			}
		}
	}
}
