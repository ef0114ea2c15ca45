/*
 * Passes property-descriptor collection to a collector that a shared factory picks for the given
 * component, after rejecting null arguments.
 */
using System.ComponentModel;
using LmCore.Utility;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.ConverterProxies
{
    /// <summary>
    /// 各PropertyCollector共通部分の機能の受け持ち
    /// </summary>
    internal class XPropertyCollectorProxy
    {
        private static readonly XPropertyCollectorFactory Factory = new XPropertyCollectorFactory();

        internal static PropertyDescriptorCollection GetPropertyDescriptors(XPropertyCollectorContext context, object component)
        {
            ThrowIf.Null(context, "context");
            ThrowIf.Null(component, "component");
            // The component is used twice, first to pick the collector and then as the object
            // whose descriptors are collected.
            return Factory.Create(component).GetPropertyDescriptors(context, component);
        }
    }
}
