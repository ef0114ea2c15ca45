/*
 * Pairs the three SkipMarking members with display texts for XEnumConverter. None is shown as Skip
 * none, and the one-cell and two-cell members as Skip one and Skip two.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XSkipMarkingConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (SkipMarking.None, "Skip none");
            yield return (SkipMarking.Skip1Cell, "Skip one");
            yield return (SkipMarking.Skip2Cells, "Skip two");
        }
    }
}
