/*
 * Writes a bool back to the source from a Visibility target, for OneWayToSource bindings only,
 * since Convert throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
	[ValueConversion(typeof(Visibility), typeof(bool))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class VisibilityToBooleanConverter : MarkupExtension, IValueConverter
	{
		private static VisibilityToBooleanConverter instance;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if (instance == null) instance = new VisibilityToBooleanConverter();
			return instance;
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only a target type of bool passes the IsAssignableFrom test, so bool? or object
			// targets get DoNothing. Visible gives true, and Hidden, Collapsed or a non-Visibility
			// value give false.
			return (typeof(bool).IsAssignableFrom(targetType))
				? ((value is Visibility) && (((Visibility)value) == Visibility.Visible))
				: Binding.DoNothing;
		}
	}
}
