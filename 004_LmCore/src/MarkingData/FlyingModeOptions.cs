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

        /// <summary>Face mode.</summary>
        Face = 4,

        /// <summary>No mode.</summary>
        None = 6,

        /// <summary>Mode not set.</summary>
        NotSet = 7,

        /// <summary>Mode set by the user file setting.</summary>
        User = 8,

        /// <summary>Retour: the mode of legacy NLM MarkDir 1 to 4, where only the direction differs.</summary>
        [LocalizedEnumDisplayName("FlyingModeRetourName")]
        Retour = 9,
    }
}
