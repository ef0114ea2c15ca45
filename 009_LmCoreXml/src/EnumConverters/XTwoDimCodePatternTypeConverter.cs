using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTwoDimCodePatternTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TwoDimCodePatternType.Font, "Font");
            yield return (TwoDimCodePatternType.HorizontalLine, "Horizontal line");
            yield return (TwoDimCodePatternType.VerticalLine, "Vertical line");
            yield return (TwoDimCodePatternType.Dot, "Dot");
            yield return (TwoDimCodePatternType.Circle, "Circle");
            yield return (TwoDimCodePatternType.HorizontalRaster, "Horizontal raster");
            yield return (TwoDimCodePatternType.VerticalRaster, "Vertical raster");
        }
    }
}
