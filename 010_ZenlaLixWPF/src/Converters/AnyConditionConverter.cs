/*
 * Reduces a multi-binding's values to true when at least one bool among them equals the bool given
 * as ConverterParameter. Without a bool parameter, it does nothing. ProvideValue lazily creates
 * one instance and hands the same one to every XAML use.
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
    public class AnyConditionConverter : MarkupExtension, IMultiValueConverter
    {
        private static AnyConditionConverter _instance;

        public override object ProvideValue(IServiceProvider serviceProvider)
            => _instance ?? (_instance = new AnyConditionConverter());

        #region IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var param = false;
            if (parameter is bool conditionValue)
            {
                param = conditionValue;
                // A null values array becomes an empty sequence, so Any yields false. Non-bool
                // entries are dropped; for example, {1, false} with parameter false gives true.
                var filteredValues = values?.OfType<bool>() ?? Enumerable.Empty<bool>();
                return filteredValues.Any((f) => f == param);
            }
            // Without a bool parameter there is nothing to compare against, so the binding target
            // keeps its current value.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
