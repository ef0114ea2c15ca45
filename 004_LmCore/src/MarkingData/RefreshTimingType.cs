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
        /// <summary>Legacy NLM refresh timing: switch to the next week.</summary>
        [LocalizedEnumDisplayName("RefreshChangeName")]
        Change,
        /// <summary>Legacy NLM refresh timing: at the start of the last processing.</summary>
        [LocalizedEnumDisplayName("RefreshWorkName")]
        Work,
    }
}
