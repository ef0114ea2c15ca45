/*
 * Formats a DateTime, or a non-null DateTime?, as text for display. It uses the ConverterParameter
 * as the format string, or the application's default format when none is given. A single lazily
 * created instance serves both XAML, through ProvideValue, and code, through Instance.
 */
using LmData.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
    [ValueConversion(typeof(DateTime), typeof(string))]
    [ValueConversion(typeof(DateTime?), typeof(string))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public sealed class DateTimeToStringConverter : MarkupExtension, IValueConverter
    {
        private static DateTimeToStringConverter instance;
        /// <summary>
        /// Creates the instance on first access and hands back that same instance afterwards.
        /// </summary>
        public static DateTimeToStringConverter Instance => instance ?? (instance = new DateTimeToStringConverter());

        public override object ProvideValue(IServiceProvider serviceProvider) => Instance;

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = string.Empty;
            // Only a string parameter is used as the format. A null, non-string or empty parameter
            // falls back to Constants.Default.DateTimeFormatForDotNet.
            if (parameter is string str)
            {
                format = str.ToString();
            }

            if (string.IsNullOrEmpty(format))
            {
                format = Constants.Default.DateTimeFormatForDotNet;
            }

            // A null DateTime? arrives as null and, like any non-DateTime value, becomes an empty
            // string.
            if (value is DateTime date)
            {
                // ToString(format) uses the current thread culture, not the culture argument.
                return date.ToString(format);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
