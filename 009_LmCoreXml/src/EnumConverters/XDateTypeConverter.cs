using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    /// <summary>
    /// Date units from year down to minute. "Year" also appears in the lot unit list, which is a
    /// separate converter.
    /// </summary>
    internal class XDateTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (DateType.Year, "Year");
            yield return (DateType.Month, "Month");
            yield return (DateType.Day, "Day");
            yield return (DateType.Hour, "Hour");
            yield return (DateType.Minute, "Minute");
        }
    }
}
