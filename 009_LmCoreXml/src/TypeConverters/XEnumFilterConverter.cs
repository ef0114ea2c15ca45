/*
 * Converts two enum properties, EANCodeObject.CompositeCodeType and QRErrorCorrection, between
 * values and XML text, limited to the members the owning object offers. GetFilteredItems asks the
 * instance, when it implements IEnumFilter, for the members allowed on the current property.
 * GetValueMap pairs each of those members with its text from GetXmlValueText. Reading picks the
 * branch from the property's declared type, and writing picks it from the runtime type of the
 * value. A member must also pass IsSupported in both directions, and anything unmatched goes to
 * the base conversion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    internal class XEnumFilterConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            var descriptor = Context.PropertyDescriptor;
            // Without a property descriptor the declared type is unknown, so the text goes
            // straight to the base conversion.
            if (descriptor != null)
            {
                var propType = descriptor.PropertyType;
                if (propType == typeof(EANCodeObject.CompositeCodeType))
                {
                    // Only members returned by the instance's filter are candidates, so text
                    // naming a member the filter leaves out is not matched here. For example,
                    // "CC-C" is not matched when only None and CCA_CCB are offered.
                    var items = GetFilteredItems(Context.Instance, descriptor);
                    var valueMap = GetValueMap(items.OfType<EANCodeObject.CompositeCodeType>());
                    foreach (var item in valueMap)
                    {
                        var value = item.Key;
                        // A member's text is accepted only when both the filter and IsSupported
                        // allow that member.
                        if (IsSupported(value) && item.Value.CompareOrdinalIgnoreCase(xmlValueText))
                        {
                            return value;
                        }
                    }
                }
                else if (propType == typeof(QRErrorCorrection))
                {
                    var items = GetFilteredItems(Context.Instance, descriptor);
                    var valueMap = GetValueMap(items.OfType<QRErrorCorrection>());
                    foreach (var item in valueMap)
                    {
                        var value = item.Key;
                        if (IsSupported(value) && item.Value.CompareOrdinalIgnoreCase(xmlValueText))
                        {
                            return value;
                        }
                    }
                }
            }
            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            var descriptor = Context.PropertyDescriptor;
            if (descriptor != null)
            {
                // The branch follows the value's runtime type, not the descriptor's, so a value of
                // any other type falls through the switch to the base conversion.
                switch (propValue)
                {
                    case EANCodeObject.CompositeCodeType value1:
                    {
                        var items = GetFilteredItems(Context.Instance, descriptor);
                        var valueMap = GetValueMap(items.OfType<EANCodeObject.CompositeCodeType>());
                        // IsSupported is checked before the lookup, and an unsupported or
                        // filtered-out value is written by the base conversion instead.
                        if (IsSupported(value1) && valueMap.TryGetValue(value1, out var xmlValue))
                        {
                            return xmlValue;
                        }

                        break;
                    }
                    case QRErrorCorrection value2:
                    {
                        var items = GetFilteredItems(Context.Instance, descriptor);
                        var valueMap = GetValueMap(items.OfType<QRErrorCorrection>());
                        if (IsSupported(value2) && valueMap.TryGetValue(value2, out var xmlValue))
                        {
                            return xmlValue;
                        }

                        break;
                    }
                }
            }
            return base.ConvertToOverride(propValue);
        }

        private static object[] GetFilteredItems(object instance, PropertyDescriptor descriptor)
        {
            object[] items = null;
            if (instance is IEnumFilter filter)
            {
                items = filter.GetMembers(descriptor);
            }
            // A null result from GetMembers, or an instance that is not an IEnumFilter, gives an
            // empty array and so an empty map.
            return items ?? new object[0];
        }

        private static IDictionary<Enum, string> GetValueMap(IEnumerable<EANCodeObject.CompositeCodeType> items)
        {
            // Keys are boxed as Enum so both overloads share one map type. A member listed twice
            // by the filter makes Add throw.
            var valueMap = new Dictionary<Enum, string>();
            foreach (var item in items)
            {
                valueMap.Add(item, GetXmlValueText(item));
            }
            return valueMap;
        }

        private static IDictionary<Enum, string> GetValueMap(IEnumerable<QRErrorCorrection> items)
        {
            var valueMap = new Dictionary<Enum, string>();
            foreach (var item in items)
            {
                valueMap.Add(item, GetXmlValueText(item));
            }
            return valueMap;
        }

        private static string GetXmlValueText(EANCodeObject.CompositeCodeType value)
        {
            // Members not listed in this switch map to an empty string.
            switch (value)
            {
                case EANCodeObject.CompositeCodeType.None:
                    return "None";
                case EANCodeObject.CompositeCodeType.CCA_CCB:
                    // CCA_CCB is written with a hyphen and a slash, "CC-A/CC-B", rather than as
                    // its identifier.
                    return "CC-A/CC-B";
                case EANCodeObject.CompositeCodeType.CCC:
                    return "CC-C";
                default:
                    return String.Empty;
            }
        }

        private static string GetXmlValueText(QRErrorCorrection value)
        {
            switch (value)
            {
                // Each QR level is written as its single-letter member name.
                case QRErrorCorrection.L:
                    return "L";
                case QRErrorCorrection.M:
                    return "M";
                case QRErrorCorrection.Q:
                    return "Q";
                case QRErrorCorrection.H:
                    return "H";
                case QRErrorCorrection.S:
                    return "S";
                default:
                    return String.Empty;
            }
        }
    }
}
