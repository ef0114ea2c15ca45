/*
 * Converts between internal pulse width integers and the whole-number text written to XML,
 * building the table from the current machine's parameters on each call. ConvertFromOverride
 * always requires Context.MachineParams, while ConvertToOverride requires it only for int values,
 * and both throw NotSupportedException when it is missing. Unmatched text or values fall back to
 * base.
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
    /// パルスの値とui文字列を変換するクラス
    /// </summary>
    internal class XPulseWidthConverter : XTypeConverter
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
            // ここでは、パルス幅変換を強制するため、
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
            var param = Context.MachineParams;
            if (param == null)
                throw new NotSupportedException("機種情報を確定した上で呼び出してください");
            foreach (var kv in GetValueMap(param))
            {
                // Matching is ordinal and ignores case; if truncation gives two widths the same
                // text, the first one enumerated is returned.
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
            // Non-int values go straight to base without needing machine parameters.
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
        /// 周期とuiのマップを取得する
        /// </summary>
        /// <param name="machineParameters">機種に基づいたレーザパラメータ</param>
        /// <returns>周期とuiのマップ</returns>
        private static IDictionary<int, string> GetValueMap(MachineParameters machineParameters)
        {
            var dic = new Dictionary<int, string>();

            // If no pulse width array is defined the map is empty and every value falls back to
            // base.
            if (machineParameters.IsDefinedArrayOfPulseWidth)
            {
                foreach (var w in machineParameters.PulseWidthContainer
                             .Select(w => w.Value))
                {
                    var ui = PsToNs(w).ToString("D");
                    // Dictionary.Add throws if the container lists the same width twice.
                    dic.Add(w, ui);
                }
            }

            return dic;
        }

        /// <summary>
        /// 周期をps単位で受け取り、nsのintにして返す
        /// </summary>
        /// <param name="value">周期(1/ps)</param>
        /// <returns>(1/ns)単位のint</returns>
        private static int PsToNs(int value)
        {
            // Multiplies by 0.001 and truncates toward zero, so 2500 gives 2 and 999 gives 0.
            return (int) (value * 0.001);
        }
    }
}
