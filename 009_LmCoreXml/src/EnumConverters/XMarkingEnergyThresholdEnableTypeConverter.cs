/*
 * Pairs the four MarkingEnergyThresholdEnableType members with display texts for XEnumConverter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XMarkingEnergyThresholdEnableTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // Disabled is shown as OFF, Max and Min as the upper and lower limits, and Both as the
            // two limits joined by a slash.
            yield return (MarkingEnergyThresholdEnableType.Disabled, "OFF");
            yield return (MarkingEnergyThresholdEnableType.Max, "Upper limit");
            yield return (MarkingEnergyThresholdEnableType.Min, "Lower limit");
            yield return (MarkingEnergyThresholdEnableType.Both, "Upper/lower limit");
        }
    }
}
