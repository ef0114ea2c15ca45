/*
 * Shows fixed-point integer properties as decimal text in a property grid and parses edited text
 * back. The shift and the number of decimals are read on each call from the context's
 * PropertyDescriptor, so an instance holds no state. Display goes value → double → divided by
 * 10^shift → rounded → "F" format. Parsing goes text → decimal → multiplied by 10^shift → rounded
 * into the property's own type.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace LmCore.Utility
{
    /// <summary>
    /// FixedPoint形式(実数値*(10^小数点以下桁数))の整数値と、プロパティグリッド上に表示する文字列とを相互に変換するコンバーターです。
    /// </summary>
    /// <remarks>
    /// The shift and the number of decimals come from the <see cref="FixedPointAttribute"/> of the
    /// property in the context; without one the value is shown as a plain integer.
    /// </remarks>
    public class FixedPointConverter : TypeConverter
    {
        /// <summary>
        /// <see cref="FixedPointConverter"/>の新しいインスタンスを初期化します。
        /// </summary>
        public FixedPointConverter()
        {
        }

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 表示文字列を、小数点をずらした整数値に変換します。
        /// </summary>
        /// <exception cref="FormatException">文字列が数値ではありません。</exception>
        /// <exception cref="OverflowException">プロパティの型の範囲外です。</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            var descriptor = context?.PropertyDescriptor;
            // Without a context the target type is taken as int, with no shift.
            var propertyType = descriptor?.PropertyType ?? typeof(int);
            var underlying = Nullable.GetUnderlyingType(propertyType);
            // Blank text clears a nullable property to null. For a non-nullable property it
            // reaches decimal.Parse and throws FormatException.
            if (string.IsNullOrWhiteSpace(text) && underlying != null)
            {
                return null;
            }

            int shiftPointToLeft = descriptor?.GetShiftPoint() ?? 0;
            // Parsing into decimal keeps the scaling exact, so "1.25" with shift 2 gives 125 with
            // no binary rounding. The culture decides the decimal separator, and "1.5E2" is
            // accepted.
            var number = decimal.Parse(text.Trim(), NumberStyles.Number | NumberStyles.AllowExponent, culture ?? CultureInfo.CurrentCulture);
            return ConvertToFixedPoint(number, shiftPointToLeft, underlying ?? propertyType);
        }

        /// <summary>
        /// 整数値を、小数点をずらした表示文字列に変換します。
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Values that are not numbers, and destinations other than string, go to the base
            // converter. Type.GetTypeCode reports an enum by its underlying integer code, so enum
            // values pass this test too.
            if (destinationType == typeof(string) && value != null && IsNumber(value))
            {
                var descriptor = context?.PropertyDescriptor;
                int shiftPointToLeft = descriptor?.GetShiftPoint() ?? 0;
                int numberOfDecimal = descriptor?.GetNumberOfDecimal() ?? 0;
                // Example: shift 2 and 1 decimal turn 1234 into 12.34, then 12.3, then "12.3".
                double floatValue = ConvertToDouble(Convert.ToDouble(value, CultureInfo.InvariantCulture), shiftPointToLeft, numberOfDecimal);
                return ConvertToString(floatValue, numberOfDecimal);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// 整数値の小数点を左にずらした実数値を返します。
        /// </summary>
        /// <param name="value">FixedPoint形式の値。</param>
        /// <param name="shiftPointToLeft">小数点を左にずらす桁数。</param>
        /// <param name="numberOfDecimal">小数点以下桁数。</param>
        /// <returns>実数値。</returns>
        protected static double ConvertToDouble(double value, int shiftPointToLeft, int numberOfDecimal)
        {
            var shifted = value * Math.Pow(10d, -shiftPointToLeft);
            // The decimal count is clamped to 0–15, the only range Math.Round accepts; outside it
            // Math.Round would throw ArgumentOutOfRangeException.
            return Math.Round(shifted, Math.Max(0, Math.Min(15, numberOfDecimal)), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 実数値を、指定した小数点以下桁数の文字列に変換します。
        /// </summary>
        /// <param name="value">実数値。</param>
        /// <param name="numberOfDecimal">小数点以下桁数。</param>
        /// <returns>表示文字列。</returns>
        protected static string ConvertToString(double value, int numberOfDecimal)
        {
            // The format uses the current culture, because no provider is passed. A negative
            // decimal count is shown as F0.
            return value.ToString("F" + Math.Max(0, numberOfDecimal));
        }

        /// <summary>
        /// 実数値の小数点を右にずらし、四捨五入して指定の型の整数値にします。
        /// </summary>
        private static object ConvertToFixedPoint(decimal number, int shiftPointToLeft, Type targetType)
        {
            var shifted = number;
            // Scaling happens one digit at a time in decimal, so it stays exact. A positive shift
            // multiplies by 10 and a negative shift divides.
            for (int i = 0; i < Math.Abs(shiftPointToLeft); i++)
            {
                shifted = shiftPointToLeft > 0 ? shifted * 10m : shifted / 10m;
            }

            // Floating-point targets take the scaled value as is, without rounding to an integer.
            if (targetType == typeof(double) || targetType == typeof(float) || targetType == typeof(decimal))
            {
                return Convert.ChangeType(shifted, targetType, CultureInfo.InvariantCulture);
            }

            // Rounding away from zero: 12.345 with shift 2 becomes 1234.5 and then 1235, and
            // -1234.5 becomes -1235.
            var rounded = Math.Round(shifted, 0, MidpointRounding.AwayFromZero);
            if (!targetType.IsPrimitive || targetType == typeof(bool) || targetType == typeof(char))
            {
                // Non-primitive targets such as enums, and bool and char, receive an int.
                // decimal.ToInt32 throws OverflowException outside the int range.
                return decimal.ToInt32(rounded);
            }

            // ChangeType throws OverflowException when the rounded value does not fit, for example
            // 300 into byte.
            return Convert.ChangeType(rounded, targetType, CultureInfo.InvariantCulture);
        }

        private static bool IsNumber(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
