/*
 * Reduces a multi-binding's values to one bool, which is true when every bool among them equals an
 * expected value. The expected value is true unless a bool ConverterParameter overrides it.
 * ProvideValue lazily creates one instance and returns it to every XAML use.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
    [ValueConversion(typeof(object[]), typeof(bool))]
    [MarkupExtensionReturnType(typeof(IMultiValueConverter))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class AndConditionConverter : MarkupExtension, IMultiValueConverter
    {
        private static AndConditionConverter instance;
        public override object ProvideValue(IServiceProvider serviceProvider)
            => instance ?? (instance = new AndConditionConverter());

        #region IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var param = true;
            if (parameter is bool conditionValue)
            {
                param = conditionValue;
            }
            // Values that are not bool are skipped by OfType, so a list with no bools gives true.
            // For example, {true, "x", true} with no parameter gives true, and {true, false} with
            // parameter false gives false.
            if (values?.Length > 0)
            {
                return values
                    .OfType<bool>()
                    .All((bool value) => value == param);
            }
            // A null or empty values array leaves the target unchanged.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
