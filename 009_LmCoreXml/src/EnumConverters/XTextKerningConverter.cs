/*
 * Pairs the three TextKerning levels with display texts for XEnumConverter. Each LevelN is shown
 * as Proportional N, so Level2 becomes Proportional 2.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTextKerningConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TextKerning.Level1, "Proportional 1");
            yield return (TextKerning.Level2, "Proportional 2");
            yield return (TextKerning.Level3, "Proportional 3");
        }
    }
}
