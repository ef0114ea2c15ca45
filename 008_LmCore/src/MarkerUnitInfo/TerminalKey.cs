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
        [TargetFunctionLimits(FunctionLimitKeys.FLK_REMOTE_INTERLOCK)]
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

        [TargetFunctionLimits(FunctionLimitKeys.FLK_GUIDELASER)]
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
        LasingOut2,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN1 MARKING START AND END IN")]
        IN1_MARKING_START_AND_END_IN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN1 MARKING RESTART IN")]
        IN1_MARKING_RESTART_IN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN1 HV START AND END IN")]
        IN1_HV_START_AND_END_IN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN1 PILOT ON IN")]
        IN1_PILOT_ON_IN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN2 GUIDE FREQ IN")]
        IN2_GUIDE_FREQ_IN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN2 HV SELECT IN")]
        IN2_HV_SELECT_IN,

        /// <summary>Control input row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("IN3 TIMING EXT3 TR IN GS")]
        IN3_TIMING_EXT3_TR_IN_GS,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN3 TIMING PO CLEAR IN")]
        IN3_TIMING_PO_CLEAR_IN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN3 TIMING METAL DETECTION IN")]
        IN3_TIMING_METAL_DETECTION_IN,

        /// <summary>Control input row of the I/O check monitor. Shown on LP-GS; other series show its _GS variant.</summary>
        [FixedEnumDisplayName("IN3 TIMING RESET IN")]
        IN3_TIMING_RESET_IN,

        /// <summary>Control input row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("IN3 TIMING RESET IN GS")]
        IN3_TIMING_RESET_IN_GS,

        /// <summary>Control input row of the I/O check monitor. Shown on LP-GS; other series show its _GS variant.</summary>
        [FixedEnumDisplayName("IN3 TIMING PO PRESET IN")]
        IN3_TIMING_PO_PRESET_IN,

        /// <summary>Control input row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("IN3 TIMING PO PRESET IN GS")]
        IN3_TIMING_PO_PRESET_IN_GS,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN1 NO LATENCY OPTION SELECT IN1")]
        IN1_NO_LATENCY_OPTION_SELECT_IN1,

        /// <summary>Control input row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("TIMING OUT3 GS")]
        TIMING_OUT3_GS,

        /// <summary>Control input row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("INPUT INSTRUCTION IN GS")]
        INPUT_INSTRUCTION_IN_GS,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("WORK PIECE PE SENSOR LP")]
        WORK_PIECE_PE_SENSOR_LP,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN LPM LOAD SHUTTER OPEN")]
        IN_LPM_LOAD_SHUTTER_OPEN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN LPM WORKING SHUTTER OPEN")]
        IN_LPM_WORKING_SHUTTER_OPEN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN LPM WINDOW SHUTTER OPEN")]
        IN_LPM_WINDOW_SHUTTER_OPEN,

        /// <summary>Control input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("IN LPM STAGE EXIST WORK PIECE SENSOR OPERATE")]
        IN_LPM_STAGE_EXIST_WORK_PIECE_SENSOR_OPERATE,

        /// <summary>Control input row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("ENTRANCE PE SENSOR GS")]
        ENTRANCE_PE_SENSOR_GS,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT SHUTTER OPERATE SIGNAL")]
        POWER_UNIT_OUT_SHUTTER_OPERATE_SIGNAL,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT PILOT ON")]
        POWER_UNIT_OUT_PILOT_ON,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT MARKING START")]
        POWER_UNIT_OUT_MARKING_START,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT GUIDE FREQ ACTIVED")]
        POWER_UNIT_OUT_GUIDE_FREQ_ACTIVED,

        /// <summary>Control output row of the I/O check monitor. Shown on LP-GS; other series show its _GS variant.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT HV OK OUT")]
        POWER_UNIT_OUT_HV_OK_OUT,

        /// <summary>Control output row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT HV OK OUT GS")]
        POWER_UNIT_OUT_HV_OK_OUT_GS,

        /// <summary>Control output row of the I/O check monitor. Shown on LP-GS; other series show its _GS variant.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT HV ON")]
        POWER_UNIT_OUT_HV_ON,

        /// <summary>Control output row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT HV ON GS")]
        POWER_UNIT_OUT_HV_ON_GS,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT INVALID SHUTTER OPERATE")]
        POWER_UNIT_OUT_INVALID_SHUTTER_OPERATE,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT ANONALY")]
        POWER_UNIT_OUT_ANONALY,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT MALF ALARM")]
        POWER_UNIT_OUT_MALF_ALARM,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT ACCUM ALARM")]
        POWER_UNIT_OUT_ACCUM_ALARM,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("POWER UNIT OUT UPS ALARM")]
        POWER_UNIT_OUT_UPS_ALARM,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("OPTION OUT BROKEN")]
        OPTION_OUT_BROKEN,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("OUTPUT OPTION ALARM")]
        OUTPUT_OPTION_ALARM,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("PART PICTURE OPTION OUT")]
        PART_PICTURE_OPTION_OUT,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("EXTENDED OUTPUT 1 ALARM")]
        EXTENDED_OUTPUT_1_ALARM,

        /// <summary>Control output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("EXTENDED OUTPUT 2 ALARM")]
        EXTENDED_OUTPUT_2_ALARM,

        /// <summary>Control output row of the I/O check monitor. Shown on LP-GS; other series show its _GS variant.</summary>
        [FixedEnumDisplayName("OUTSIDE KEY POWER")]
        OUTSIDE_KEY_POWER,

        /// <summary>Control output row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("OUTSIDE KEY POWER GS")]
        OUTSIDE_KEY_POWER_GS,

        /// <summary>I/O board input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 START")]
        E_IO1_START,

        /// <summary>I/O board input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 PILOT ON IN")]
        E_IO1_PILOT_ON_IN,

        /// <summary>I/O board input row of the I/O check monitor. One row per bit, so its display name takes the bit number.</summary>
        [FixedEnumDisplayName("E-IO SELECT {0} IN")]
        E_IO_SELECT_IN,

        /// <summary>I/O board input row of the I/O check monitor. One row per bit, so its display name takes the bit number.</summary>
        [FixedEnumDisplayName("E-IO1 GUIDE FREQ {0} IN")]
        E_IO1_GUIDE_FREQ_IN,

        /// <summary>I/O board input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 ALARM CLEAR")]
        E_IO1_ALARM_CLEAR,

        /// <summary>I/O board input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 RE START")]
        E_IO1_RE_START,

        /// <summary>I/O board input row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 EMERGENCY STOP")]
        E_IO1_EMERGENCY_STOP,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 WORKING")]
        E_IO1_WORKING,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 MARKING START CONFIRM")]
        E_IO1_MARKING_START_CONFIRM,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 END")]
        E_IO1_END,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 PROCESS START ALARM")]
        E_IO1_PROCESS_START_ALARM,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 ALARM")]
        E_IO1_ALARM,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 MAL ALARM")]
        E_IO1_MAL_ALARM,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 UPS ALARM")]
        E_IO1_UPS_ALARM,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO1 PILOT ON OUT")]
        E_IO1_PILOT_ON_OUT,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO METAL DETECT CHECK")]
        E_IO_METAL_DETECT_CHECK,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO OUTPUT START ENABLED")]
        E_IO_OUTPUT_START_ENABLED,

        /// <summary>I/O board output row of the I/O check monitor.</summary>
        [FixedEnumDisplayName("E-IO OUTPUT ALARM ACTIVED")]
        E_IO_OUTPUT_ALARM_ACTIVED,

        /// <summary>I/O board output row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("E-IO OUTPUT COUNTER PRESET COMPLETE GS")]
        E_IO_OUTPUT_COUNTER_PRESET_COMPLETE_GS,

        /// <summary>I/O board output row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("E-IO1 OUT EMERGENCY STOP ACTIVED GS")]
        E_IO1_OUT_EMERGENCY_STOP_ACTIVED_GS,

        /// <summary>I/O board output row of the I/O check monitor. Shown on series other than LP-GS.</summary>
        [FixedEnumDisplayName("E-IO OUTPUT ERROR ACTIVED GS")]
        E_IO_OUTPUT_ERROR_ACTIVED_GS,

        /// <summary>Unused terminal, never read: Its display name is shown for any terminal whose function is limited.</summary>
        [FixedEnumDisplayName("COUNTER VALUE")]
        CounterValue,

        /// <summary>Unused terminal, never read: Set while a next marking file is designated.</summary>
        [FixedEnumDisplayName("NEXT MARKING FILE")]
        NextMarkingFile,

        /// <summary>Input terminal: Watch mode link 1: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE LINK 1")]
        WatchModeLink1,

        /// <summary>Input terminal: Watch mode link 2: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE LINK 2")]
        WatchModeLink2,

        /// <summary>Input terminal: Watch mode link 3: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE LINK 3")]
        WatchModeLink3,

        /// <summary>Input terminal: Watch mode link 4: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE LINK 4")]
        WatchModeLink4,

        /// <summary>Input terminal: Watch mode link 5: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE LINK 5")]
        WatchModeLink5,

        /// <summary>Input terminal: Watch mode link 6: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE LINK 6")]
        WatchModeLink6,

        /// <summary>Input terminal: Watch mode link 7: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE LINK 7")]
        WatchModeLink7,

        /// <summary>Input terminal: Watch mode mark link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE MARK LINK")]
        WatchModeMarkLink,

        /// <summary>Input terminal: Watch mode mark delay link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE MARK DELAY LINK")]
        WatchModeMarkDelayLink,

        /// <summary>Input terminal: Watch mode jump link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE JUMP LINK")]
        WatchModeJumpLink,

        /// <summary>Input terminal: Watch mode jump delay link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE JUMP DELAY LINK")]
        WatchModeJumpDelayLink,

        /// <summary>Input terminal: Watch mode polygon mirror link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE POLYGON MIRROR LINK")]
        WatchModePolygonMirrorLink,

        /// <summary>Input terminal: Watch mode pixel link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE PIXEL LINK")]
        WatchModePixelLink,

        /// <summary>Input terminal: Watch mode special power link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE SPECIAL POWER LINK")]
        WatchModeSpecialPowerLink,

        /// <summary>Input terminal: Watch mode marking lamp link: signal being sent.</summary>
        [FixedEnumDisplayName("WATCH MODE MARKING LAMP LINK")]
        WatchModeMarkingLampLink,

        /// <summary>Input terminal: Door open.</summary>
        [FixedEnumDisplayName("OPEN DOOR")]
        OpenDoor,

        /// <summary>Input terminal: Clears the marking time log.</summary>
        [FixedEnumDisplayName("MARK TIME LOG CLR")]
        MarkTimeLogClr,

        /// <summary>Input terminal: Clears the jump time log.</summary>
        [FixedEnumDisplayName("JUMP TIME LOG CLR")]
        JumpTimeLogClr,

        /// <summary>Input terminal: External marking selection, bit 0 (phase 1).</summary>
        [FixedEnumDisplayName("EXTERNAL MARKING SELECT BIT 0")]
        ExternalMarkingSelectBit0,

        /// <summary>Input terminal: External marking selection, bit 1 (phase 2).</summary>
        [FixedEnumDisplayName("EXTERNAL MARKING SELECT BIT 1")]
        ExternalMarkingSelectBit1,

        /// <summary>Input terminal: External marking selection, bit 2 (phase 4).</summary>
        [FixedEnumDisplayName("EXTERNAL MARKING SELECT BIT 2")]
        ExternalMarkingSelectBit2,

        /// <summary>Input terminal: External marking selection, bit 3 (phase 8).</summary>
        [FixedEnumDisplayName("EXTERNAL MARKING SELECT BIT 3")]
        ExternalMarkingSelectBit3,

        /// <summary>Input terminal: External marking selection, bit 4 (phase 16).</summary>
        [FixedEnumDisplayName("EXTERNAL MARKING SELECT BIT 4")]
        ExternalMarkingSelectBit4,

        /// <summary>Input terminal: Operation marking selection, bit 0.</summary>
        [FixedEnumDisplayName("OPERATION SELECT MARKING BIT 0")]
        OperationSelectMarkingBit0,

        /// <summary>Output terminal: Error signal during marking.</summary>
        [FixedEnumDisplayName("ERROR NOTING MARK")]
        ErrorNotingMark,

        /// <summary>Output terminal: Error signal outside marking.</summary>
        [FixedEnumDisplayName("ERROR NO MARKING")]
        ErrorNoMarking,

        /// <summary>Output terminal: The laser power has dropped.</summary>
        [FixedEnumDisplayName("UNDER POWER")]
        UnderPower,

        /// <summary>Output terminal: Marking delay time "+" in operation.</summary>
        [FixedEnumDisplayName("ADD DELAY")]
        AddDelay,

        /// <summary>Output terminal: Marking delay time "-" in operation.</summary>
        [FixedEnumDisplayName("MINUS DELAY")]
        MinusDelay,

        /// <summary>Output terminal: Marking completed.</summary>
        [FixedEnumDisplayName("END OF MARKING")]
        EndOfMarking,

        /// <summary>Output terminal: Marking in progress.</summary>
        [FixedEnumDisplayName("AUTO HATCH")]
        AutoHatch,

        /// <summary>Output terminal: Accepting the marking signal.</summary>
        [FixedEnumDisplayName("MARKING ON")]
        MarkingOn,

        /// <summary>Output terminal: Marking in progress (multiple).</summary>
        [FixedEnumDisplayName("MARKING")]
        Marking,

        /// <summary>Output terminal: Accepting the work-based marking signal.</summary>
        [FixedEnumDisplayName("WORK BASE MARKING ON")]
        WorkBaseMarkingOn,

        /// <summary>Output terminal: Work-based marking in progress.</summary>
        [FixedEnumDisplayName("WORK BASE MARKING")]
        WorkBaseMarking,

        /// <summary>Output terminal: Error signal.</summary>
        [FixedEnumDisplayName("ERROR")]
        Error,

        /// <summary>Output terminal: Caution signal.</summary>
        [FixedEnumDisplayName("WARNING")]
        Warning,

        /// <summary>Output terminal: V-DOWN (slowing down) while an error is present.</summary>
        [FixedEnumDisplayName("VDOWN")]
        Vdown,

        /// <summary>Output terminal: Pointing in progress.</summary>
        [FixedEnumDisplayName("RAY POINT OUT")]
        RayPointOut,

        /// <summary>Output terminal: Footage warm-up shown.</summary>
        [FixedEnumDisplayName("WARM")]
        Warm,

        /// <summary>Output terminal: Chiller set temperature error.</summary>
        [FixedEnumDisplayName("CHILLER TEMPERATURE ERROR")]
        ChillerTemperatureError,

        /// <summary>Output terminal: Chiller duty ratio error.</summary>
        [FixedEnumDisplayName("CHILLER DUTY")]
        ChillerDuty,

        /// <summary>Output terminal: The turn-on protection device is running.</summary>
        [FixedEnumDisplayName("EXECUTE TURN ON PROTECTION DEVICE")]
        ExecuteTurnOnProtectionDevice,

        /// <summary>Output terminal: ON command.</summary>
        [FixedEnumDisplayName("ON COMMAND")]
        OnCommand,

        /// <summary>Output terminal: Laser output in progress.</summary>
        [FixedEnumDisplayName("RAY OUT")]
        RayOut,

        /// <summary>Output terminal: Error: the safety cover door was left open.</summary>
        [FixedEnumDisplayName("CLOSURE ERR COMP")]
        ClosureErrComp,

        /// <summary>Output terminal: Start-up warning.</summary>
        [FixedEnumDisplayName("START UP WARNING")]
        StartUpWarning,

        /// <summary>Output terminal: Start-up error.</summary>
        [FixedEnumDisplayName("START UP ERROR")]
        StartUpError,

        /// <summary>Output terminal: Marking file name match 1 for the file being processed.</summary>
        [FixedEnumDisplayName("TREATING MARKING FILE NAME")]
        TreatingMarkingFileName,

        /// <summary>Output terminal: Marking file name match 2 for the file being processed.</summary>
        [FixedEnumDisplayName("TREATING MARKING FILE NAME 2")]
        TreatingMarkingFileName2,

        /// <summary>Output terminal: Marking file name match 3 for the file being processed.</summary>
        [FixedEnumDisplayName("TREATING MARKING FILE NAME 3")]
        TreatingMarkingFileName3,

        /// <summary>Output terminal: Marking file name match 4 for the file being processed.</summary>
        [FixedEnumDisplayName("TREATING MARKING FILE NAME 4")]
        TreatingMarkingFileName4,

        /// <summary>Output terminal: Marking file name match 5 for the file being processed.</summary>
        [FixedEnumDisplayName("TREATING MARKING FILE NAME 5")]
        TreatingMarkingFileName5,

        /// <summary>Output terminal: Final counter check.</summary>
        [FixedEnumDisplayName("FINAL CHECK ERROR")]
        FinalCheckError
    }
}
