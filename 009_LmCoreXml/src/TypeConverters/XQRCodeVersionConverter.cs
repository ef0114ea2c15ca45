/*
 * Converts QR code version values of QRCodeObject instances between ints and XML text, deriving
 * the table on each call from the standard values of the property's own converter. The automatic
 * version maps to "Auto", and each other version maps to the part of its display text before " (".
 * Other instances, non-int values and unmatched entries use the base conversion.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// <see cref="QRCodeVersion"/> を指定するととの変換に関する機能を提供する。
    /// </summary>
    internal class XQRCodeVersionConverter : XTypeConverter
    {
        /// <summary>
        /// カスタム変換を行うかどうかを判別します。
        /// </summary>
        /// <returns>カスタム変換を行う場合は true。標準の変換を行う場合は false。</returns>
        protected override bool IsCustomConvert()
        {
            return true;
        }

        /// <summary>
        /// 文字列から指定型への独自マッピング変換を実行します。
        /// </summary>
        /// <param name="xmlValueText">文字列。</param>
        /// <returns>変換先型、または null。<paramref name="xmlValueText"/> に一致するマッピング情報が無かった場合は null。</returns>
        protected override object ConvertFromOverride(string xmlValueText)
        {
            // Only QR code objects use the table; any other instance goes to base.
            if (Context.Instance is QRCodeObject)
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
        /// カスタム順変換を実行します。
        /// </summary>
        /// <param name="propValue">変換対象の文字列。</param>
        /// <returns>変換した文字列。<paramref name="propValue"/> に一致するマッピング情報が無かった場合は標準処理。</returns>
        protected override string ConvertToOverride(object propValue)
        {
            if (Context.Instance is QRCodeObject)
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
        /// マップを初期化します。
        /// </summary>
        /// <param name="context">型に依存しないコンテキストのガイド。</param>
        /// <returns>型文字列データ値 と 標準表記の辞書。</returns>
        private static IDictionary<int, string> GetValueMap(ITypeDescriptorContext context)
        {
            // The property descriptor's converter supplies both the allowed values and their
            // display text, so the table follows whatever that converter offers in this context.
            var c = context.PropertyDescriptor.Converter;
            var values = c.GetStandardValues(context);
            var map = new Dictionary<int, string>();
            for (var ind = 0; ind < values.Count; ind++)
            {
                var value = (int) values[ind];
                // The auto value is written as "Auto" without consulting its display text.
                if (value == (int) QRCodeVersion.qrv_Auto)
                {
                    map.Add(value, "Auto");
                    continue;
                }

                // Display text is produced with the shared XTypeConverter.ConvCulture.
                var xmlText = (string) c.ConvertTo(context, XTypeConverter.ConvCulture, value, typeof(string));
                // Keeps only the text before the first " (", so "A (B)" becomes "A". Values whose
                // text has no " (" are left out and convert through base.
                if (xmlText.Contains(" ("))
                {
                    map.Add(value, xmlText.Substring(0, xmlText.IndexOf(" (")));
                }
            }

            return map;
        }
    }
}
