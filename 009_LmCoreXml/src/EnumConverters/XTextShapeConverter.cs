/*
 * Maps the five TextShape values to descriptive XML strings. The factory finds this class through
 * its X{Enum}Converter name, and the base converter matches the text in both directions.
 */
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
            // The arc entries differ along two axes: inside versus outside, and spacing by angle
            // versus by length.
            yield return (TextShape.Straight, "Straight line (horizontal)");
            yield return (TextShape.ArcOutward, "Arc outside, char. spacing by angle");
            yield return (TextShape.ArcInward, "Arc inside, char. spacing by angle");
            yield return (TextShape.ArcOutwardByLength, "Arc outside, char. spacing by length");
            yield return (TextShape.ArcInwardByLength, "Arc inside, char. spacing by length");
        }
    }
}
