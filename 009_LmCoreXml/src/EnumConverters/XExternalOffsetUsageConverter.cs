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
            yield return (ExternalOffsetUsage.OFF, "OFF");
            // Enum names OFF_n_bits are written as "Lower n bits", so OFF_8_bits becomes "Lower 8
            // bits", not "OFF".
            yield return (ExternalOffsetUsage.OFF_10_bits, "Lower 10 bits");
            yield return (ExternalOffsetUsage.OFF_8_bits, "Lower 8 bits");
            yield return (ExternalOffsetUsage.OFF_4_bits, "Lower 4 bits");
            yield return (ExternalOffsetUsage.Using_SEO_command, "Using SEO command");
        }
    }
}
