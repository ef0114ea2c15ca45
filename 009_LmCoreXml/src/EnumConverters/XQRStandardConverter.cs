/*
 * Pairs the two QRStandard members with their standard designations, written out as texts, for
 * XEnumConverter, IsoIec18004 first and Gbt18284 second.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XQRStandardConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (QRStandard.IsoIec18004, "ISO/IEC 18004");
            yield return (QRStandard.Gbt18284, "GB/T 18284");
        }
    }
}
