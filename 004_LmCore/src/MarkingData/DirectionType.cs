using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the rotation direction (clockwise or counter-clockwise).
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DirectionType
    {
        /// <summary>
        /// TurnLeft is 0 and TurnRight 1, so a default value means TurnLeft.
        /// </summary>
        [LocalizedEnumDisplayName("RES_TurnLeftName")]
        TurnLeft = 0,

        [LocalizedEnumDisplayName("RES_TurnRightName")]
        TurnRight = 1,
    }
}
