using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the East Asian font mode.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum EastAsianFontOptions
    {
        /// <summary>
        /// Japanese is 0, so a default value selects the Japanese font mode.
        /// </summary>
        [LocalizedEnumDisplayName("RES_EastAsianFontJPN")]
        Japanese = 0x00,

        [LocalizedEnumDisplayName("RES_EastAsianFontCHS")]
        SimplifiedChinese = 0x01,

        /// <summary>Serif gothic type (marker code 1).</summary>
        SerifGothikType = 0x2,

        /// <summary>Basic (marker code 0).</summary>
        Basic = 0x3,

        /// <summary>Compatible, written as 0.</summary>
        Compatible = 0x4,

        /// <summary>Specified, written as 1.</summary>
        Specified = 0x5,

        /// <summary>Not selected.</summary>
        NotSelected = 0x6,

        /// <summary>TrueType.</summary>
        TRUE_TYPE = 0x7,
    }
}
