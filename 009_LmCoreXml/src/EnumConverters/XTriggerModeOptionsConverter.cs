/*
 * Maps the two TriggerModeOptions values to their "Single trigger" and "Continuous trigger" XML
 * text.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTriggerModeOptionsConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TriggerModeOptions.Single, "Single trigger");
            yield return (TriggerModeOptions.Continuous, "Continuous trigger");
        }
    }
}
