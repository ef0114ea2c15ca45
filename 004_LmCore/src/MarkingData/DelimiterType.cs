using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines command or data terminators.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DelimiterType : byte
    {
        /// <summary>
        /// These names are fixed strings rather than resource keys, so they read the same in every
        /// language.
        /// </summary>
        [FixedEnumDisplayName("CR", false)]
        CR = 0x00,

        [FixedEnumDisplayName("CR+LF", false)]
        CRLF = 0x01,

        /// <summary>LF.</summary>
        Lf = 0x2,

        /// <summary>No delimiter.</summary>
        None = 0x3,
    }
}
