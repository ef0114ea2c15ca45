/*
 * Converts TextLayout values to and from fixed English XML text, limited to layouts that
 * IsSupported accepts. The table is rebuilt from the descriptor context on each call, because
 * Justified is offered only when the context is not an arc laid out by length. Unmatched text and
 * values fall back to base.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// TTF文字列サイズ調整プロパティの変換機能を提供します。
    /// </summary>
    internal class XTextLayoutTypeConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            foreach (var kv in GetValueMap(Context.DescriptorContext))
            {
                // Unsupported layouts are skipped even when their text matches, so such text
                // reaches the base conversion.
                if (!IsSupported(kv.Key))
                    continue;

                if (StringHelper.CompareOrdinalIgnoreCase(kv.Value, xmlValueText))
                {
                    return kv.Key;
                }
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        /// <summary>
        /// カスタム順変換を実行します。
        /// </summary>
        /// <param name="propValue">変換対象の文字列。</param>
        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is TextLayout id)
            {
                // Both conditions must hold, so a Justified value in an arc-by-length context has
                // no entry and goes to base.
                if (IsSupported(id) && GetValueMap(Context.DescriptorContext).TryGetValue(id, out var xmlText))
                {
                    return xmlText;
                }
            }

            return base.ConvertToOverride(propValue);
        }

        /// <summary>
        /// マップを初期化します。
        /// </summary>
        /// <param name="context">型に依存しないコンテキストのガイド。</param>
        /// <returns>型文字列データ値 と 標準表記の辞書。</returns>
        private static IDictionary<TextLayout, string> GetValueMap(ITypeDescriptorContext context)
        {
            // These four entries are always present, and matching ignores case, so "fixed spacing"
            // also reads as Fixed.
            var dic = new Dictionary<TextLayout, string>
            {
                {TextLayout.Fixed, "Fixed spacing"},
                {TextLayout.Proportional1, "Proportional 1"},
                {TextLayout.Proportional2, "Proportional 2"},
                {TextLayout.Proportional3, "Proportional 3"},
            };

            if (!TextLayoutTypeConverter.IsArcByLength(context))
            {
                dic.Add(TextLayout.Justified, "Justify");
            }

            return dic;
        }
    }
}
