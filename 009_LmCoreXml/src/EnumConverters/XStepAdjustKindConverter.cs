/*
 * Pairs the two StepAdjustKind members with display texts for XEnumConverter: Adjust appears as
 * Position/power and MarkOff as Marking OFF.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XStepAdjustKindConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (StepAdjustKind.Adjust, "Position/power");
            yield return (StepAdjustKind.MarkOff, "Marking OFF");
        }
    }
}
