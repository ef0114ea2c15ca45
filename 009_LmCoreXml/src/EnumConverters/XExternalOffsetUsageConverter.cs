/*
 * Pairs five ExternalOffsetUsage members with display texts for XEnumConverter, in the order
 * listed.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XExternalOffsetUsageConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // NO_USED is shown as OFF. The bit-width members follow from widest to narrowest, 10,
            // 8 and then 4 bits, and SERIAL_DATA comes last.
            yield return (ExternalOffsetUsage.NO_USED, "OFF");
            yield return (ExternalOffsetUsage.LOW10BIT, "Lower 10 bits");
            yield return (ExternalOffsetUsage.LOW8BIT, "Lower 8 bits");
            yield return (ExternalOffsetUsage.LOW4BIT, "Lower 4 bits");
            yield return (ExternalOffsetUsage.SERIAL_DATA, "Using SEO command");
        }
    }
}
