/*
 * Pairs each listed LotDayOfWeekType member with its weekday name for XEnumConverter, yielding the
 * pairs lazily.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XLotDayOfWeekTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // The order runs from Sunday through Saturday, so a consumer that indexes the sequence
            // finds Sunday at position zero and Saturday at position six.
            yield return (LotDayOfWeekType.Sunday, "Sunday");
            yield return (LotDayOfWeekType.Monday, "Monday");
            yield return (LotDayOfWeekType.Tuesday, "Tuesday");
            yield return (LotDayOfWeekType.Wednesday, "Wednesday");
            yield return (LotDayOfWeekType.Thursday, "Thursday");
            yield return (LotDayOfWeekType.Friday, "Friday");
            yield return (LotDayOfWeekType.Saturday, "Saturday");
        }
    }
}
