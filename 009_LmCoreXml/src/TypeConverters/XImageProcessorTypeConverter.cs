/*
 * Converts ImageProcessorType values on a GeneralSetting to XML text and back, using a two-entry
 * map built on each call. Other instances go to the base conversion. For the property named
 * PosCorImageProcessorType, the map is cut to a single entry, so only one of the two texts is
 * handled for that property. Each match also needs IsSupported.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XImageProcessorTypeConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            if (Context.Instance is GeneralSetting)
            {
                foreach (var item in GetValueMap())
                {
                    var value = item.Key;
                    if (IsSupported(value) && item.Value.CompareOrdinalIgnoreCase(xmlValueText))
                    {
                        return value;
                    }
                }
            }
            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (Context.Instance is GeneralSetting)
            {
                if (propValue is ImageProcessorType value)
                {
                    if (IsSupported(value) && GetValueMap().TryGetValue(value, out var xmlValue))
                    {
                        return xmlValue;
                    }
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private IDictionary<ImageProcessorType, string> GetValueMap()
        {
            var valueMap = new Dictionary<ImageProcessorType, string>()
            {
                { ImageProcessorType.PV230, "PV230/PV200" },
                { ImageProcessorType.DataMan, "DataMan" }
            };
            // The restriction is keyed on the property name, so another property of the same type
            // keeps both entries.
            if (Context.Instance is GeneralSetting && "PosCorImageProcessorType" == Context.PropertyName)
            {
                return valueMap.Take(1).ToDictionary(p => p.Key, p => p.Value);
            }
            return valueMap;
        }
    }
}
