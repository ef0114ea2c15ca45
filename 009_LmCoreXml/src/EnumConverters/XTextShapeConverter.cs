using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTextShapeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TextShape.Normal, "Straight line (horizontal)");
            yield return (TextShape.ArcOutsideWithAngle, "Arc outside, char. spacing by angle");
            yield return (TextShape.ArcInsideWithAngle, "Arc inside, char. spacing by angle");
            yield return (TextShape.ArcOutsideWithLength, "Arc outside, char. spacing by length");
            yield return (TextShape.ArcInsideWithLength, "Arc inside, char. spacing by length");
        }
    }
}
