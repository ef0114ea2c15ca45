/*
 * Limits the composite row count of an EANCodeObject to a fixed list chosen by its BarcodeKind,
 * writing 0 as "Auto" and other values as decimal digits. GetValueMap is rebuilt from obj.Kind on
 * every call, so a change of kind changes which texts are accepted. Other instances, non-int
 * values and unmatched entries go to the base conversion.
 */
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XGS1_128CompositeRowsConverter : XTypeConverter
    {
        /// <summary>
        /// The Jan list holds every GS1-128 value plus 8, 9, 17 and 23. So "17" is accepted for Jan
        /// but not for GS1128.
        /// </summary>
        private static readonly int[] JAN_ROWS = { 0, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 17, 20, 23, 26, 32, 38, 44 };
        private static readonly int[] GS1128_ROWS = { 0, 3, 4, 5, 6, 7, 10, 12, 15, 20, 26, 32, 38, 44 };
        /// <summary>
        /// Any other kind gets this empty list, leaving all conversion to the base.
        /// </summary>
        private static readonly int[] EMPTY_ROWS = {};

        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            if (Context.Instance is EANCodeObject obj)
            {
                var valueMap = GetValueMap(obj);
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
            if (Context.Instance is EANCodeObject obj)
            {
                if (propValue is int value)
                {
                    var valueMap = GetValueMap(obj);
                    if (valueMap.TryGetValue(value, out var valueText))
                    {
                        return valueText;
                    }
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private static IDictionary<int, string> GetValueMap(EANCodeObject obj)
        {
            int[] composite;
            switch (obj.Kind)
            {
                case BarcodeKind.GS1128:
                    composite = GS1128_ROWS;
                    break;
                case BarcodeKind.Jan:
                    composite = JAN_ROWS;
                    break;
                default:
                    composite = EMPTY_ROWS;
                    break;
            }
            var valueMap = new Dictionary<int, string>();
            foreach (var item in composite)
            {
                // Only 0 is below 1 in these lists, so it alone becomes "Auto", while 26 becomes
                // "26".
                valueMap.Add(item, ((0 < item) ? item.ToString("D") : "Auto"));
            }
            return valueMap;
        }
    }
}
