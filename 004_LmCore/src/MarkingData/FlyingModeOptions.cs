using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the flying mode option.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FlyingModeOptions : byte
    {
        /// <summary>
        /// STILL is 0, so a default value means a still mark, not flying.
        /// </summary>
        [LocalizedEnumDisplayName("FlyingModeStillName")]
        STILL = 0x00,

        [LocalizedEnumDisplayName("FlyingModeFlyingName")]
        FLYING = 1,
    }
}
