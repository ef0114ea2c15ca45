/*
 * Chooses which editing fields of a custom shape element appear, based on its shape type and its
 * dash flag. Line, Circle and Arc each hide the geometry fields that do not belong to them. Any
 * other type returns the default descriptor at once and skips the dash check. For the three known
 * types, a property that passes the type filter is still checked against the dash rule, so either
 * rule can hide it. Values that are not edit info get null.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// カスタムシェイプエディター要素情報の型コンバーター
    /// </summary>
    public class CustomShapeElementEditInfoConverter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var data = value as CustomShapeElementEditInfo;
            if (data != null)
            {
                // For example, a Circle hides the start and end coordinates, arc radius, direction
                // and open angle, which leaves center X/Y, circle radius and start angle visible.
                switch (data.Type)
                {
                    // A line keeps its start and end coordinates among the geometry fields and
                    // hides every center, radius and angle field.
                    case CustomShapeType.Line:
                        if (item.Name.CompareOrdinal(CustomShapeElementEditInfo.CenterPositionXPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.CenterPositionYPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.ArcRadiusPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.CircleRadiusPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.StartAnglePropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.DirectionPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.OpenAnglePropName))
                        {
                            return new DynamicDisplayDescriptor(item, false);
                        }
                        break;
                    case CustomShapeType.Circle:
                        if (item.Name.CompareOrdinal(CustomShapeElementEditInfo.StartPositionXPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.StartPositionYPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.EndPositionXPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.EndPositionYPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.ArcRadiusPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.DirectionPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.OpenAnglePropName))
                        {
                            return new DynamicDisplayDescriptor(item, false);
                        }
                        break;
                    // An arc hides the center point, circle radius and start angle. Unlike a
                    // circle, it keeps the start/end positions, arc radius, direction and open
                    // angle.
                    case CustomShapeType.Arc:
                        if (item.Name.CompareOrdinal(CustomShapeElementEditInfo.CenterPositionXPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.CenterPositionYPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.CircleRadiusPropName)
                            || item.Name.CompareOrdinal(CustomShapeElementEditInfo.StartAnglePropName))
                        {
                            return new DynamicDisplayDescriptor(item, false);
                        }
                        break;
                    // Unrecognised shape types show every property unchanged, including the
                    // dashed-line fields whatever IsDashed holds.
                    default:
                        return new DynamicDisplayDescriptor(item);
                }
                // Reached only after the type filter has let the property through; dash length and
                // pitch are then hidden when the element is not dashed.
                if (!data.IsDashed)
                {
                    if (item.Name.CompareOrdinal(CustomShapeElementEditInfo.DashedLineLengthPropName)
                        || item.Name.CompareOrdinal(CustomShapeElementEditInfo.DashedLinePitchPropName))
                    {
                        return new DynamicDisplayDescriptor(item, false);
                    }
                }
                return new DynamicDisplayDescriptor(item);
            }
            return null;
        }
    }
}
