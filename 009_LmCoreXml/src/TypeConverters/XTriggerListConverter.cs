/*
 * Converts the trigger source ID of counter settings between ints and XML text, using one table
 * built when the type loads. The table holds the trigger signal source plus every counter from the
 * individual minimum to the common maximum. Text matches ignore case, and anything not in the
 * table goes to base.
 */
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using LmData.Properties;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// トリガー参照先取得先情報IDの値と変換が可能なクラス
    /// </summary>
    internal class XTriggerListConverter : XTypeConverter
    {
        /// <summary>
        /// <see cref="FunctionCounterSetting"/>のトリガー参照先情報のIDと名称の辞書
        /// </summary>
        private static readonly IDictionary<int, string> ValueMap = GetValueMap();

        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            foreach (var kv in ValueMap)
            {
                if (StringHelper.CompareOrdinalIgnoreCase(kv.Value, xmlValueText))
                {
                    return kv.Key;
                }
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is int id)
            {
                if (ValueMap.TryGetValue(id, out var xmlText))
                {
                    return xmlText;
                }
            }

            return base.ConvertToOverride(propValue);
        }

        /// <summary>
        /// マップを初期化する
        /// </summary>
        private static IDictionary<int, string> GetValueMap()
        {
            var dic = new Dictionary<int, string>();
            // SOURCE_ID_TRIGGER is added first, so Dictionary.Add throws if it equals a counter id
            // added by the loop below.
            dic.Add(FunctionCounterSetting.SOURCE_ID_TRIGGER, "Trigger signal");

            var first = Constants.Default.IndvidualCounterIDMin;
            var end = Constants.Default.CommonCounterIDMax;

            // Inclusive at both ends; id 3 maps to "Counter 3".
            for (var id = first; id <= end; id++)
            {
                var text = string.Format("Counter {0}", id);
                dic.Add(id, text);
            }

            return dic;
        }
    }
}
