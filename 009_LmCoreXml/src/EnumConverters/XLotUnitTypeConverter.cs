/*
 * Pairs eleven LotUnitType members with display texts for XEnumConverter, yielding them lazily in
 * the order listed.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XLotUnitTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // Single units come first, followed by combined units such as YEAR_MONTH, shown as
            // Year/month, with a slash joining the parts. WEEK and WEEK_BASED_YEAR are appended at
            // the end, after HOUR_MIN.
            yield return (LotUnitType.YEAR, "Year");
            yield return (LotUnitType.MONTH, "Month");
            yield return (LotUnitType.DAY, "Day");
            yield return (LotUnitType.YEAR_MONTH, "Year/month");
            yield return (LotUnitType.MONTH_DAY, "Month/day");
            yield return (LotUnitType.DAY_OF_WEEK, "Day of week");
            yield return (LotUnitType.HOUR, "Hour");
            yield return (LotUnitType.MINUTE, "Minute");
            yield return (LotUnitType.HOUR_MIN, "Hour/minute");
            yield return (LotUnitType.WEEK, "Week");
            yield return (LotUnitType.WEEK_BASED_YEAR, "Year (week-based)");
        }
    }
}
