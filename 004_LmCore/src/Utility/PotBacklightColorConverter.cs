/*
 * Presents the POT backlight color, stored as an int property, as a drop-down of the
 * PotBacklightColors enum's numeric values. The constructor builds one map from each enum value's
 * int to its decimal text, and conversion in both directions reads that map. Only ints in the map
 * convert to text, only texts in the map convert back, and only when the context names an int
 * property. Everything else goes to the base TypeConverter.
 */
using LmCore.MarkingData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace LmCore.Utility
{
    public sealed class PotBacklightColorConverter : TypeConverter
    {
        /// <summary>
        /// Keyed by the enum's underlying number, with its decimal string as the value; for
        /// example, a member equal to 2 maps 2 to "2". The map is filled once per converter
        /// instance.
        /// </summary>
        private readonly Dictionary<int, string> displayNames = new Dictionary<int, string>();
        public PotBacklightColorConverter()
        {
            foreach (PotBacklightColors color in Enum.GetValues(typeof(PotBacklightColors)))
            {
                int key = Convert.ToInt32(color);
                string value = key.ToString("D");
                // Dictionary.Add throws on a duplicate key, so two enum members sharing one number
                // would make the constructor throw.
                displayNames.Add(key, value);
            }
        }
        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;

        }

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(displayNames.Keys.ToArray());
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
                if (displayNames.ContainsKey(n))
                {
                    return displayNames[n];
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            if (value is string && context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType)
            {
                var strValue = Convert.ToString(value);
                if (displayNames.ContainsValue(strValue))
                {
                    // The reverse lookup scans the map in order and returns the key of the first
                    // entry whose text matched.
                    return displayNames.First(n => n.Value == strValue).Key;
                }
            }
            return base.ConvertFrom(context, culture, value);

        }
    }
}
