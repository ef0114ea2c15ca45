/*
 * Lists the text encodings a serial command may use, with values 0 to 4; ShiftJIS has a localized
 * display name, while GB2312 and LATIN1 have fixed ones.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the encoding for serial command communication.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum CommandEncodingOptions
    {
        [LocalizedEnumDisplayName("RES_ShiftJIS")]
        ShiftJIS = 0x00,

        [FixedEnumDisplayName("GB 2312", false)]
        GB2312 = 0x01,

        /// <summary>
        /// LATIN1 is the only member tied to a function-limit key, FLK_LATIN1.
        /// </summary>
        [FixedEnumDisplayName("Latin-1", false)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LATIN1)]
        LATIN1 = 0x02,

        /// <summary>JIS.</summary>
        UseJIS = 0x3,

        /// <summary>Unicode (UTF).</summary>
        UTF = 0x4,
    }
}
