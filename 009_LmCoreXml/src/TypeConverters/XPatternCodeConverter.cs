using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using _SC = LmCore.Xml.Utilities.SpecialCharacters;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// パターンコードで流用される変換に関する処理を行うクラス
    /// </summary>
    internal class XPatternCodeConverter : XTypeConverter
    {
        /// <summary>
        /// カスタム変換を行うかどうかを判別します。
        /// </summary>
        /// <returns>
        /// カスタム変換を行う場合は true。
        /// 標準の変換を行う場合は false。
        /// </returns>
        protected override bool IsCustomConvert()
        {
            return false;
        }

        /// <summary>
        /// 変換対象のテキストを検証する変換を行います。
        /// </summary>
        /// <param name="valueText">変換対象のテキスト。</param>
        /// <returns>
        /// 変換対象のテキストが有効な場合は true。
        /// 変換対象のテキストが無効な場合は false。
        /// </returns>
        protected override bool ValidateConvertingValueTextOverride(string valueText)
        {
            // A comma rejects the text before the base text check runs.
            if (_SC.ContainsComma(valueText))
                return false;
            return base.ValidateConvertingValueTextOverride(valueText);
        }

        /// <summary>
        /// 変換対象の文字列を検証する変換を行います。
        /// </summary>
        /// <param name="convertedValue">変換対象の文字列。</param>
        /// <returns>
        /// 変換対象のテキストが有効な場合は true。
        /// 変換対象のテキストが無効な場合は false。</returns>
        protected override bool ValidateConvertedValueOverride(object convertedValue)
        {
            // Values that are not ints skip the range test and go only to the base check.
            if (convertedValue is int propValue)
            {
                // Both bounds are inclusive. A value outside them fails at once, and a value
                // inside must still pass the base check.
                if (propValue < _SC.StartOfPatternCode || _SC.EndOfPatternCode < propValue)
                    return false;
            }

            return base.ValidateConvertedValueOverride(convertedValue);
        }
    }
}
