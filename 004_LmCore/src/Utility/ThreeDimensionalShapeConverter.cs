/*
 * Supplies property-grid descriptors for three-dimensional shapes. It first hides properties that
 * are not editable for the current shape type, then relabels some of the rest. Diameter and
 * Diameter2 get upper and lower diameter texts for the vertical cylinder types, and Length gets
 * the height text for a vertical cone. All other cases keep the default descriptor, and values
 * that are not a ThreeDimensionalShape get null.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 3次元シェイプのコンバーター
    /// </summary>
    internal class ThreeDimensionalShapeConverter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor)
        {
            var data = value as ThreeDimensionalShape;
            if (data == null)
            {
                return null;
            }
            // Editability is checked before relabelling, so a property rejected for this shape
            // type is hidden even if it would otherwise be renamed.
            if (!this.IsEditableProperty(descriptor, data))
            {
                return new DynamicDisplayDescriptor(descriptor, false);
            }
            if (ThreeDimensionalShape.DiameterPropName == descriptor.Name)
            {
                // Both vertical cylinder types label Diameter as the upper diameter; the cone
                // types keep the default label.
                switch (data.ShapeType)
                {
                    case ThreeDimensionalShapeType.VerticalCylinder:
                    case ThreeDimensionalShapeType.VerticalRotaryCylinder:
                        return new DynamicDisplayDescriptor(descriptor, Resources.RES_UpperDiameter);
                    case ThreeDimensionalShapeType.VerticalCone:
                    case ThreeDimensionalShapeType.VerticalRotaryCone:
                    default:
                        break;
                }
            }
            else if (ThreeDimensionalShape.Diameter2PropName == descriptor.Name)
            {
                switch (data.ShapeType)
                {
                    case ThreeDimensionalShapeType.VerticalCylinder:
                    case ThreeDimensionalShapeType.VerticalRotaryCylinder:
                        return new DynamicDisplayDescriptor(descriptor, Resources.RES_LowerDiameter);
                    case ThreeDimensionalShapeType.VerticalCone:
                    case ThreeDimensionalShapeType.VerticalRotaryCone:
                    default:
                        break;
                }
            }
            else if (ThreeDimensionalShape.LengthPropName == descriptor.Name)
            {
                // Only VerticalCone renames Length; VerticalRotaryCone, like both cylinder types,
                // keeps the default label.
                switch (data.ShapeType)
                {
                    case ThreeDimensionalShapeType.VerticalCone:
                        return new DynamicDisplayDescriptor(descriptor, Resources.RES_Height);
                    case ThreeDimensionalShapeType.VerticalCylinder:
                    case ThreeDimensionalShapeType.VerticalRotaryCylinder:
                    case ThreeDimensionalShapeType.VerticalRotaryCone:
                    default:
                        break;
                }
            }
            return new DynamicDisplayDescriptor(descriptor);
        }

        /// <summary>
        /// 編集可能なプロパティか判断します
        /// </summary>
        /// <returns>編集可能な場合true、それ以外false</returns>
        private bool IsEditableProperty(PropertyDescriptor descriptor, ThreeDimensionalShape shape)
        {
            ThrowIf.Null(shape, nameof(shape));
            // The base check receives the current shape type keyed by the ShapeType property name,
            // and its true or false result is passed on unchanged.
            var targetPropName = new Dictionary<string, object> { { ThreeDimensionalShape.ShapeTypePropName, shape.ShapeType } };

            if(!base.IsEditableProperty(descriptor, targetPropName)){
                return false;
            }

            return true;
        }
    }
}
