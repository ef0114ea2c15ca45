using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines whether a cut-out range is used.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum CutOutRangeType
    {
        /// <summary>
        /// SET is 0 and NONE is 1, so a default value means SET.
        /// </summary>
        [LocalizedEnumDisplayName("SETName")]
        SET = 0x00,

        [LocalizedEnumDisplayName("NoSETName")]
        NONE = 0x01,

        /// <summary>By object; offset and length are both 0.</summary>
        ByObject = 0x2,
    }
}
