/*
 * Lets a property grid offer and edit a PDF417 error-correction level held as an int. The
 * drop-down is built from the property's ShiftableRangeAttribute, and a resource display name
 * stands for PDF417Object.EcLevelAutoValue. ConvertTo and ConvertFrom mirror each other: the auto
 * value becomes that name and back, and any other level is plain decimal text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// PDF417のECレベルを表示するコンバーターです。
    /// </summary>
    public sealed class EcLevelConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null &&
                context.PropertyDescriptor != null)
            {
                var shiftableEclevelAttribute = context.PropertyDescriptor.Attributes.OfType<ShiftableRangeAttribute>().FirstOrDefault();

                if (shiftableEclevelAttribute != null)
                {
                    // The range is inclusive at both ends: Minimum 0 and Maximum 8 give count 9
                    // and the values 0 through 8. Both bounds go through Convert.ToInt32, so the
                    // attribute may store them as any convertible type.
                    int min = Convert.ToInt32(shiftableEclevelAttribute.Minimum);
                    int count = Convert.ToInt32(shiftableEclevelAttribute.Maximum) - Convert.ToInt32(shiftableEclevelAttribute.Minimum) + 1;

                    return new StandardValuesCollection(Enumerable.Range(min, count).ToArray());
                }
            }

            // Without a context, descriptor or range attribute the drop-down is empty rather than
            // failing.
            return new StandardValuesCollection(new int[0]);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => typeof(string) == destinationType || base.CanConvertTo(context, destinationType);

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            //PDF417の場合はECレベルを文字列化する
            if (typeof(string) == destinationType && value is int && context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType)
            {
                int methodValue = Convert.ToInt32(value);

                // LM制御変数対応
                if (PDF417Object.EcLevelAutoValue == methodValue)
                {
                    return LmData.Properties.Resources.RES_ECLevelAutoName; //'AUTO'にだけ対応とする
                }
                // "D" gives plain decimal digits with no group separators, e.g. 5 becomes "5".
                return methodValue.ToString("D");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            //PDF417の場合は文字列からECレベルに変換する
            if (value is string && context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType)
            {
                // LM制御変数対応
                string val = Convert.ToString(value);

                // The comparison is case-sensitive, so only the exact resource text maps back to
                // the auto value; other spellings must parse as a number or go to the base
                // converter.
                if (string.Compare(LmData.Properties.Resources.RES_ECLevelAutoName, val, false) == 0)
                {
                    return PDF417Object.EcLevelAutoValue;
                }

                // Any parsable integer is returned as is; this method does not check it against
                // the attribute's range.
                if (int.TryParse(val, out int eclevel))
                {
                    return eclevel;
                }
            }
            // Reached for non-string values, for a missing context or descriptor, for a non-int
            // property, and for text that is neither the auto name nor an integer.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
