/*
 * Pairs four StepAdjustTargetKind members with display texts for XEnumConverter, in the order
 * listed: Single as Single step, Rows as Row, Cols as Column and Rect as Rectangle range.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XStepAdjustTargetKindConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (StepAdjustTargetKind.Single, "Single step");
            yield return (StepAdjustTargetKind.Rows, "Row");
            yield return (StepAdjustTargetKind.Cols, "Column");
            yield return (StepAdjustTargetKind.Rect, "Rectangle range");
        }
    }
}
