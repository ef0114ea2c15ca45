using System;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using _SC = LmCore.Xml.Utilities.SpecialCharacters;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// <see cref="Nullable"/>型コンポーネントをサポートするクラスを表します。
    /// </summary>
    internal class XNullableConverter : XTypeConverter
    {
        /// <summary>
        /// カスタム変換を行うかどうかを判別します。
        /// </summary>
        /// <returns>
        ///     カスタム変換を行う場合は true。
        ///     標準の変換を行う場合は false。
        /// </returns>
        protected override bool IsCustomConvert()
        {
            // Conversion itself is left to the base class. This converter only adds the comma rule
            // below.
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
            // Text with a comma is rejected before the base text check runs.
            if (_SC.ContainsComma(valueText))
                return false;
            return base.ValidateConvertingValueTextOverride(valueText);
        }
    }
}
