/*
 * Pairs the three CustomShapeType members listed, Line, Circle and Arc, with texts that match
 * their names, yielding them lazily in that order for XEnumConverter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XCustomShapeTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (CustomShapeType.Line, "Line");
            yield return (CustomShapeType.Circle, "Circle");
            yield return (CustomShapeType.Arc, "Arc");
        }
    }
}
