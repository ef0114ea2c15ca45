/*
 * Validates the Name property of 3D shapes, object groups and marking objects after conversion,
 * requiring it to pass the object name check and contain no newline characters. Other objects and
 * properties use base validation.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using _SC = LmCore.Xml.Utilities.SpecialCharacters;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// 図形の名前の変換に関する処理を実装したクラス。
    /// </summary>
    internal class XObjectNameConverter : XTypeConverter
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
        /// 変換対象の文字列を検証する変換を行います。
        /// </summary>
        /// <param name="convertedValue">変換対象の文字列。</param>
        /// <returns>
        /// 変換対象のテキストが有効な場合は true。
        /// 変換対象のテキストが無効な場合は false。</returns>
        protected override bool ValidateConvertedValueOverride(object convertedValue)
        {
            if (convertedValue is string propValue)
            {
                var propName = Context.PropertyName;
                var obj = Context.Instance;
                if ((obj is ThreeDimensionalShape || obj is ObjectGroup || obj is MarkingObjectBase) &&
                    propName == "Name")
                {
                    // Both conditions must hold, and the reason text from CheckValidObjectName is
                    // discarded. Returning here skips base validation for these names.
                    return StringHelper.CheckValidObjectName(propValue, out _) &&
                           !_SC.ContainsNewLineChars(propValue);
                }
            }

            return base.ValidateConvertedValueOverride(convertedValue);
        }
    }
}
