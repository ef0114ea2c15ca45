/*
 * Names the seven weekdays as byte values, each with a display-name key equal to its own member
 * name.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the weekday.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DayOfWeekType : byte
    {
        /// <summary>
        /// Sunday is 0 and each later day counts up by one from it, so Saturday is 6.
        /// </summary>
        [LocalizedEnumDisplayName("Sunday")]
        Sunday = 0x00,

        [LocalizedEnumDisplayName("Monday")]
        Monday,

        [LocalizedEnumDisplayName("Tuesday")]
        Tuesday,

        [LocalizedEnumDisplayName("Wednesday")]
        Wednesday,

        [LocalizedEnumDisplayName("Thursday")]
        Thursday,

        [LocalizedEnumDisplayName("Friday")]
        Friday,

        [LocalizedEnumDisplayName("Saturday")]
        Saturday,
    }
}
