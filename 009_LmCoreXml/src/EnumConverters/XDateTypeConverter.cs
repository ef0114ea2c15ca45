/*
 * Pairs five DateType members, from YEAR down to MIN, with capitalized display texts for
 * XEnumConverter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XDateTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (DateType.YEAR, "Year");
            yield return (DateType.MONTH, "Month");
            yield return (DateType.DAY, "Day");
            yield return (DateType.HOUR, "Hour");
            // MIN is the only member whose text is spelled out in full, as Minute.
            yield return (DateType.MIN, "Minute");
        }
    }
}
