/*
 * Adds text checks that run before a fixed-point value is converted. Unlike the other converters
 * here, IsCustomConvert returns false.
 */
using System.ComponentModel;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.TypeConverters
{
    internal class XFixedPointConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return false;
        }

        protected override bool ValidateConvertingValueTextOverride(string valueText)
        {
            if (!string.IsNullOrEmpty(valueText))
            {
                // Text that SpecialCharacters.ContainsComma flags is refused, whatever the decimal
                // count.
                if (SpecialCharacters.ContainsComma(valueText))
                {
                    return false;
                }
                var descriptor = Context.PropertyDescriptor;
                var numberOfDecimal = descriptor.GetNumberOfDecimal();
                // With zero decimals, the trimmed text must be an optional sign followed by digits
                // only: " +12 " passes and "12.0" fails. Null or empty text skips both checks.
                if (numberOfDecimal == 0 && !System.Text.RegularExpressions.Regex.IsMatch(valueText.Trim(), @"^[+-]?[0-9]+$"))
                {
                    return false;
                }
            }
            return base.ValidateConvertingValueTextOverride(valueText);
        }
    }
}
