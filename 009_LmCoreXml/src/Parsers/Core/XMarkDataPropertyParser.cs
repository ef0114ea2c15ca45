/*
 * Connects parsing to the property collectors and type converters. GetPropertyDescriptors builds a
 * collector context from the parse context and asks for the component's current property set.
 * Parse converts one XML node to a property value, using the enum converter for enum-target
 * properties and the type converter for all others. Conversion failures come back as parse
 * exceptions naming the XML node.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.ConverterProxies;
using LmCore.Xml.PropertyCollectors.Core;
using LmCore.Xml.TypeConverters.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers.Core
{
    internal class XMarkDataPropertyParser
    {
        internal static PropertyDescriptorCollection GetPropertyDescriptors(
            object component, XMarkDataParseContext parseContext)
        {
            ThrowIf.Null(component, nameof(component));
            ThrowIf.Null(parseContext, nameof(parseContext));

            var collectorContext = new XPropertyCollectorContext(parseContext)
                                   {
                                       MarkFile         = parseContext.MarkFile,
                                       CurrentObjGroup  = parseContext.CurrentObjGroup,
                                       FuncLimChecker   = parseContext.FuncLimChecker,
                                   };

            return XPropertyCollectorProxy.GetPropertyDescriptors(collectorContext, component);
        }

        internal static object Parse(XObject xObject, object component, PropertyDescriptor descriptor,
            XMarkDataParseContext parseContext)
        {
            ThrowIf.Null(xObject, nameof(xObject));
            ThrowIf.Null(descriptor, nameof(descriptor));

            // 列挙変換可能なら
            if (XEnumConverterProxy.IsTarget(descriptor))
            {
                // Runs before component is checked, which lets ParseEnumCore pass a null
                // component; only the function-limit checker is handed on.
                return ParseByEnumConverter(descriptor.PropertyType, xObject, parseContext.FuncLimChecker);
            }

            // Type converters get the descriptor and component through a type descriptor context,
            // so from here on a component is required.
            ThrowIf.Null(component, nameof(component));
            var typeDescriptorContext = new TypeDescriptorContextImpl(descriptor, component);
            var context = new XTypeConverterContext(parseContext, typeDescriptorContext)
                          {
                              MarkFile       = parseContext.MarkFile,
                              FuncLimChecker = parseContext.FuncLimChecker,
                          };

            return ParseByTypeConverter(context, xObject);
        }

        private static object ParseByTypeConverter(XTypeConverterContext context, XObject xObject)
        {
            // The two callbacks raise InconvertibleValue and UnimportableData; which one fires is
            // decided inside the proxy.
            return XTypeConverterProxy.ConvertFrom(context, xObject,
                () => { throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconvertibleValue, xObject); },
                () => { throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.UnimportableData, xObject); });
        }

        private static object ParseByEnumConverter(Type enumType, XObject xObject,
            IFunctionLimitChecker funcLimChecker)
        {
            return XEnumConverterProxy.ConvertFrom(enumType, xObject, funcLimChecker,
                () => { throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconvertibleValue, xObject); });
        }
    }
}
