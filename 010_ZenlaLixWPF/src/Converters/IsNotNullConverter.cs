/*
 * Gives true for a non-null bound value and false for null, for one-way bindings; XAML uses share
 * one lazily created instance, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
	[ValueConversion(typeof(object), typeof(bool))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public sealed class IsNotNullConverter : MarkupExtension, IValueConverter
	{
		private static IsNotNullConverter instance;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new IsNotNullConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any non-null object, including an empty string or zero, yields true.
			return (value != null);
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
