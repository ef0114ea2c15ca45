using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// A refresh day choice. MONDAY is zero and therefore the default.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum RefreshTimingType : byte
    {
        [LocalizedEnumDisplayName("RefreshMonName")]
        MONDAY,
        [LocalizedEnumDisplayName("RefreshSunName")]
        SUNDAY,
        /// <summary>Refresh at start-up only (marker code 0).</summary>
        StartUp,
        /// <summary>Refresh during operation too (marker code 1).</summary>
        Execute,
        /// <summary>Refresh on RTC read, written as 0.</summary>
        RTCRead,
        /// <summary>Refresh on calendar feed, written as 1.</summary>
        CalFeed,
        /// <summary>Timing type 1, written as 0.</summary>
        TimingType1,
    }
}
