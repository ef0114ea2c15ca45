/*
 * Maps an integer property's range to XML text and back. GetValueMap reads the
 * ShiftableRangeAttribute on the current property and lists every integer from its minimum to its
 * maximum. The value equal to PDF417Object.EcLevelAutoValue is named "Auto" and the others are
 * written as decimal digits. Both directions rebuild that map on each call and fall back to the
 * base conversion when no entry matches.
 */
using System;
using System.Collections.Generic;

using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XEcLevelConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            // A property without the attribute yields an empty map, so the loop finds nothing and
            // the base conversion runs.
            var valueMap = GetValueMap(Context.PropertyDescriptor);
            foreach (var item in valueMap)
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
            // Non-int values skip the lookup and go to the base conversion.
            if (propValue is int value)
            {
                var valueMap = GetValueMap(Context.PropertyDescriptor);
                if (valueMap.TryGetValue(value, out var valueText))
                {
                    return valueText;
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private static IDictionary<int, string> GetValueMap(System.ComponentModel.PropertyDescriptor descriptor)
        {
            var valueMap = new Dictionary<int, string>();
            var attribute = CustomAttributeHelper.GetAttributeFrom<ShiftableRangeAttribute>(descriptor);
            if (attribute != null)
            {
                var min = Convert.ToInt32(attribute.Minimum);
                var max = Convert.ToInt32(attribute.Maximum);
                for (var i = min; i <= max; i++)
                {
                    // Example: a range of 0 to 3 writes 2 as "2", unless 2 equals
                    // EcLevelAutoValue, in which case it is written as "Auto".
                    valueMap.Add(i, (PDF417Object.EcLevelAutoValue == i) ? "Auto" : i.ToString("D"));
                }
            }
            return valueMap;
        }
    }
}
