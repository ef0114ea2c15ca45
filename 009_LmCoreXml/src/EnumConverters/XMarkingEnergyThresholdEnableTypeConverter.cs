using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    /// <summary>
    /// Threshold enable texts for the job XML.
    /// </summary>
    internal class XMarkingEnergyThresholdEnableTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (MarkingEnergyThresholdEnableType.OFF, "OFF");
            // Upper and Lower are written as "Upper limit" and "Lower limit"; Upper_and_lower
            // becomes "Upper/lower limit".
            yield return (MarkingEnergyThresholdEnableType.Upper, "Upper limit");
            yield return (MarkingEnergyThresholdEnableType.Lower, "Lower limit");
            yield return (MarkingEnergyThresholdEnableType.Upper_and_lower, "Upper/lower limit");
        }
    }
}
