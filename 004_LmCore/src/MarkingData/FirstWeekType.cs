using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the first week start option.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FirstWeekType : byte
    {
        /// <summary>
        /// JAN_1ST_WEEK is 0 and so the default; FIRST_THU_WEEK is 1.
        /// </summary>
        [LocalizedEnumDisplayName("Jan1stWeekName")]
        JAN_1ST_WEEK = 0x00,

        [LocalizedEnumDisplayName("FirstThuWeekName")]
        FIRST_THU_WEEK = 1,

        /// <summary>Week starting on Monday.</summary>
        Monday = 2,

        /// <summary>Week starting on Sunday.</summary>
        Sunday = 3,
    }
}
