using LmCore.MarkingData;
using LmCore.Utility;
using ResourceKeys = LmData.Properties.Constants;
using System.ComponentModel;

namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// コントロールプレートの端子を表す定数値を保持します。
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum TerminalKey : int {

        /// <summary>
        /// Zero is the default of any TerminalKey field, so an unset value reads as Reserved. Later
        /// members take consecutive values from here, and inserting one renumbers everything after
        /// it.
        /// </summary>
        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameReserve), true)]
        Reserved = 0,

        /// <summary>
        /// The boolean is true wherever the name comes from a ResourceKeys entry, and false or
        /// omitted where the text is literal. Keep that pairing for new members.
        /// </summary>
        [FixedEnumDisplayName("24V OUT", false)]
        Vout_24,

        [FixedEnumDisplayName("IN COM. 1")]
        IN_COM,

        [FixedEnumDisplayName("0V OUT")]
        Vout_0,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameRemoteIn), true)]
        RemoteIn,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameTriggerIn), true)]
        TrigIn,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameLaserSupplyIn), true)]
        LaserSupplyIn,

        [FixedEnumDisplayName("LASER STOP 1 IN")]
        LaserStop1,

        [FixedEnumDisplayName("LASER STOP 2 IN")]
        LaserStop2,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameShutterIn), true)]
        ShutterA,

        [FixedEnumDisplayName("SHUTTER ENABLE IN")]
        ShutterB,

        [FixedEnumDisplayName("OUT COM. 1")]
        OUT_COM,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameAlarmResetIn), true)]
        AlarmReset,

        [FixedEnumDisplayName("INTERLOCK 1 (+)")]
        InterLock1In_Plus,

        [FixedEnumDisplayName("INTERLOCK 1 (-)")]
        InterLock1In_Minus,

        [FixedEnumDisplayName("INTERLOCK 2 (+)")]
        InterLock2In_Plus,

        [FixedEnumDisplayName("INTERLOCK 2 (-)")]
        InterLock2In_Minus,

        /// <summary>
        /// One of three terminals tagged with a function limit key. The others are Guide and
        /// MaintenanceOut.
        /// </summary>
        [TargetFunctionLimits(FunctionLimitKeys.InterlockInputIsUsed)]
        [FixedEnumDisplayName("REMOTE INTERLOCK IN")]
        Remote_InterLockIn,

        [FixedEnumDisplayName("N. C.")]
        NC,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameSetIn), true)]
        SetIn,

        /// <summary>
        /// This text is a composite format string, so {0} must be filled before display or the
        /// braces show as written.
        /// </summary>
        [FixedEnumDisplayName("D{0} IN")]
        DataIn,

        /// <summary>
        /// Also a format string, like DataIn, so {0} needs a value.
        /// </summary>
        [FixedEnumDisplayName("SELECT {0} IN")]
        SelectIn,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameTimeHoldIn), true)]
        TimeHold,

        [TargetFunctionLimits(FunctionLimitKeys.GuideIsUsed)]
        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameGuideIn), true)]
        Guide,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameTimingIn), true)]
        TimingIn,

        [FixedEnumDisplayName("REMOTE OUT")]
        RemoteOut,

        [FixedEnumDisplayName("READY OUT")]
        ReadyOut,

        [FixedEnumDisplayName("LASER STANDBY OUT")]
        LaserStandbyOut,

        [FixedEnumDisplayName("SYSTEM STANDBY OUT")]
        SystemStandbyOut,

        [FixedEnumDisplayName("PROCESSING OUT")]
        MarkingOut,

        [FixedEnumDisplayName("PROCESSING END OUT")]
        MarkendOut,

        [FixedEnumDisplayName("SHUTTER OPEN 1 OUT")]
        ShutterOut1,

        [FixedEnumDisplayName("SHUTTER OPEN 2 OUT")]
        ShutterOut2,

        [TargetFunctionLimits(FunctionLimitKeys.MaintenanceOutIsUsed)]
        [FixedEnumDisplayName("MAINTENANCE OUT")]
        MaintenanceOut,

        [FixedEnumDisplayName("WARNING OUT")]
        WarningOut,

        [FixedEnumDisplayName("ALARM OUT")]
        AlarmOut,

        [FixedEnumDisplayName("PROCESSING FAIL OUT")]
        MarkErrOut,

        [FixedEnumDisplayName("SET OK OUT")]
        SetOkOut,

        [FixedEnumDisplayName("DATE GAP OUT")]
        DateGapOut,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameCountEndA), true)]
        Cend0Out,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameCountEndB), true)]
        Cend1Out,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameCountEndC), true)]
        Cend2Out,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameCountEndD), true)]
        Cend3Out,

        [FixedEnumDisplayName("CHECK OK OUT")]
        CheckOk,

        [FixedEnumDisplayName("CHECK NG OUT")]
        CheckNg,

        [FixedEnumDisplayName("INTERLOCK 1 MONITOR")]
        InterLock1_Monitor,

        [FixedEnumDisplayName("INTERLOCK 1 MONITOR COM.")]
        InterLock1_Monitor_Common,

        [FixedEnumDisplayName("INTERLOCK 2 MONITOR")]
        InterLock2_Monitor,

        [FixedEnumDisplayName("INTERLOCK 2 MONITOR COM.")]
        InterLock2_Monitor_Common,

        [FixedEnumDisplayName("TIMING WAIT OUT")]
        TimingWait,

        [FixedEnumDisplayName("SCRIPTING OUT")]
        ScriptingOut,

        /// <summary>
        /// LasingOut2 has the same display text, so the text alone cannot identify the member.
        /// </summary>
        [FixedEnumDisplayName("LASING OUT")]
        LasingOut1,

        [FixedEnumDisplayName("IN COM. 2")]
        InCom2,

        [FixedEnumDisplayName("OUT COM. 2")]
        OutCom2,

        [FixedEnumDisplayName("INTERLOCK MONITOR")]
        InterlockMonitorSeries,

        [FixedEnumDisplayName("ENCODER A IN")]
        EncoderAIn,

        [FixedEnumDisplayName("ENCODER B IN")]
        EncoderBIn,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameTargetDetectionIn), true)]
        TargetDetectionIn,

        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameLaserStopIn), true)]
        LaserStop1In,

        /// <summary>
        /// Shares its resource key with LaserStop1In, so both show the same name. These two are
        /// separate members from LaserStop1 and LaserStop2.
        /// </summary>
        [FixedEnumDisplayName(nameof(ResourceKeys.TerminalNameLaserStopIn), true)]
        LaserStop2In,

        [FixedEnumDisplayName("SHUTTER CLOSE 1 OUT")]
        ShutterCloseOut1,

        [FixedEnumDisplayName("SHUTTER CLOSE 2 OUT")]
        ShutterCloseOut2,

        //ここからFLマニュアルのIO端子一覧(制御フロー)
        [FixedEnumDisplayName("DATA WAIT OUT")]
        DataWaitOut,

        /// <summary>
        /// Separate from ShutterOut1 and ShutterOut2, although the texts are close.
        /// </summary>
        [FixedEnumDisplayName("SHUTTER OPEN OUT")]
        ShutterOpenOut,

        [FixedEnumDisplayName("LASER SUPPLY OUT")]
        LaserSupplyOut,

        [FixedEnumDisplayName("LASING OUT")]
        LasingOut2
    }
}
