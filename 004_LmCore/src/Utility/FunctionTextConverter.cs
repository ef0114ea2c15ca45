/*
 * Extends the string converter so a property grid can ask for a function text as object. A string
 * value is then converted exactly as it would be to string, and everything else is left to
 * StringConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace LmCore.Utility
{
    /// <summary>
    /// 関数テキスト用のコンバーターです。
    /// </summary>
    public class FunctionTextConverter : StringConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(object) || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // object型への変換は文字列として扱う
            if (destinationType == typeof(object) && value is string text)
            {
                // Reuses the string path so text requested as object comes out identical to text
                // requested as string.
                return base.ConvertTo(context, culture, text, typeof(string));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
