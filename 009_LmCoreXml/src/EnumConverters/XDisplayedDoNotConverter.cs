/*
 * Pairs the DisplayedDoNot members with switch-style texts for XEnumConverter: Not is shown as OFF
 * and Do as ON, in that order.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XDisplayedDoNotConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (DisplayedDoNot.Not, "OFF");
            yield return (DisplayedDoNot.Do, "ON");
        }
    }
}
