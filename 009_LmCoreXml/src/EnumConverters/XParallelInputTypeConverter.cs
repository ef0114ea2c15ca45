/*
 * Pairs the ParallelInputType members with display texts for XEnumConverter: EIGHT_BITS is shown
 * as 8-bit x 2 and FOUR_BITS as 4-bit x 4.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XParallelInputTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (ParallelInputType.EIGHT_BITS, "8-bit x 2");
            yield return (ParallelInputType.FOUR_BITS, "4-bit x 4");
        }
    }
}
