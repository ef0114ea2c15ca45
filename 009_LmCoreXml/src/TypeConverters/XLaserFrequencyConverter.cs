/*
 * Converts between internal laser frequency integers and the kHz text written to XML, using a
 * table built from the current machine's parameters on every call. ConvertFromOverride always
 * requires Context.MachineParams, while ConvertToOverride requires it only for int values, and
 * both throw NotSupportedException when it is missing. Text or values not in the table fall back
 * to the base conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// レーザ周波数の値とui文字列を変換するクラス
    /// </summary>
    internal class XLaserFrequencyConverter : XTypeConverter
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
            // ここでは、周波数変換を強制するため、
            // 基底クラスにこの処理が渡されないようにtrueを返す。

            // このメソッドをtrueにすればIsArrayだけコンバートできなくなるのではないかと思うかも知れないが、
            // XTypeConverterの方で呼ばれるのはCanConvertTo/FromのメソッドであってIsArrayでないから問題ない。
            return true;
        }

        /// <summary>
        /// 文字列から指定型への独自マッピング変換を実行します。
        /// </summary>
        /// <param name="xmlValueText">文字列。</param>
        /// <returns>
        /// 変換先型、または null。<paramref name="xmlValueText"/> に一致するマッピング情報が無かった場合は null。
        /// </returns>
        protected override object ConvertFromOverride(string xmlValueText)
        {
            // The machine parameters decide which frequencies exist, so conversion cannot proceed
            // without them.
            var param = Context.MachineParams;
            if (param == null)
                throw new NotSupportedException("機種情報を確定した上で呼び出してください");
            foreach (var kv in GetValueMap(param))
            {
                // Matching is ordinal and ignores case against the kHz text; if two internal
                // values truncate to the same text, the first one enumerated wins.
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
        /// <returns>
        /// 変換した文字列。
        /// <paramref name="propValue"/> に一致するマッピング情報が無かった場合は標準処理。
        /// </returns>
        protected override string ConvertToOverride(object propValue)
        {
            // Non-int values skip both the table and the machine check and go straight to base.
            if (propValue is int id)
            {
                var param = Context.MachineParams;
                if (param == null)
                    throw new NotSupportedException("機種情報を確定した上で呼び出してください");
                if (GetValueMap(param).TryGetValue(id, out var xmlText))
                {
                    return xmlText;
                }
            }

            return base.ConvertToOverride(propValue);
        }

        /// <summary>
        /// 値とuiのマップを取得する
        /// </summary>
        /// <param name="machineParameters">機種に基づいたレーザパラメータ</param>
        /// <returns>値とuiのマップ</returns>
        private static IDictionary<int, string> GetValueMap(MachineParameters machineParameters)
        {
            var dic = new Dictionary<int, string>();

            // When no frequencies are defined the map is empty, and every conversion falls back to
            // base.
            if (machineParameters.IsDefinedLaserFrequencies)
            {
                // Single throws unless the container holds exactly one entry, and Dictionary.Add
                // throws if a frequency value repeats.
                foreach (var value in machineParameters.LaserFrequencyContainer.Single()
                             .Array.Select(w => w.Value))
                {
                    var ui = InternalHzToKiloHz(value).ToString("D");
                    dic.Add(value, ui);
                }
            }

            return dic;
        }

        /// <summary>
        /// 内部的な単位で保持されている周波数値をkHz単位の整数へ変換する
        /// </summary>
        /// <param name="frequency">内部で保持されている周波数値</param>
        /// <returns>kHz単位の整数へ変換した値</returns>
        private static int InternalHzToKiloHz(int frequency)
        {
            // Scales by 0.1 and truncates toward zero, so 405 becomes 40 and 9 becomes 0.
            return (int) (frequency * 0.1);
        }
    }
}
