using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the flying trigger option.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FlyingTriggerOptions : byte
    {
        /// <summary>
        /// TRIGGER is 0 and the default; EQUAL_INTERVAL and QUEUING follow implicitly as 1 and 2.
        /// </summary>
        [LocalizedEnumDisplayName("FlyingTriggerTriggerName")]
        TRIGGER = 0x00,

        [LocalizedEnumDisplayName("FlyingTriggerEqualIntervalName")]
        EQUAL_INTERVAL,

        [LocalizedEnumDisplayName("FlyingTriggerQueuingName")]
        QUEUING,

        /// <summary>Output timing (marker code 2).</summary>
        OutputTiming,

        /// <summary>Free (marker code 0).</summary>
        Free,
    }
}
