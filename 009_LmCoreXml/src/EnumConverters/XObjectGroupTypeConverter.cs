using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XObjectGroupTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (ObjectGroupType.Normal, "Normal");
            // LP400V and LPMSZ gain punctuation: they are written "LP-400/V" and "LP-M/S/Z".
            yield return (ObjectGroupType.LP400V, "LP-400/V");
            yield return (ObjectGroupType.LPMSZ, "LP-M/S/Z");
        }
    }
}
