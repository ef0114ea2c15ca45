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
    }
}
