using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the unit used for date string creation.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DateType : byte
    {
        /// <summary>
        /// Only YEAR is set explicitly; MONTH to MIN follow as 1 to 4, so inserting a member shifts
        /// every later value.
        /// </summary>
        [LocalizedEnumDisplayName("DateUnitYearName")]
        YEAR = 0x00,

        [LocalizedEnumDisplayName("DateUnitMonthName")]
        MONTH,

        [LocalizedEnumDisplayName("DateUnitDayName")]
        DAY,

        [LocalizedEnumDisplayName("DateUnitHourName")]
        HOUR,

        [LocalizedEnumDisplayName("DateUnitMinName")]
        MIN,

        /// <summary>
        /// Week and season units of the vector engine's expiry date; not offered in the grid.
        /// </summary>
        [Browsable(false)]
        WEEK,

        [Browsable(false)]
        SEASON,
    }
}
