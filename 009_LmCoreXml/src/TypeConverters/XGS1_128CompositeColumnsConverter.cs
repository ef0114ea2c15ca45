/*
 * Converts an int column count on an EANCodeObject to text and back. The allowed values come from
 * the standard values that the property's own TypeConverter gives for the current descriptor
 * context. Each value becomes its decimal digits, with 0 written as "Auto". Other instances,
 * non-int values and unmatched entries go to the base conversion.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XGS1_128CompositeColumnsConverter : XTypeConverter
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
            // The list is fetched anew on each call, so it follows whatever the property's
            // converter reports for the current object.
            var values = context.PropertyDescriptor.Converter.GetStandardValues(context);
            var valueMap = new Dictionary<int, string>();
            // The explicit int loop variable unboxes each standard value. A value of another type
            // throws InvalidCastException, and a null collection throws on enumeration.
            foreach (int item in values)
            {
                valueMap.Add(item, ((item == 0) ? "Auto" : item.ToString("D")));
            }
            return valueMap;
        }
    }
}
