/*
 * Converts the Segments value of GS1 DataBar objects between ints and decimal text, limited to the
 * even row counts in ROWS. Composite symbols drop the first entry, so 2 is not accepted for them.
 * Other instances, non-int values and numbers outside the list go to base conversion.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// GS1 DataBarオブジェクトのSegments値を文字に変換するクラスを提供します。
    /// </summary>
    internal class XSegmentsConverter : XTypeConverter
    {
        /// <summary>
        /// 行数の値です。
        /// </summary>
        private static readonly int[] ROWS = {2, 4, 6, 8, 10, 12, 14, 16, 18, 20};

        /// <summary>
        /// カスタム変換を行うかどうかを判別します。
        /// </summary>
        /// <returns>カスタム変換を行う場合はtrue、標準の変換を行う場合はfalse。</returns>
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            if (Context.Instance is GS1DataBarObject obj)
            {
                // The table is rebuilt on each call, so the current IsComposite value is always
                // used; "2" matches only when the object is not composite.
                foreach (var kv in GetValueMap(obj))
                {
                    if (StringHelper.CompareOrdinalIgnoreCase(kv.Value, xmlValueText))
                    {
                        return kv.Key;
                    }
                }
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (Context.Instance is GS1DataBarObject obj)
            {
                if (propValue is int id)
                {
                    if (GetValueMap(obj).TryGetValue(id, out var xmlText))
                    {
                        return xmlText;
                    }
                }
            }

            return base.ConvertToOverride(propValue);
        }

        /// <summary>
        /// 変換で必要となるIDと名称のマップを取得する
        /// </summary>
        /// <param name="obj">GS1 DataBarオブジェクト</param>
        /// <returns>IDと名称のマップ</returns>
        private static IDictionary<int, string> GetValueMap(GS1DataBarObject obj)
        {
            int[] all;
            if (obj.IsComposite)
            {
                // Skip(1) removes 2, leaving 4 through 20.
                all = ROWS.Skip(1).ToArray();
            }
            else
            {
                all = ROWS;
            }

            var dict = new Dictionary<int, string>();
            foreach (var item in all)
            {
                // Key and text are the same number, so 6 maps to "6".
                dict.Add(item, item.ToString("D"));
            }

            return dict;
        }
    }
}
