/*
 * Maps the five ThreeDimensionalShapeType values to XML text. Two of the texts contain spaces,
 * "Horizontal Cone" and "Vertical Cone", and those spaces must appear in the XML too.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XThreeDimensionalShapeTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (ThreeDimensionalShapeType.Plane, "Plane");
            yield return (ThreeDimensionalShapeType.Cylinder, "Cylinder");
            yield return (ThreeDimensionalShapeType.HorizontalCone, "Horizontal Cone");
            yield return (ThreeDimensionalShapeType.VerticalCone, "Vertical Cone");
            yield return (ThreeDimensionalShapeType.Sphere, "Sphere");
        }
    }
}
