/*
 * Two converters read a colour code held as a numeric string and map it to PotBacklightColors,
 * passing White as the fallback. One returns the enum's display name. The other returns a brush
 * found by resource key in the application's resources. Each lazily creates a single instance
 * through ProvideValue. Neither converts back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace ZenlaLix.WPF.Converters
{
    [ValueConversion(typeof(int), typeof(string))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class StringizedPotBacklightColorToDisplayTextConverter : MarkupExtension, IValueConverter
    {
        private static StringizedPotBacklightColorToDisplayTextConverter instance;
        public override object ProvideValue(IServiceProvider serviceProvider)
            => instance ?? (instance = new StringizedPotBacklightColorToDisplayTextConverter());

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast to string before parsing. A non-string value throws
            // InvalidCastException, a null string parses as 0, and non-numeric text throws
            // FormatException.
            var intValue = System.Convert.ToInt32((string)value);
            // White is passed to EnumHelper as the default enum value.
            var setting = EnumHelper.ConvertToEnum<PotBacklightColors>(intValue, PotBacklightColors.White);
            return EnumHelper.GetDisplayName(setting);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    [ValueConversion(typeof(int), typeof(Brush))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class StringizedPotBacklightColorToBrushConverter : MarkupExtension, IValueConverter
    {
        private static StringizedPotBacklightColorToBrushConverter instance;
        public override object ProvideValue(IServiceProvider serviceProvider)
            => instance ?? (instance = new StringizedPotBacklightColorToBrushConverter());

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var intValue = System.Convert.ToInt32((string)value);
            var setting = EnumHelper.ConvertToEnum<PotBacklightColors>(intValue, PotBacklightColors.White);
            // White is the starting key, and only Red and Pink replace it. Every other enum member
            // therefore gets the White brush.
            var resourceName = "Navi.Brushes.PotBacklight.White";
            switch (setting)
            {
                case PotBacklightColors.Red:
                    resourceName = "Navi.Brushes.PotBacklight.Red";
                    break;
                case PotBacklightColors.Pink:
                    resourceName = "Navi.Brushes.PotBacklight.Pink";
                    break;
            }

            // TryFindResource searches the application's resources. A missing key, or a resource
            // that is not a Brush, leaves the target unchanged.
            if (Application.Current.TryFindResource(resourceName) is Brush brush)
            {
                return brush;
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
