/*
 * Maps the seven TwoDimCodePatternType values to XML text. Most texts spell out the pattern, for
 * example RasterHorizontal becomes "Horizontal raster".
 */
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
            yield return (TwoDimCodePatternType.Horizontal, "Horizontal line");
            yield return (TwoDimCodePatternType.Vertical, "Vertical line");
            // Dots is written in the singular, as "Dot".
            yield return (TwoDimCodePatternType.Dots, "Dot");
            yield return (TwoDimCodePatternType.Circle, "Circle");
            yield return (TwoDimCodePatternType.RasterHorizontal, "Horizontal raster");
            yield return (TwoDimCodePatternType.RasterVertical, "Vertical raster");
        }
    }
}
