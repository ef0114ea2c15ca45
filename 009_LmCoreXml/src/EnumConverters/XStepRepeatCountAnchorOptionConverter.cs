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
            // Base_position is the one entry beyond the four corners; its text is "Base position".
            // Each text must stay unique in this list.
            yield return (StepRepeatCountAnchorOption.Base_position, "Base position");
            yield return (StepRepeatCountAnchorOption.Top_left, "Top left");
            yield return (StepRepeatCountAnchorOption.Top_right, "Top right");
            yield return (StepRepeatCountAnchorOption.Bottom_left, "Bottom left");
            yield return (StepRepeatCountAnchorOption.Bottom_right, "Bottom right");
        }
    }
}
