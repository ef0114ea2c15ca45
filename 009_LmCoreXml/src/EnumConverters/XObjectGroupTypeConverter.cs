/*
 * Pairs the three ObjectGroupType members with display texts for XEnumConverter. Basic is shown as
 * Normal, and the two Compatible members take the texts listed beside them.
 */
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
            yield return (ObjectGroupType.Basic, "Normal");
            yield return (ObjectGroupType.Compatible_1, "LP-400/V");
            yield return (ObjectGroupType.Compatible_2, "LP-M/S/Z");
        }
    }
}
