/*
 * Pairs the SignalInputTiming members with on/off texts for XEnumConverter, in this order: Once is
 * shown as Disabled and EachAction as Enabled.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XSignalInputTimingConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (SignalInputTiming.Once, "Disabled");
            yield return (SignalInputTiming.EachAction, "Enabled");
        }
    }
}
