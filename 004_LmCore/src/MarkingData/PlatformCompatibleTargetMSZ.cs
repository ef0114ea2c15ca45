using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// The model targeted by MSZ compatibility. The values are fixed at 0 to 2.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PlatformCompatibleTargetMSZ
    {
        [LocalizedEnumDisplayName( "RES_CompatibleModelMS")]
        LpMSCompat      = 0,    
        [LocalizedEnumDisplayName("RES_CompatibleModelZ130")]
        LpZ130Compat    = 1,    
        [LocalizedEnumDisplayName("RES_CompatibleModelZ250")]
        LpZ250Compat    = 2,    
        /// <summary>Normal target (marker code 0).</summary>
        Normal = 3,
        /// <summary>Standard target (marker code 1).</summary>
        Standard = 4,
        /// <summary>Fiber type target (marker code 2).</summary>
        FiberType = 5,
        /// <summary>No target, written as 0.</summary>
        Invalid = 6,
        /// <summary>Target 1, written as 1.</summary>
        Target1 = 7,
        /// <summary>Target 2, written as 2.</summary>
        Target2 = 8,
        /// <summary>No target.</summary>
        NONE = 9,
    }
}
