/*
 * Limits a GS1 DataBar composite row count to the values valid for the object's symbol type,
 * written as digits with 0 shown as "Auto". GetValueMap picks one of the fixed lists from
 * GS1DataBarObject.Type. For the stacked and limited types, the choice also depends on whether the
 * function limit checker supports FLK_GS1DATABAR_2. The map is built afresh on each call. Both
 * directions act only when the current instance is a GS1DataBarObject, and other objects, non-int
 * values and values outside the chosen list go to the base conversion.
 */
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XGS1DataBarCompositeRowsConverter : XTypeConverter
    {
        /// <summary>
        /// Each *1 list is the start of its *2 list. The *2 list is chosen only when
        /// FLK_GS1DATABAR_2 is supported.
        /// </summary>
        private static readonly int[] STACKED_ROWS1 = { 0, 5, 6, 7, 8, 9, 10, 12 };
        private static readonly int[] STACKED_ROWS2 = { 0, 5, 6, 7, 8, 9, 10, 12, 17, 20, 23, 26 };
        private static readonly int[] LIMITED_ROWS1 = { 0, 4, 5, 6, 7, 8 };
        private static readonly int[] LIMITED_ROWS2 = { 0, 4, 5, 6, 7, 8, 15, 20, 26, 32, 38, 44 };
        /// <summary>
        /// Shared by the omnidirectional/truncated, expanded and expanded stacked types, with no
        /// function limit check.
        /// </summary>
        private static readonly int[] OTHER_ROWS = { 0, 3, 4, 5, 6, 7, 10, 12, 15, 20, 26, 32, 38, 44 };
        /// <summary>
        /// Used for every type not listed in GetValueMap, so the map is empty and conversion falls
        /// to the base.
        /// </summary>
        private static readonly int[] EMPTY_ROWS = {};

        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            if (Context.Instance is GS1DataBarObject obj)
            {
                // The list depends on the object's current Type, so the same text can match for
                // one type and not another. For example, "17" matches StackedCCACCB only when
                // FLK_GS1DATABAR_2 is supported.
                var valueMap = GetValueMap(obj, Context.FuncLimChecker);
                foreach (var item in valueMap)
                {
                    if (item.Value.CompareOrdinalIgnoreCase(xmlValueText))
                    {
                        return item.Key;
                    }
                }
            }
            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (Context.Instance is GS1DataBarObject obj)
            {
                if (propValue is int value)
                {
                    var valueMap = GetValueMap(obj, Context.FuncLimChecker);
                    if (valueMap.TryGetValue(value, out var valueText))
                    {
                        return valueText;
                    }
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private static IDictionary<int, string> GetValueMap(GS1DataBarObject obj, IFunctionLimitChecker funcLimChecker)
        {
            int[] composite;
            switch (obj.Type)
            {
                case GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                    composite = funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_GS1DATABAR_2) ? STACKED_ROWS1 : STACKED_ROWS2;
                    break;
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                    // The stacked omnidirectional type always gets the longer list, without the
                    // function limit check.
                    composite = STACKED_ROWS2;
                    break;
                case GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                    composite = funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_GS1DATABAR_2) ? LIMITED_ROWS1 : LIMITED_ROWS2;
                    break;
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:
                case GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                case GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB:
                    composite = OTHER_ROWS;
                    break;
                default:
                    composite = EMPTY_ROWS;
                    break;
            }
            var valueMap = new Dictionary<int, string>();
            foreach (var item in composite)
            {
                // Example: 0 gives "Auto" and 12 gives "12".
                valueMap.Add(item, ((0 < item) ? item.ToString("D") : "Auto"));
            }
            return valueMap;
        }
    }
}
