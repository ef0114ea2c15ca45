/*
 * Converts font slot numbers to their decimal text and back. It uses one map, built once from
 * FontSlot.GetSlotNumbers(true) and shared by every instance. Unlike the range-based converters,
 * the map does not depend on the current property or object. Unmatched text or values go to the
 * base conversion.
 */
using System.Collections.Generic;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XFontNameConverter : XTypeConverter
    {
        /// <summary>
        /// The map is built during type initialization, and a slot number listed twice would make
        /// Add throw there.
        /// </summary>
        private static readonly IDictionary<int, string> ValueMap = GetValueMap();

        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            foreach (var item in ValueMap)
            {
                if (item.Value.CompareOrdinalIgnoreCase(xmlValueText))
                {
                    return item.Key;
                }
            }
            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is int value)
            {
                if (ValueMap.TryGetValue(value, out var valueText))
                {
                    return valueText;
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private static IDictionary<int, string> GetValueMap()
        {
            var valueMap = new Dictionary<int, string>();
            foreach (var item in FontSlot.GetSlotNumbers(true))
            {
                // Example: slot 5 is written as "5".
                valueMap.Add(item, item.ToString("D"));
            }
            return valueMap;
        }
    }
}
