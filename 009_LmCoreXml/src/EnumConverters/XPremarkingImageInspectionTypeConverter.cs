/*
 * Pairs one PremarkingImageInspectionType member, PositionCorrection, with its display text for
 * XEnumConverter. The sequence holds only that entry, so any other member of the enum gets no pair
 * here.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XPremarkingImageInspectionTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (PremarkingImageInspectionType.PositionCorrection, "Marking position correction");
        }
    }
}
