using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    /// <summary>
    /// Target kinds for step adjustment; Single_step and Rectangle_range are written with spaces
    /// instead of underscores.
    /// </summary>
    internal class XStepAdjustTargetKindConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (StepAdjustTargetKind.Single_step, "Single step");
            yield return (StepAdjustTargetKind.Row, "Row");
            yield return (StepAdjustTargetKind.Column, "Column");
            yield return (StepAdjustTargetKind.Rectangle_range, "Rectangle range");
        }
    }
}
