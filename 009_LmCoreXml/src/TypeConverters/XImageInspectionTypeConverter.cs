/*
 * Converts ImageInspectionType values to descriptive XML text and back, building a three-entry map
 * on each call. When the instance is a GeneralSetting whose CodeReadImageProcessorType is DataMan,
 * the map is cut to a single entry. In that case the other inspection types are neither read nor
 * written here. Every match also needs IsSupported.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XImageInspectionTypeConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            // This direction does not check the instance type, and only the DataMan case inside
            // GetValueMap depends on it.
            foreach (var item in GetValueMap())
            {
                var value = item.Key;
                if (IsSupported(value) && item.Value.CompareOrdinalIgnoreCase(xmlValueText))
                {
                    return value;
                }
            }
            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is ImageInspectionType value)
            {
                // An unsupported value skips the map and goes to the base conversion.
                if (IsSupported(value))
                {
                    var valueMap = GetValueMap();
                    if (valueMap != null && valueMap.TryGetValue(value, out var xmlValue))
                    {
                        return xmlValue;
                    }
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private IDictionary<ImageInspectionType, string> GetValueMap()
        {
            var valueMap = new Dictionary<ImageInspectionType, string>()
            {
                { ImageInspectionType.CodeRead, "Code checking" },
                { ImageInspectionType.CharacterRead, "Character checking" },
                { ImageInspectionType.CaptureAndInspect, "Image capturing and inspection" },
            };
            if (Context.Instance is GeneralSetting instance && ImageProcessorType.DataMan == instance.CodeReadImageProcessorType)
            {
                // Take(1) keeps the first pair the dictionary enumerates, and ToDictionary copies
                // it into a new map.
                return valueMap.Take(1).ToDictionary(p => p.Key, p => p.Value);
            }
            return valueMap;
        }
    }
}
