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
            yield return (LotUnitType.Year, "Year");
            yield return (LotUnitType.Month, "Month");
            yield return (LotUnitType.Day, "Day");
            // Compound units use a slash, e.g. YearMonth becomes "Year/month" and HourMinute
            // becomes "Hour/minute".
            yield return (LotUnitType.YearMonth, "Year/month");
            yield return (LotUnitType.MonthDay, "Month/day");
            yield return (LotUnitType.DayOfWeek, "Day of week");
            yield return (LotUnitType.Hour, "Hour");
            yield return (LotUnitType.Minute, "Minute");
            yield return (LotUnitType.HourMinute, "Hour/minute");
            yield return (LotUnitType.Week, "Week");
            // Year_Week_based is written as "Year (week-based)", distinct from the plain "Year"
            // text.
            yield return (LotUnitType.Year_Week_based, "Year (week-based)");
        }
    }
}
