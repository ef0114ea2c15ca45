/*
 * Converts the multi-trigger timeout period, an int property, to and from grid text, and offers a
 * drop-down list of allowed values. The minimum constant from Constants.Default doubles as the
 * infinite marker: it is shown as the infinite resource name, and that name parses back to it.
 * Other ints are shown as plain decimals and parsed with int.TryParse. Text conversion applies
 * only when the context names an int property; otherwise, or when parsing fails, the base
 * TypeConverter is used.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using LmData.Properties;

namespace LmCore.Utility
{
    public sealed class MultiTriggerTimeoutPeriodConverter : TypeConverter
    {
        /// <summary>
        /// 無限大物理量
        /// </summary>
        private static readonly int TimeoutInfinite = Constants.Default.MultiTriggerTimeoutPeriodMin;

        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;

        }

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null && context.PropertyDescriptor != null)
            {
                // The list comes from the first ShiftableRangeAttribute on the property; without a
                // context, a descriptor or the attribute, an empty list is returned.
                var rangeAttribute = context.PropertyDescriptor.Attributes.OfType<ShiftableRangeAttribute>().FirstOrDefault();
                if (rangeAttribute != null)
                {
                    var min = Convert.ToInt32(rangeAttribute.Minimum);
                    // Maximum is made exclusive for Enumerable.Range. For example, Minimum 0 and
                    // Maximum 5 give a count of 6 and the values 0 through 5. Math.Max keeps the
                    // count from going negative when Maximum is below Minimum.
                    var max = Convert.ToInt32(rangeAttribute.Maximum) + 1;
                    var values = Enumerable.Range(min, Math.Max(0, max - min)).ToArray();
                    return new StandardValuesCollection(values);
                }
            }
            return new StandardValuesCollection(new int[0]);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            if (typeof(string) == destinationType && value is int && context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType)
            {
                var n = Convert.ToInt32(value);
                if (TimeoutInfinite == n)
                {
                    return Resources.MultiTriggerTimeoutInfiniteName;
                }
                return n.ToString("D");
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        /// <inheritdoc/>
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            if (value is string && context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType)
            {
                var strValue = Convert.ToString(value);
                // Only the exact infinite name maps to the marker. Other text must parse as an
                // int, and text that fails to parse falls through to the base converter.
                if (String.Compare(Resources.MultiTriggerTimeoutInfiniteName, strValue, false) == 0) // 大文字、小文字を区別する
                {
                    return TimeoutInfinite;
                }
                int n;
                if (int.TryParse(strValue, out n))
                {
                    return n;
                }
            }
            return base.ConvertFrom(context, culture, value);

        }
    }
}
