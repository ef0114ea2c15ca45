/*
 * Converts the quiet cell counts of 2D barcode objects between ints and XML text, taking the
 * allowed counts on each call from the standard values of the property's converter. Zero is
 * written as "Auto" and other counts as decimal numbers. Other instances, non-int values and
 * counts that are not offered fall back to base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using LmCore.MarkingData;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// 2次元コードのクワイエット セル数の変換機能を提供します。
    /// </summary>
    internal class XTwoDimCodeQuietCellsConverter : XTypeConverter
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
            return true;
        }

        /// <summary>
        ///     文字列から指定型への独自マッピング変換を実行します。
        /// </summary>
        /// <param name="xmlValueText">文字列。</param>
        /// <returns>変換先型、または null。<paramref name="xmlValueText" /> に一致するマッピング情報が無かった場合は null。</returns>
        protected override object ConvertFromOverride(string xmlValueText)
        {
            // Only 2D barcode objects use the table; for them, "auto" in any letter case returns
            // 0.
            if (Context.Instance is TwoDimBarcodeObject)
            {
                var map = GetValueMap(Context.DescriptorContext);
                foreach (var kv in map)
                {
                    if (StringHelper.CompareOrdinalIgnoreCase(kv.Value, xmlValueText))
                    {
                        return kv.Key;
                    }
                }
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        /// <summary>
        ///     カスタム順変換を実行します。
        /// </summary>
        /// <param name="propValue">変換対象の文字列。</param>
        /// <returns>変換した文字列。<paramref name="propValue" /> に一致するマッピング情報が無かった場合は標準処理。</returns>
        protected override string ConvertToOverride(object propValue)
        {
            if (Context.Instance is TwoDimBarcodeObject)
            {
                if (propValue is int id)
                {
                    if (GetValueMap(Context.DescriptorContext).TryGetValue(id, out var xmlText))
                    {
                        return xmlText;
                    }
                }
            }

            return base.ConvertToOverride(propValue);
        }

        /// <summary>
        ///     マップを初期化します。
        /// </summary>
        /// <param name="context">型に依存しないコンテキストのガイド。</param>
        /// <returns>型文字列データ値 と 標準表記の辞書。</returns>
        private static IDictionary<int, string> GetValueMap(ITypeDescriptorContext context)
        {
            // The allowed counts come from the property descriptor's converter for this context,
            // so the table follows that converter.
            var values = context.PropertyDescriptor.Converter.GetStandardValues(context);
            var map = new Dictionary<int, string>();
            // The foreach casts each standard value to int, and Dictionary.Add throws if a count
            // appears twice.
            foreach (int value in values)
            {
                // For example, 0 maps to "Auto" and 4 maps to "4".
                map.Add(value, value == 0 ? "Auto" : value.ToString("D"));
            }

            return map;
        }
    }
}
