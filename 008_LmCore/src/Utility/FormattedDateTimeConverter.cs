using System;
using System.ComponentModel;
using System.Globalization;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Shows a date and time in the application's date-time format
    /// (Constants.Default.DateTimeFormatForDotNet). A null value shows as an empty string.
    /// </summary>
    public class FormattedDateTimeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return (value is DateTime dt) ? dt.ToString(Constants.Default.DateTimeFormatForDotNet) : string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
