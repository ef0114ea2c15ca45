/*
 * Maps a bound value to Visible when it equals the ConverterParameter and to Collapsed otherwise.
 * ProvideValue lazily creates one instance and returns it to every XAML use.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class EqualsToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static EqualsToVisibilityConverter instance;

        public override object ProvideValue(IServiceProvider serviceProvider)
            => instance ?? (instance = new EqualsToVisibilityConverter());

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The same reference, including both being null, counts as equal and gives Visible.
            if (!ReferenceEquals(value, parameter))
            {
                // A null value against a non-null parameter collapses. Otherwise the value's own
                // Equals decides, so a boxed int 3 against the string "3" gives Collapsed.
                if (value is null || value.Equals(parameter) == false)
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
