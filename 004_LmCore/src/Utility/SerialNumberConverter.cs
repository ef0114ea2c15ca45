/*
 * Holds three display converters for device information. SerialNumberConverter writes a 32-bit
 * number as four hyphen-separated hex bytes. VersionNumberConverter writes a four-byte version as
 * its first two bytes joined by a dot. RefreshFrequencyConverter rounds an entered refresh period
 * to the nearest half before fixed-point parsing. The first two fall back to TypeConverter
 * whenever the value does not fit.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// シリアルナンバー用の16進数値に変換するコンバータです。
    /// </summary>
    public class SerialNumberConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                try
                {
                    uint snValue = Convert.ToUInt32(value);
                    // Bytes are taken from the most significant down, e.g. 0x0102A0FF becomes
                    // "01-02-A0-FF".
                    return string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}", (snValue >> 24) & 0xFF, (snValue >> 16) & 0xFF, (snValue >> 8) & 0xFF, snValue & 0xFF);
                }
                catch
                {
                    // A value Convert.ToUInt32 cannot handle, such as a negative int or
                    // non-numeric text, throws and lands here for the default conversion.
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// バージョン番号用の数値に対するコンバータです。
    /// </summary>
    public class VersionNumberConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                try
                {
                    byte[] arVersion = (byte[])value;
                    if (arVersion != null)
                    {
                        // Only an array of exactly four bytes is formatted, and only bytes 0 and 1
                        // appear, e.g. {2, 5, 0, 9} gives "2.5". A null array or any other length
                        // leaves the try and uses the default conversion at the end.
                        if (4 == arVersion.Count())
                        {
                            return string.Format("{0}.{1}", arVersion[0], arVersion[1]);
                        }
                    }
                }
                catch
                {
                    // A value that is not a byte array makes the cast throw and is converted by
                    // the base class instead.
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// 更新周期用のコンバータです。
    /// </summary>
    public class RefreshFrequencyConverter : FixedPointConverter
    {
        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            //更新周期
            if (context.PropertyDescriptor.PropertyType == typeof(int))
            {
                try
                {
                    // Doubling, rounding away from zero and halving snaps to the nearest 0.5. For
                    // example, 1.3 gives 2.6, then 3, then 1.5, and 1.25 gives exactly 2.5, which
                    // rounds up to 3 and becomes 1.5.
                    double doubleValue = Math.Round(Convert.ToDouble(value) * 2, MidpointRounding.AwayFromZero) / (double)2;
                    return Convert.ToInt32(base.ConvertFrom(context, culture, doubleValue.ToString()));
                }
                catch (Exception)
                {
                    // If the value is not a number or the base parse fails, the entered value is
                    // returned unchanged instead of an error.
                    return value;
                }
            }
            else
            {
                //更新周期
                return Convert.ToDouble((string)value);
            }
        }
    }
}
