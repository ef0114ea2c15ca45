/*
 * Maps lot period codes to readable XML text in both directions using one table built once. The
 * table holds "M00" for the current date/time, "Mnn" for expiry times and "Cnn" for counters, with
 * ids taken from the configured constant ranges. Codes or text not in the table fall back to the
 * base conversion.
 */
using System.Collections.Generic;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using LmData.Properties;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// ロット有効期間サポートクラスを表します。
    /// </summary>
    internal class XLotPeriodConverter : XTypeConverter
    {
        private static readonly IDictionary<string, string> ValueMap = GetValueMap();

        /// <summary>
        /// カスタム変換を行うかどうかを判別します。
        /// </summary>
        protected override bool IsCustomConvert()
        {
            return true;
        }

        /// <summary>
        /// 文字列から指定型への独自マッピング変換を実行します。
        /// </summary>
        protected override object ConvertFromOverride(string xmlValueText)
        {
            foreach (var kv in ValueMap)
            {
                // Text matches ignoring case, so "counter 3" returns "C03" when 3 lies in the
                // counter range.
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
        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is string id)
            {
                if (ValueMap.TryGetValue(id, out var xmlText))
                {
                    return xmlText;
                }
            }

            return base.ConvertToOverride(propValue);
        }

        /// <summary>
        /// マップを初期化します。
        /// </summary>
        /// <returns>型文字列データ値 と 標準表記の辞書。</returns>
        private static IDictionary<string, string> GetValueMap()
        {
            var dic = new Dictionary<string, string>
            {
                {"M00", "Current date/time"}
            };

            // Runs inclusively from the individual minimum to the common maximum. Keys are
            // zero-padded to two digits, so id 5 gives "M05". Dictionary.Add throws if an id
            // yields a key already present, such as "M00".
            for (var id = Constants.Default.IndvidualLimitDateIDMin; id <= Constants.Default.CommonLimitDateIDMax; id++)
            {
                var key = $"M{id:D2}";
                var text = string.Format("Expiry time {0}", id);
                dic.Add(key, text);
            }

            // Same pattern for counters with the prefix "C": id 12 gives key "C12" and text
            // "Counter 12".
            for (var id = Constants.Default.IndvidualCounterIDMin; id <= Constants.Default.CommonCounterIDMax; id++)
            {
                var key = $"C{id:D2}";
                var text = string.Format("Counter {0}", id);
                dic.Add(key, text);
            }

            return dic;
        }
    }
}
