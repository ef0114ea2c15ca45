/*
 * Pairs four RadiationTimeUnitOptions members with abbreviated unit texts for XEnumConverter, from
 * the smallest unit to the largest: ms, s, min and h. The pairs are yielded lazily each time the
 * sequence is enumerated.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XRadiationTimeUnitOptionsConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (RadiationTimeUnitOptions.Milliseconds, "ms");
            yield return (RadiationTimeUnitOptions.Seconds, "s");
            yield return (RadiationTimeUnitOptions.Minutes, "min");
            yield return (RadiationTimeUnitOptions.Hours, "h");
        }
    }
}
