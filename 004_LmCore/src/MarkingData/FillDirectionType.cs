/*
 * Sets the fill direction: Horizontal is 0, Vertical is 1, and OneWay is 2, the only one without a
 * display-name key.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the fill direction.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FillDirectionType
    {
        [LocalizedEnumDisplayName("FillDirHorizName")]
        Horizontal = 0,

        [LocalizedEnumDisplayName("FillDirVertName")]
        Vertical = 1,

        /// <summary>One way.</summary>
        OneWay = 2,
    }
}
