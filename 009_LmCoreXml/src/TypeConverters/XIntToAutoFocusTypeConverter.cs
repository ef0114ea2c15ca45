using System;
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// <see cref="AutoFocusType"/> の整数を <see cref="System.String"/> に変換するためのサービスを実装した変換サポート クラスです。
    /// </summary>
    internal class XIntToAutoFocusTypeConverter : XTypeConverter
    {
        /// <summary>
        /// <see cref="AutoFocusType"/> と <see cref="System.String"/> （データ保持値）の辞書を初期化します。
        /// </summary>
        private static readonly IDictionary<AutoFocusType, string> ValueMap = GetValueMap();

        /// <summary>
        ///     カスタム変換を行うかどうかを判別します。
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
        /// <returns>
        /// 変換先型、または null。<paramref name="xmlValueText"/> に一致するマッピング情報が無かった場合は null。
        /// </returns>
        protected override object ConvertFromOverride(string xmlValueText)
        {
            // Without a property descriptor no mapping is tried, and the text goes straight to the
            // base conversion.
            var context = Context.PropertyDescriptor;
            if (context != null)
            {
                var type = context.PropertyType;
                foreach (var kv in ValueMap)
                {
                    // AutoFocusType の値が、現在の機種でサポートしないタイプか判定
                    if (!IsSupported(kv.Key))
                        continue;

                    // Matching ignores case, so "on" and "ON" both read as atft_ON.
                    if (!StringHelper.CompareOrdinalIgnoreCase(kv.Value, xmlValueText))
                        continue;

                    // AutoFocusType に一致
                    var data = (object) kv.Key;
                    // The property may be typed int or AutoFocusType. For an int property the enum
                    // is changed to its integer value so the returned object fits the property.
                    if (type == typeof(int))
                    {
                        data = Convert.ChangeType(data, type);
                    }

                    return data;
                }
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        /// <summary>
        ///     カスタム順変換を実行します。
        /// </summary>
        /// <param name="propValue">変換対象の文字列。</param>
        /// <returns>
        /// 変換した文字列。
        /// <paramref name="propValue"/> に一致するマッピング情報が無かった場合は標準処理。
        /// </returns>
        protected override string ConvertToOverride(object propValue)
        {
            var context = Context.PropertyDescriptor;
            if (context != null)
            {
                // An int property value is first turned into the enum so one map serves both
                // property types. An integer with no map entry then falls through to the base
                // conversion.
                if (context.PropertyType == typeof(int))
                {
                    propValue = Enum.ToObject(typeof(AutoFocusType), propValue);
                }
                if (propValue is AutoFocusType id)
                {
                    // A type the current machine does not support is written by the base
                    // conversion, not as "ON" or "OFF".
                    if (IsSupported(id) && ValueMap.TryGetValue(id, out var xmlText))
                    {
                        return xmlText;
                    }
                }
            }

            return base.ConvertToOverride(propValue);
        }

        /// <summary>
        /// <see cref="AutoFocusType"/> と <see cref="System.String"/> （データ保持値）の辞書を初期化します。
        /// </summary>
        /// <returns><see cref="AutoFocusType"/> と <see cref="System.String"/> （データ保持値）の辞書。</returns>
        private static IDictionary<AutoFocusType, string> GetValueMap() =>
            new Dictionary<AutoFocusType, string>
            {
                { AutoFocusType.Unused, "OFF" },
                { AutoFocusType.InternalSensor, "ON" },
            };
    }
}
