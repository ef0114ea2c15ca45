using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Values are explicit. LpMSZCompat alone is tied to the MSZ compatibility function-limit key.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PlatformCompatibleMode
    {
        [LocalizedEnumDisplayName( "RES_PlatformCompatibleModeNotUsedName")]
        NotUsed         = 0,
        [LocalizedEnumDisplayName( "RES_PlatformCompatibleModeLp400CompatName")]
        Lp400Compat     = 1,
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        [LocalizedEnumDisplayName("RES_PlatformCompatibleModeLpMSZCompatName")]
        LpMSZCompat     = 2,
        /// <summary>Compatibility chosen by hand (marker code 0).</summary>
        Manual = 3,
        /// <summary>Compatibility chosen by the marking data (marker code 1).</summary>
        MarkingDataSelection = 4,
        /// <summary>Compatibility detected automatically (marker code 2).</summary>
        AutomaticDetection = 5,
        /// <summary>First compatible mode, written to the marker as 1.</summary>
        First = 6,
        /// <summary>Second compatible mode, written to the marker as 2 where the marker supports it.</summary>
        Second = 7,
        /// <summary>New platform mode.</summary>
        New = 8,
        /// <summary>Mode used when the environment gives none.</summary>
        Default = 9,
        /// <summary>Mode whose packages use RTC variable groups.</summary>
        RtcVariable = 10,
        /// <summary>Mode whose packages use SPC capture groups.</summary>
        SpcCapture = 11,
        /// <summary>Version 1.x compatible mode.</summary>
        Ver1x = 12,
        /// <summary>NLM compatible mode of converted backups.</summary>
        NLM_Compatible = 13,
        /// <summary>ZLM compatible mode of converted backups.</summary>
        ZLM_Compatible = 14,
        /// <summary>Original type C mode.</summary>
        OrgTypeC = 15,
        /// <summary>Mode used by LmUtil when the setting gives none.</summary>
        NG = 16,
        /// <summary>XMF mode used by LmUtil when the setting gives none.</summary>
        Xmf = 17,
    }
}
