/*
 * Pairs the MySweepDirection members, which come from LmCore.Utility and not from MarkingData,
 * with the short texts CCW and CW for XEnumConverter.
 */
using LmCore.Utility;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XMySweepDirectionConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (MySweepDirection.Counterclockwise, "CCW");
            yield return (MySweepDirection.Clockwise, "CW");
        }
    }
}
