/*
 * Pairs the ProjectionType members with display texts for XEnumConverter, in this order: Label is
 * shown as Labeling, and Projection keeps its own name.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XProjectionTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (ProjectionType.Label, "Labeling");
            yield return (ProjectionType.Projection, "Projection");
        }
    }
}
