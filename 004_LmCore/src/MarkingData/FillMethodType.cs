/*
 * Picks how fill lines are laid out, alternating (0) or all in one direction (1), each with a
 * resource display key.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Calculation method to fill an area.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FillMethodType
    {
        [LocalizedEnumDisplayName("RES_FillMethodAlternateLines")]
        AlternateLines = 0,

        [LocalizedEnumDisplayName("RES_FillMethodOneDirectionLines")]
        OneDirectionLines = 1,
    }
}
