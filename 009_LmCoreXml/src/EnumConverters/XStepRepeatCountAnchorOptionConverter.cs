/*
 * Pairs five StepRepeatCountAnchorOption members with display texts for XEnumConverter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XStepRepeatCountAnchorOptionConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // BasePosition is yielded first. The four corners follow in the same order and with
            // the same wording as in XStepRepeatAnchorConverter: top left, top right, bottom left
            // and bottom right.
            yield return (StepRepeatCountAnchorOption.BasePosition, "Base position");
            yield return (StepRepeatCountAnchorOption.LeftTop, "Top left");
            yield return (StepRepeatCountAnchorOption.RightTop, "Top right");
            yield return (StepRepeatCountAnchorOption.LeftBottom, "Bottom left");
            yield return (StepRepeatCountAnchorOption.RightBottom, "Bottom right");
        }
    }
}
