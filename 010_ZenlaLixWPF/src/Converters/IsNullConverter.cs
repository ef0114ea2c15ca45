/*
 * Gives true only for a null bound value, through one shared instance handed out by ProvideValue;
 * ConvertBack throws, so bindings must be one-way.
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
	public sealed class IsNullConverter : MarkupExtension, IValueConverter
	{
		private static IsNullConverter instance;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new IsNullConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Empty strings and default values such as 0 are not null, so they yield false.
			return (value == null);
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
    }
}
