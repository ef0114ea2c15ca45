/*
 * Converts an int composite error correction level on an EANCodeObject to text and back. It uses
 * the standard values from the property's own TypeConverter in the current descriptor context.
 * Each value is written as decimal digits, except the one equal to
 * EANCodeObject.COMPOSITE_AUTO_ERROR_CORECTION_LEVEL, which is written as "Auto". Anything
 * unmatched goes to the base conversion.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XGS1_128CompositeErrorCorectionLevelConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            if (Context.Instance is EANCodeObject)
            {
                var valueMap = GetValueMap(Context.DescriptorContext);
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
            if (Context.Instance is EANCodeObject)
            {
                if (propValue is int value)
                {
                    var valueMap = GetValueMap(Context.DescriptorContext);
                    if (valueMap.TryGetValue(value, out var valueText))
                    {
                        return valueText;
                    }
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private static IDictionary<int, string> GetValueMap(ITypeDescriptorContext context)
        {
            var values = context.PropertyDescriptor.Converter.GetStandardValues(context);
            // Unlike the column converter, Auto here is this named constant rather than 0. A
            // standard value of 0 is therefore written as "0" unless the constant equals 0.
            var auto = EANCodeObject.COMPOSITE_AUTO_ERROR_CORECTION_LEVEL;
            var valueMap = new Dictionary<int, string>();
            // A non-int standard value makes the unboxing loop throw InvalidCastException.
            foreach (int item in values)
            {
                valueMap.Add(item, ((auto == item) ? "Auto" : item.ToString("D")));
            }
            return valueMap;
        }
    }
}
