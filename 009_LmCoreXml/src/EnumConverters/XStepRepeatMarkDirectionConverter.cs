/*
 * Pairs the two StepRepeatMarkDirection members, Horizontal and then Vertical, with texts that
 * match their names for XEnumConverter, yielding them lazily on each enumeration.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XStepRepeatMarkDirectionConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (StepRepeatMarkDirection.Horizontal, "Horizontal");
            yield return (StepRepeatMarkDirection.Vertical, "Vertical");
        }
    }
}
