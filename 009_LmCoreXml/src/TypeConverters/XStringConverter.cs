/*
 * Validates two string properties after conversion: a marking file's Name and a TrueType object's
 * DataResourceKey. Conversion stays on the standard path, and every other case uses base
 * validation.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using _SC = LmCore.Xml.Utilities.SpecialCharacters;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// 名称を示す文字列型をサポートするクラスを表します。
    /// </summary>
    internal class XStringConverter : XTypeConverter
    {
        /// <summary>
        ///     カスタム変換を行うかどうかを判別します。
        /// </summary>
        /// <returns>
        ///     カスタム変換を行う場合は true。
        ///     標準の変換を行う場合は false。
        /// </returns>
        protected override bool IsCustomConvert()
        {
            return false;
        }

        /// <summary>
        ///     変換対象の文字列を検証する変換を行います。
        /// </summary>
        /// <param name="convertedValue">変換対象の文字列。</param>
        /// <returns>
        ///     変換対象のテキストが有効な場合は true。
        ///     変換対象のテキストが無効な場合は false。
        /// </returns>
        protected override bool ValidateConvertedValueOverride(object convertedValue)
        {
            if (convertedValue is string propValue)
            {
                var name = Context.PropertyName;
                switch (Context.Instance)
                {
                    case MarkingFile _ when name == "Name":
                        // The name must pass the marking file name check and hold no newline
                        // characters; the reason text is discarded.
                        return StringHelper.CheckValidMarkingFileName(propValue, out _) &&
                               !_SC.ContainsNewLineChars(propValue);
                    case TrueTypeObject _ when name == "DataResourceKey":
                        var validator = ResourceFileNameValidator.GetInstance();
                        // Unlike the logo check, an empty key gets no shortcut; it goes to the
                        // validator, which must accept it as a font resource of the TTD file type.
                        return validator.Validate(propValue, out _, ResourceType.Font, LmFileType.TtdFile);
                }
            }

            return base.ValidateConvertedValueOverride(convertedValue);
        }
    }
}
