/*
 * Pairs the two OpenAngleKind members with display texts for XEnumConverter: Under180deg reads as
 * less than 180 degrees and Over180deg as more than 180 degrees.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XOpenAngleKindConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (OpenAngleKind.Under180deg, "Less than 180 degrees");
            yield return (OpenAngleKind.Over180deg, "More than 180 degrees");
        }
    }
}
