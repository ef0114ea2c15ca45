/*
 * Platform compatibility modes with explicit, non-contiguous codes 0, 1, 2, 8 and 12. Only the
 * first three carry localized names.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PlatformCompatibleMode
    {
        [LocalizedEnumDisplayName( "RES_PlatformCompatibleModeNotUsedName")]
        NotUsed         = 0,
        [LocalizedEnumDisplayName( "RES_PlatformCompatibleModeLp400CompatName")]
        Lp400Compat     = 1,
        /// <summary>
        /// This is the only mode also gated by a function-limit attribute.
        /// </summary>
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        [LocalizedEnumDisplayName("RES_PlatformCompatibleModeLpMSZCompatName")]
        LpMSZCompat     = 2,
        /// <summary>New platform mode.</summary>
        New = 8,
        /// <summary>Version 1.x compatible mode.</summary>
        Ver1x = 12,
    }
}
