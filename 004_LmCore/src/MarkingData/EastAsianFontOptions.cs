/*
 * Chooses between Japanese and simplified Chinese East Asian fonts, stored as 0 and 1.
 */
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
        /// Japanese is 0, so it is the default value of an unset field.
        /// </summary>
        [LocalizedEnumDisplayName("RES_EastAsianFontJPN")]
        Japanese = 0x00,

        [LocalizedEnumDisplayName("RES_EastAsianFontCHS")]
        SimplifiedChinese = 0x01,
    }
}
