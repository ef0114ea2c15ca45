/*
 * Formats a double for display using the ConverterParameter as a composite format string. NaN is
 * shown as the localized not-yet-entered text instead of a number. ProvideValue lazily creates one
 * instance and returns it to every XAML use.
 */
using LmData.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
    [ValueConversion(typeof(double), typeof(string))]
    [ValueConversion(typeof(double?), typeof(string))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public sealed class DoubleToStringConverter : MarkupExtension, IValueConverter
    {
        private static DoubleToStringConverter instance;
        public override object ProvideValue(IServiceProvider serviceProvider)
            => instance ?? (instance = new DoubleToStringConverter());

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is a composite format such as "{0:F2} mm". With 1.5, that gives "1.50
            // mm" in a culture that uses a dot as the decimal separator.
            var format = parameter?.ToString() ?? string.Empty;
            if (!string.IsNullOrEmpty(format))
            {
                if (value is double d)
                {
                    // For NaN, the same format receives Resources.UnInputDataDispText, so any
                    // surrounding text such as a unit still appears.
                    return !double.IsNaN(d) ? string.Format(format, d) : string.Format(format, Resources.UnInputDataDispText);
                }
            }
            // A missing parameter or a non-double value leaves the target unchanged.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
