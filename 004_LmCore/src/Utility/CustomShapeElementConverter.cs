/*
 * Decides how each property of a custom shape element appears in the property grid. The
 * dashed-line length and pitch rows are hidden while the element is not dashed, and every other
 * property keeps its default descriptor. Values of any other type get null.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// カスタムシェイプ要素の型コンバーター
    /// </summary>
    public class CustomShapeElementConverter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object component, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor)
        {
            var shapeInfo = component as CustomShapeElement;
            if (shapeInfo != null)
            {
                switch (descriptor.Name)
                {
                    case CustomShapeElement.DashedLineLengthPropName:
                    case CustomShapeElement.DashedLinePitchPropName:
                        // These two rows are hidden only while IsDashed is false; once the element
                        // is dashed, both fall through to the default descriptor below.
                        if (!shapeInfo.IsDashed)
                        {
                            return new DynamicDisplayDescriptor(descriptor, false);
                        }
                        break;
                }
                return new DynamicDisplayDescriptor(descriptor);
            }

            return null;
        }
    }
}
