namespace LmData.Properties {
    public partial class Resources {
        
        public static string RES_AlarmStateSignalAlarmWithSignal {
            get {
                return ResourceManager.GetString("RES_AlarmStateSignalAlarmWithSignal", resourceCulture);
            }
        }
        
        public static string RES_AlarmStateSignalAlarmWithoutSignal {
            get {
                return ResourceManager.GetString("RES_AlarmStateSignalAlarmWithoutSignal", resourceCulture);
            }
        }
        
        public static string RES_AutoScrapCounterResetContinuousCount {
            get {
                return ResourceManager.GetString("RES_AutoScrapCounterResetContinuousCount", resourceCulture);
            }
        }
        
        public static string RES_AutoScrapCounterResetSingleCount {
            get {
                return ResourceManager.GetString("RES_AutoScrapCounterResetSingleCount", resourceCulture);
            }
        }
        
        public static string RES_AutoScrapDisable {
            get {
                return ResourceManager.GetString("RES_AutoScrapDisable", resourceCulture);
            }
        }
        
        public static string RES_AutoScrapToleranceDisable {
            get {
                return ResourceManager.GetString("RES_AutoScrapToleranceDisable", resourceCulture);
            }
        }
        
        public static string RES_AutoScrapToleranceEnable {
            get {
                return ResourceManager.GetString("RES_AutoScrapToleranceEnable", resourceCulture);
            }
        }
        
        public static string RES_CodeReadAfterMarking {
            get {
                return ResourceManager.GetString("RES_CodeReadAfterMarking", resourceCulture);
            }
        }
        
        public static string RES_CodeReadBeforeMarking {
            get {
                return ResourceManager.GetString("RES_CodeReadBeforeMarking", resourceCulture);
            }
        }
        
        public static string RES_CodeReadDisable {
            get {
                return ResourceManager.GetString("RES_CodeReadDisable", resourceCulture);
            }
        }
        
        public static string RES_ControlTypeHigh {
            get {
                return ResourceManager.GetString("RES_ControlTypeHigh", resourceCulture);
            }
        }
        
        public static string RES_ControlTypeLow {
            get {
                return ResourceManager.GetString("RES_ControlTypeLow", resourceCulture);
            }
        }
        
        public static string RES_CounterReleaseMethodOutputSignalForAnyAmountOfTime {
            get {
                return ResourceManager.GetString("RES_CounterReleaseMethodOutputSignalForAnyAmountOfTime", resourceCulture);
            }
        }
        
        public static string RES_CounterReleaseMethodOutputSignalUntilReset {
            get {
                return ResourceManager.GetString("RES_CounterReleaseMethodOutputSignalUntilReset", resourceCulture);
            }
        }
        
        public static string RES_DipSwitch1 {
            get {
                return ResourceManager.GetString("RES_DipSwitch1", resourceCulture);
            }
        }
        
        public static string RES_DipSwitch2 {
            get {
                return ResourceManager.GetString("RES_DipSwitch2", resourceCulture);
            }
        }
        
        public static string RES_DipSwitch3 {
            get {
                return ResourceManager.GetString("RES_DipSwitch3", resourceCulture);
            }
        }
        
        public static string RES_DipSwitch4 {
            get {
                return ResourceManager.GetString("RES_DipSwitch4", resourceCulture);
            }
        }
        
        public static string RES_DipSwitchInfo {
            get {
                return ResourceManager.GetString("RES_DipSwitchInfo", resourceCulture);
            }
        }
        
        public static string RES_FieldDirectionReverseDirection {
            get {
                return ResourceManager.GetString("RES_FieldDirectionReverseDirection", resourceCulture);
            }
        }
        
        public static string RES_FieldDirectionWorkMovementDirection {
            get {
                return ResourceManager.GetString("RES_FieldDirectionWorkMovementDirection", resourceCulture);
            }
        }
        
        public static string RES_FlyingDelayTimeJudgmentOptionsLong {
            get {
                return ResourceManager.GetString("RES_FlyingDelayTimeJudgmentOptionsLong", resourceCulture);
            }
        }
        
        public static string RES_FlyingDelayTimeJudgmentOptionsShort {
            get {
                return ResourceManager.GetString("RES_FlyingDelayTimeJudgmentOptionsShort", resourceCulture);
            }
        }
        
        public static string RES_FlyingDelayTimeOptionsFixed {
            get {
                return ResourceManager.GetString("RES_FlyingDelayTimeOptionsFixed", resourceCulture);
            }
        }
        
        public static string RES_FlyingDelayTimeOptionsSensorSignalInterval {
            get {
                return ResourceManager.GetString("RES_FlyingDelayTimeOptionsSensorSignalInterval", resourceCulture);
            }
        }
        
        public static string RES_FlyingSignalOptionsEncoderSignal {
            get {
                return ResourceManager.GetString("RES_FlyingSignalOptionsEncoderSignal", resourceCulture);
            }
        }
        
        public static string RES_FlyingSignalOptionsSensorSignal {
            get {
                return ResourceManager.GetString("RES_FlyingSignalOptionsSensorSignal", resourceCulture);
            }
        }
        
        public static string RES_FlyingTargetWorkIntervalAcqOptionsAcquireBeforeEachWork {
            get {
                return ResourceManager.GetString("RES_FlyingTargetWorkIntervalAcqOptionsAcquireBeforeEachWork", resourceCulture);
            }
        }
        
        public static string RES_FlyingTargetWorkIntervalAcqOptionsAcquireBeforeFirstWork {
            get {
                return ResourceManager.GetString("RES_FlyingTargetWorkIntervalAcqOptionsAcquireBeforeFirstWork", resourceCulture);
            }
        }
        
        public static string RES_HeadSizeDataSize {
            get {
                return ResourceManager.GetString("RES_HeadSizeDataSize", resourceCulture);
            }
        }
        
        public static string RES_HeadSizeTargetHeight {
            get {
                return ResourceManager.GetString("RES_HeadSizeTargetHeight", resourceCulture);
            }
        }
        
        public static string RES_PDF417AutoRowsSettingExp {
            get {
                return ResourceManager.GetString("RES_PDF417AutoRowsSettingExp", resourceCulture);
            }
        }
        
        public static string RES_PDF417ColumnsExp {
            get {
                return ResourceManager.GetString("RES_PDF417ColumnsExp", resourceCulture);
            }
        }
        
        public static string RES_PDF417EcLevelValueExp {
            get {
                return ResourceManager.GetString("RES_PDF417EcLevelValueExp", resourceCulture);
            }
        }
        
        public static string RES_PDF417ModeExp {
            get {
                return ResourceManager.GetString("RES_PDF417ModeExp", resourceCulture);
            }
        }
        
        public static string RES_PDF417RowsExp {
            get {
                return ResourceManager.GetString("RES_PDF417RowsExp", resourceCulture);
            }
        }
        
        public static string RES_Processing {
            get {
                return ResourceManager.GetString("RES_Processing", resourceCulture);
            }
        }
        
        public static string RES_RS232CAutoResetDisable {
            get {
                return ResourceManager.GetString("RES_RS232CAutoResetDisable", resourceCulture);
            }
        }
        
        public static string RES_RS232CAutoResetEnable {
            get {
                return ResourceManager.GetString("RES_RS232CAutoResetEnable", resourceCulture);
            }
        }
        
        public static string RES_Receiving {
            get {
                return ResourceManager.GetString("RES_Receiving", resourceCulture);
            }
        }
        
        public static string RES_SignalAAMarkError6Name {
            get {
                return ResourceManager.GetString("RES_SignalAAMarkError6Name", resourceCulture);
            }
        }
        
        public static string RES_SignalAAlarmName {
            get {
                return ResourceManager.GetString("RES_SignalAAlarmName", resourceCulture);
            }
        }
        
        public static string RES_SignalAUTON_GClearName {
            get {
                return ResourceManager.GetString("RES_SignalAUTON_GClearName", resourceCulture);
            }
        }
        
        public static string RES_SignalBCResultWarning1Name {
            get {
                return ResourceManager.GetString("RES_SignalBCResultWarning1Name", resourceCulture);
            }
        }
        
        public static string RES_SignalBModeSeparateName {
            get {
                return ResourceManager.GetString("RES_SignalBModeSeparateName", resourceCulture);
            }
        }
        
        public static string RES_SignalBNextStopName {
            get {
                return ResourceManager.GetString("RES_SignalBNextStopName", resourceCulture);
            }
        }
        
        public static string RES_SignalBPLC1Name {
            get {
                return ResourceManager.GetString("RES_SignalBPLC1Name", resourceCulture);
            }
        }
        
        public static string RES_SignalBandICounterFinishName {
            get {
                return ResourceManager.GetString("RES_SignalBandICounterFinishName", resourceCulture);
            }
        }
        
        public static string RES_SignalCCResultWarning2Name {
            get {
                return ResourceManager.GetString("RES_SignalCCResultWarning2Name", resourceCulture);
            }
        }
        
        public static string RES_SignalCPLC2Name {
            get {
                return ResourceManager.GetString("RES_SignalCPLC2Name", resourceCulture);
            }
        }
        
        public static string RES_SignalCReady {
            get {
                return ResourceManager.GetString("RES_SignalCReady", resourceCulture);
            }
        }
        
        public static string RES_SignalCheckSumCollateResultName {
            get {
                return ResourceManager.GetString("RES_SignalCheckSumCollateResultName", resourceCulture);
            }
        }
        
        public static string RES_SignalDCResultWarning3Name {
            get {
                return ResourceManager.GetString("RES_SignalDCResultWarning3Name", resourceCulture);
            }
        }
        
        public static string RES_SignalDPLC3Name {
            get {
                return ResourceManager.GetString("RES_SignalDPLC3Name", resourceCulture);
            }
        }
        
        public static string RES_SignalDTimeHoldName {
            get {
                return ResourceManager.GetString("RES_SignalDTimeHoldName", resourceCulture);
            }
        }
        
        public static string RES_SignalECResultWarning4Name {
            get {
                return ResourceManager.GetString("RES_SignalECResultWarning4Name", resourceCulture);
            }
        }
        
        public static string RES_SignalEFileReadName {
            get {
                return ResourceManager.GetString("RES_SignalEFileReadName", resourceCulture);
            }
        }
        
        public static string RES_SignalEJobModeFinishName {
            get {
                return ResourceManager.GetString("RES_SignalEJobModeFinishName", resourceCulture);
            }
        }
        
        public static string RES_SignalEPLC4Name {
            get {
                return ResourceManager.GetString("RES_SignalEPLC4Name", resourceCulture);
            }
        }
        
        public static string RES_SignalFCResultWarning5Name {
            get {
                return ResourceManager.GetString("RES_SignalFCResultWarning5Name", resourceCulture);
            }
        }
        
        public static string RES_SignalFCheckSumCollateResultName {
            get {
                return ResourceManager.GetString("RES_SignalFCheckSumCollateResultName", resourceCulture);
            }
        }
        
        public static string RES_SignalFMarking {
            get {
                return ResourceManager.GetString("RES_SignalFMarking", resourceCulture);
            }
        }
        
        public static string RES_SignalFPLC5Name {
            get {
                return ResourceManager.GetString("RES_SignalFPLC5Name", resourceCulture);
            }
        }
        
        public static string RES_SignalGCResultWarning6Name {
            get {
                return ResourceManager.GetString("RES_SignalGCResultWarning6Name", resourceCulture);
            }
        }
        
        public static string RES_SignalGComparisonResult {
            get {
                return ResourceManager.GetString("RES_SignalGComparisonResult", resourceCulture);
            }
        }
        
        public static string RES_SignalGPLC6Name {
            get {
                return ResourceManager.GetString("RES_SignalGPLC6Name", resourceCulture);
            }
        }
        
        public static string RES_SignalHCounterResetName {
            get {
                return ResourceManager.GetString("RES_SignalHCounterResetName", resourceCulture);
            }
        }
        
        public static string RES_SignalHPLC7Name {
            get {
                return ResourceManager.GetString("RES_SignalHPLC7Name", resourceCulture);
            }
        }
        
        public static string RES_SignalIBaseBandInputName {
            get {
                return ResourceManager.GetString("RES_SignalIBaseBandInputName", resourceCulture);
            }
        }
        
        public static string RES_SignalIPLC8Name {
            get {
                return ResourceManager.GetString("RES_SignalIPLC8Name", resourceCulture);
            }
        }
        
        public static string RES_SignalISpoolingStatusName {
            get {
                return ResourceManager.GetString("RES_SignalISpoolingStatusName", resourceCulture);
            }
        }
        
        public static string RES_SignalJEndXYReturnName {
            get {
                return ResourceManager.GetString("RES_SignalJEndXYReturnName", resourceCulture);
            }
        }
        
        public static string RES_SignalJPLC9Name {
            get {
                return ResourceManager.GetString("RES_SignalJPLC9Name", resourceCulture);
            }
        }
        
        public static string RES_SignalJSpoolingFlagName {
            get {
                return ResourceManager.GetString("RES_SignalJSpoolingFlagName", resourceCulture);
            }
        }
        
        public static string RES_SignalKPLC10Name {
            get {
                return ResourceManager.GetString("RES_SignalKPLC10Name", resourceCulture);
            }
        }
        
        public static string RES_SignalKReadingIntervalNotificationName {
            get {
                return ResourceManager.GetString("RES_SignalKReadingIntervalNotificationName", resourceCulture);
            }
        }
        
        public static string RES_SignalKXYStageReadyName {
            get {
                return ResourceManager.GetString("RES_SignalKXYStageReadyName", resourceCulture);
            }
        }
        
        public static string RES_SignalLMarkingExtensionName {
            get {
                return ResourceManager.GetString("RES_SignalLMarkingExtensionName", resourceCulture);
            }
        }
        
        public static string RES_SignalLPostProcessingEndName {
            get {
                return ResourceManager.GetString("RES_SignalLPostProcessingEndName", resourceCulture);
            }
        }
        
        public static string RES_SignalLStyleError1Name {
            get {
                return ResourceManager.GetString("RES_SignalLStyleError1Name", resourceCulture);
            }
        }
        
        public static string RES_SignalMImageProcessEndName {
            get {
                return ResourceManager.GetString("RES_SignalMImageProcessEndName", resourceCulture);
            }
        }
        
        public static string RES_SignalMStyleError2Name {
            get {
                return ResourceManager.GetString("RES_SignalMStyleError2Name", resourceCulture);
            }
        }
        
        public static string RES_SignalMWorkDetectionName {
            get {
                return ResourceManager.GetString("RES_SignalMWorkDetectionName", resourceCulture);
            }
        }
        
        public static string RES_SignalNAlignmentDischargeRequestName {
            get {
                return ResourceManager.GetString("RES_SignalNAlignmentDischargeRequestName", resourceCulture);
            }
        }
        
        public static string RES_SignalNReadingReadyNotificationName {
            get {
                return ResourceManager.GetString("RES_SignalNReadingReadyNotificationName", resourceCulture);
            }
        }
        
        public static string RES_SignalNStyleError3Name {
            get {
                return ResourceManager.GetString("RES_SignalNStyleError3Name", resourceCulture);
            }
        }
        
        public static string RES_SignalOBusyName {
            get {
                return ResourceManager.GetString("RES_SignalOBusyName", resourceCulture);
            }
        }
        
        public static string RES_SignalONoChargeName {
            get {
                return ResourceManager.GetString("RES_SignalONoChargeName", resourceCulture);
            }
        }
        
        public static string RES_SignalOStyleError4Name {
            get {
                return ResourceManager.GetString("RES_SignalOStyleError4Name", resourceCulture);
            }
        }
        
        public static string RES_SignalPAllowHeadDataSwitching {
            get {
                return ResourceManager.GetString("RES_SignalPAllowHeadDataSwitching", resourceCulture);
            }
        }
        
        public static string RES_SignalPStyleError5Name {
            get {
                return ResourceManager.GetString("RES_SignalPStyleError5Name", resourceCulture);
            }
        }
        
        public static string RES_SignalQSFaultName {
            get {
                return ResourceManager.GetString("RES_SignalQSFaultName", resourceCulture);
            }
        }
        
        public static string RES_SignalQStyleError6Name {
            get {
                return ResourceManager.GetString("RES_SignalQStyleError6Name", resourceCulture);
            }
        }
        
        public static string RES_SignalR2DReadWarning1Name {
            get {
                return ResourceManager.GetString("RES_SignalR2DReadWarning1Name", resourceCulture);
            }
        }
        
        public static string RES_SignalRRunStartName {
            get {
                return ResourceManager.GetString("RES_SignalRRunStartName", resourceCulture);
            }
        }
        
        public static string RES_SignalS2DReadWarning2Name {
            get {
                return ResourceManager.GetString("RES_SignalS2DReadWarning2Name", resourceCulture);
            }
        }
        
        public static string RES_SignalSStyleReadEndName {
            get {
                return ResourceManager.GetString("RES_SignalSStyleReadEndName", resourceCulture);
            }
        }
        
        public static string RES_SignalT2DReadWarning3Name {
            get {
                return ResourceManager.GetString("RES_SignalT2DReadWarning3Name", resourceCulture);
            }
        }
        
        public static string RES_SignalTCounterFinishName {
            get {
                return ResourceManager.GetString("RES_SignalTCounterFinishName", resourceCulture);
            }
        }
        
        public static string RES_SignalTeachingError1Name {
            get {
                return ResourceManager.GetString("RES_SignalTeachingError1Name", resourceCulture);
            }
        }
        
        public static string RES_SignalTeachingError2Name {
            get {
                return ResourceManager.GetString("RES_SignalTeachingError2Name", resourceCulture);
            }
        }
        
        public static string RES_SignalTeachingError3Name {
            get {
                return ResourceManager.GetString("RES_SignalTeachingError3Name", resourceCulture);
            }
        }
        
        public static string RES_SignalTeachingError4Name {
            get {
                return ResourceManager.GetString("RES_SignalTeachingError4Name", resourceCulture);
            }
        }
        
        public static string RES_SignalTeachingError5Name {
            get {
                return ResourceManager.GetString("RES_SignalTeachingError5Name", resourceCulture);
            }
        }
        
        public static string RES_SignalTeachingWarning1Name {
            get {
                return ResourceManager.GetString("RES_SignalTeachingWarning1Name", resourceCulture);
            }
        }
        
        public static string RES_SignalTeachingWarning2Name {
            get {
                return ResourceManager.GetString("RES_SignalTeachingWarning2Name", resourceCulture);
            }
        }
        
        public static string RES_SignalU2DReadWarning4Name {
            get {
                return ResourceManager.GetString("RES_SignalU2DReadWarning4Name", resourceCulture);
            }
        }
        
        public static string RES_SignalUCounterLimitName {
            get {
                return ResourceManager.GetString("RES_SignalUCounterLimitName", resourceCulture);
            }
        }
        
        public static string RES_SignalV2DReadWarning5Name {
            get {
                return ResourceManager.GetString("RES_SignalV2DReadWarning5Name", resourceCulture);
            }
        }
        
        public static string RES_SignalVMarkError1Name {
            get {
                return ResourceManager.GetString("RES_SignalVMarkError1Name", resourceCulture);
            }
        }
        
        public static string RES_SignalW2DReadFinishName {
            get {
                return ResourceManager.GetString("RES_SignalW2DReadFinishName", resourceCulture);
            }
        }
        
        public static string RES_SignalWMarkError2Name {
            get {
                return ResourceManager.GetString("RES_SignalWMarkError2Name", resourceCulture);
            }
        }
        
        public static string RES_SignalXMarkError3Name {
            get {
                return ResourceManager.GetString("RES_SignalXMarkError3Name", resourceCulture);
            }
        }
        
        public static string RES_SignalYMarkError4Name {
            get {
                return ResourceManager.GetString("RES_SignalYMarkError4Name", resourceCulture);
            }
        }
        
        public static string RES_SignalZMarkError5Name {
            get {
                return ResourceManager.GetString("RES_SignalZMarkError5Name", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingConfirmWriteData {
            get {
                return ResourceManager.GetString("RES_SystemSettingConfirmWriteData", resourceCulture);
            }
        }
        
        public static string RES_TapDelayControl {
            get {
                return ResourceManager.GetString("RES_TapDelayControl", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneSizeSpecifyName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneSizeSpecifyName", resourceCulture);
            }
        }
        
        public static string RES_WaitingReceive {
            get {
                return ResourceManager.GetString("RES_WaitingReceive", resourceCulture);
            }
        }
        
        public static string RES_WaitingSend {
            get {
                return ResourceManager.GetString("RES_WaitingSend", resourceCulture);
            }
        }
    }
}
