/*
 * Pairs the four StepRepeatAnchor members with corner texts for XEnumConverter. The member names
 * put the side first, as in LeftTop, while the texts put top or bottom first, as in Top left.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XStepRepeatAnchorConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (StepRepeatAnchor.LeftTop, "Top left");
            yield return (StepRepeatAnchor.RightTop, "Top right");
            yield return (StepRepeatAnchor.LeftBottom, "Bottom left");
            yield return (StepRepeatAnchor.RightBottom, "Bottom right");
        }
    }
}
