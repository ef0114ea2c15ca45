/*
 * Supplies property-grid descriptors for custom shape objects. The marking-object base converter
 * decides first, and only when it returns null does a CustomShapeObject get its default
 * descriptor; any other value yields null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    internal class CustomShapeObjectConverter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var baseState = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (baseState != null)
            {
                return baseState;
            }
            var data = value as CustomShapeObject;
            if (data == null)
            {
                return null;
            }

            return new DynamicDisplayDescriptor(item);
        }
    }
}
