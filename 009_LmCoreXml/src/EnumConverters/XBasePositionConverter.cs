/*
 * Pairs six BasePosition members with display texts for XEnumConverter, yielding them lazily in
 * the order listed.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XBasePositionConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (BasePosition.Center, "Center");
            yield return (BasePosition.BottomLeft, "Bottom left");
            yield return (BasePosition.BottomRight, "Bottom right");
            yield return (BasePosition.TopLeft, "Top left");
            yield return (BasePosition.TopRight, "Top right");
            // Default is listed last, and its text describes the original graphic instead of
            // repeating the member name.
            yield return (BasePosition.Default, "As original graphic");
        }
    }
}
