/*
 * Turns an AxisTransformType (0, 90, 180 or -90 degrees) into an image for display. The bool
 * ConverterParameter chooses between two parallel sets of four pack-URI images, the 254 set or the
 * 255 set. The chosen absolute URI is loaded through ResourceHelper.CreateImage. Any input that
 * does not resolve to a URI leaves the binding target unchanged. ProvideValue lazily creates one
 * instance and returns it to every XAML use.
 */
using LmCore.MarkingData;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace ZenlaLix.WPF.Converters
{
    [ValueConversion(typeof(AxisTransformType), typeof(ImageSource))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class AxisTransformSettingConverter : MarkupExtension, IValueConverter
    {
        private static AxisTransformSettingConverter instance;
        public override object ProvideValue(IServiceProvider serviceProvider)
            => instance ?? (instance = new AxisTransformSettingConverter());

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed bool. Unboxing throws an InvalidCastException for
            // other types and a NullReferenceException for null.
            var isZFocusImageRequired = (bool)parameter;
            // Only AxisTransformType values are mapped. Anything else falls through to DoNothing.
            if (value != null && value is AxisTransformType type)
            {
                string uri = null;
                // True picks the 254 images and false picks the 255 images. In both sets, suffixes
                // a to d follow the order 0, 90, 180 and -90 degrees.
                if (isZFocusImageRequired)
                {
                    switch (type)
                    {
                        case AxisTransformType.Degree_0:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/254a.png";
                            break;
                        case AxisTransformType.Degree_90:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/254b.png";
                            break;
                        case AxisTransformType.Degree_180:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/254c.png";
                            break;
                        case AxisTransformType.Degree_m90:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/254d.png";
                            break;
                    }
                }
                else
                {
                    switch (type)
                    {
                        case AxisTransformType.Degree_0:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/255a.png";
                            break;
                        case AxisTransformType.Degree_90:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/255b.png";
                            break;
                        case AxisTransformType.Degree_180:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/255c.png";
                            break;
                        case AxisTransformType.Degree_m90:
                            uri = "pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/255d.png";
                            break;
                    }    
                }

                // An enum member that no case names leaves uri null, so no image is created and
                // DoNothing is returned.
                if (!string.IsNullOrEmpty(uri))
                {
                    return Navi.Utilities.ResourceHelper.CreateImage(new Uri(uri, UriKind.Absolute));
                }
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
