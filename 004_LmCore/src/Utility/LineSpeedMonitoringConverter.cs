/*
 * Formats line-speed monitoring values as fixed-point text. The one exception is a negative int
 * converted to string with a non-null context, which is shown as the not-entered placeholder text.
 * Everything else, including a call with a null context, goes to the fixed-point base converter.
 */
using System;
using System.ComponentModel;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// LineSpeedMonitoringクラスの型コンバーター
    /// </summary>
    public sealed class LineSpeedMonitoringConverter : FixedPointConverter
    {
        /// <summary>
        /// 型を変換します
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="culture">カルチャ</param>
        /// <param name="value">変換値</param>
        /// <param name="destinationType">変換先の型</param>
        /// <returns>(object型)変換した値</returns>
        public override object ConvertTo(
            ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (context != null && destinationType == typeof(string))
            {
                if (value is int)
                {
                    int num = (int)value;
                    // Negative values act as the not-entered marker here; for example, -1 displays
                    // the placeholder, while 0 goes to the base converter.
                    if (num < 0)
                    {
                        return Resources.UnInputDataDispText;
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
