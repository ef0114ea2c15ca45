/*
 * Handles function text properties. The conversion itself is passed to ConvertFromByTypeConverter
 * and ConvertToByTypeConverter, and this class adds a check on the converted string. The check
 * refuses newline characters, user-defined characters and control codes unless the current
 * instance or property allows each of them, as looked up through Context.
 */
using LmCore.MarkingData;
using LmCore.Xml.TypeConverters.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.TypeConverters
{
    internal class XFunctionTextConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            return ConvertFromByTypeConverter(xmlValueText);
        }

        protected override bool ValidateConvertedValueOverride(object convertedValue)
        {
            // Only string results are checked here, and other values go straight to the base
            // validation.
            if (convertedValue is string value)
            {
                if (!IsAllowNewLineChars() && SpecialCharacters.ContainsNewLineChars(value))
                {
                    return false;
                }
                // The checks run in order and the first failing one rejects the value. A string
                // that passes all three still goes to the base validation.
                if (!IsUserDefinedCharactersSupported() && 0 <= value.IndexOfAny(SpecialCharacters.UserDefinedChars))
                {
                    return false;
                }
                if (!IsControlCodeSupported() && 0 <= value.IndexOfAny(SpecialCharacters.ControlCodes))
                {
                    return false;
                }
            }
            return base.ValidateConvertedValueOverride(convertedValue);
        }

        protected override string ConvertToOverride(object propValue)
        {
            return ConvertToByTypeConverter(propValue);
        }

        private bool IsUserDefinedCharactersSupported()
        {
            var instance = Context.Instance;
            if (instance != null)
            {
                // User-defined characters are allowed only on these four object types.
                if (instance is TextObject ||
                    instance is FunctionLotPeriodSetting ||
                    instance is LookupListItem ||
                    instance is RankText)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsControlCodeSupported()
        {
            var instance = Context.Instance;
            if (instance != null)
            {
                if (instance is BarcodeObject)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsAllowNewLineChars()
        {
            var name = Context.PropertyName;
            // The composite check comes first. A CompositeData property on a non-composite object
            // falls past it and, since it is not named Data, ends up allowing newlines.
            if (Context.Instance is IFunctionTextHandlerComposite2D c2d && name == "CompositeData" && c2d.IsComposite)
            {
                return c2d.IsAcceptsReturnForEditComposite();
            }
            if (Context.Instance is IFunctionTextHandler fth && name == "Data")
            {
                return fth.IsAcceptsReturnForEdit();
            }
            // Properties outside these two cases allow newlines.
            return true;
        }
    }
}
