namespace LmData.Properties {
    public partial class Resources {
        
        public static string RES_RadiationTimeName {
            get {
                return ResourceManager.GetString("RES_RadiationTimeName", resourceCulture);
            }
        }
        
        public static string RES_RangeSelectColorName {
            get {
                return ResourceManager.GetString("RES_RangeSelectColorName", resourceCulture);
            }
        }
        
        public static string RES_Rank {
            get {
                return ResourceManager.GetString("RES_Rank", resourceCulture);
            }
        }
        
        public static string RES_RankNumberSettingName {
            get {
                return ResourceManager.GetString("RES_RankNumberSettingName", resourceCulture);
            }
        }
        
        public static string RES_ReadControllerModelNameError {
            get {
                return ResourceManager.GetString("RES_ReadControllerModelNameError", resourceCulture);
            }
        }
        
        public static string RES_ReadEnvSettingFialedMessageHeader {
            get {
                return ResourceManager.GetString("RES_ReadEnvSettingFialedMessageHeader", resourceCulture);
            }
        }
        
        public static string RES_ReadExMacError {
            get {
                return ResourceManager.GetString("RES_ReadExMacError", resourceCulture);
            }
        }
        
        public static string RES_ReadHeadLotError {
            get {
                return ResourceManager.GetString("RES_ReadHeadLotError", resourceCulture);
            }
        }
        
        public static string RES_ReadHeadModelNameError {
            get {
                return ResourceManager.GetString("RES_ReadHeadModelNameError", resourceCulture);
            }
        }
        
        public static string RES_ReadHeadSerialError {
            get {
                return ResourceManager.GetString("RES_ReadHeadSerialError", resourceCulture);
            }
        }
        
        public static string RES_ReadLunitLotError {
            get {
                return ResourceManager.GetString("RES_ReadLunitLotError", resourceCulture);
            }
        }
        
        public static string RES_ReadLunitModelNameError {
            get {
                return ResourceManager.GetString("RES_ReadLunitModelNameError", resourceCulture);
            }
        }
        
        public static string RES_ReadLunitSerialError {
            get {
                return ResourceManager.GetString("RES_ReadLunitSerialError", resourceCulture);
            }
        }
        
        public static string RES_ReadMainBoardMacStatusError {
            get {
                return ResourceManager.GetString("RES_ReadMainBoardMacStatusError", resourceCulture);
            }
        }
        
        public static string RES_ReadMainLotError {
            get {
                return ResourceManager.GetString("RES_ReadMainLotError", resourceCulture);
            }
        }
        
        public static string RES_ReadMainMacError {
            get {
                return ResourceManager.GetString("RES_ReadMainMacError", resourceCulture);
            }
        }
        
        public static string RES_ReadMainSerialError {
            get {
                return ResourceManager.GetString("RES_ReadMainSerialError", resourceCulture);
            }
        }
        
        public static string RES_ReadModelTypeError {
            get {
                return ResourceManager.GetString("RES_ReadModelTypeError", resourceCulture);
            }
        }
        
        public static string RES_ReadOptionalBoardMacStatusError {
            get {
                return ResourceManager.GetString("RES_ReadOptionalBoardMacStatusError", resourceCulture);
            }
        }
        
        public static string RES_ReadSystemSettingPowerTypeError {
            get {
                return ResourceManager.GetString("RES_ReadSystemSettingPowerTypeError", resourceCulture);
            }
        }
        
        public static string RES_ReadSystemSettingPowerTypeNumberError {
            get {
                return ResourceManager.GetString("RES_ReadSystemSettingPowerTypeNumberError", resourceCulture);
            }
        }
        
        public static string RES_RebootMessage {
            get {
                return ResourceManager.GetString("RES_RebootMessage", resourceCulture);
            }
        }
        
        public static string RES_RecentFiles {
            get {
                return ResourceManager.GetString("RES_RecentFiles", resourceCulture);
            }
        }
        
        public static string RES_RecommendedValue {
            get {
                return ResourceManager.GetString("RES_RecommendedValue", resourceCulture);
            }
        }
        
        public static string RES_ReferenceButtonContent {
            get {
                return ResourceManager.GetString("RES_ReferenceButtonContent", resourceCulture);
            }
        }
        
        public static string RES_ReferenceLevel {
            get {
                return ResourceManager.GetString("RES_ReferenceLevel", resourceCulture);
            }
        }
        
        public static string RES_ReferenceZName {
            get {
                return ResourceManager.GetString("RES_ReferenceZName", resourceCulture);
            }
        }
        
        public static string RES_RefFixedVecConvertParameter {
            get {
                return ResourceManager.GetString("RES_RefFixedVecConvertParameter", resourceCulture);
            }
        }
        
        public static string RES_RefreshButtonContent {
            get {
                return ResourceManager.GetString("RES_RefreshButtonContent", resourceCulture);
            }
        }
        
        public static string RES_RefreshFrequencyName {
            get {
                return ResourceManager.GetString("RES_RefreshFrequencyName", resourceCulture);
            }
        }
        
        public static string RES_RefreshTypeName {
            get {
                return ResourceManager.GetString("RES_RefreshTypeName", resourceCulture);
            }
        }
        
        public static string RES_ReleaseEmergencyStopMsg {
            get {
                return ResourceManager.GetString("RES_ReleaseEmergencyStopMsg", resourceCulture);
            }
        }
        
        public static string RES_ReservedName {
            get {
                return ResourceManager.GetString("RES_ReservedName", resourceCulture);
            }
        }
        
        public static string RES_Reset {
            get {
                return ResourceManager.GetString("RES_Reset", resourceCulture);
            }
        }
        
        public static string RES_ResetOperationInfo {
            get {
                return ResourceManager.GetString("RES_ResetOperationInfo", resourceCulture);
            }
        }
        
        public static string RES_ResponseTimeOutName {
            get {
                return ResourceManager.GetString("RES_ResponseTimeOutName", resourceCulture);
            }
        }
        
        public static string RES_Restore {
            get {
                return ResourceManager.GetString("RES_Restore", resourceCulture);
            }
        }
        
        public static string RES_RestoreEnvSettingFialedMessageHeader {
            get {
                return ResourceManager.GetString("RES_RestoreEnvSettingFialedMessageHeader", resourceCulture);
            }
        }
        
        public static string RES_RestoreItemEtherNetIpName {
            get {
                return ResourceManager.GetString("RES_RestoreItemEtherNetIpName", resourceCulture);
            }
        }
        
        public static string RES_RestoreItemIpAddressName {
            get {
                return ResourceManager.GetString("RES_RestoreItemIpAddressName", resourceCulture);
            }
        }
        
        public static string RES_RestoreProgressConverting {
            get {
                return ResourceManager.GetString("RES_RestoreProgressConverting", resourceCulture);
            }
        }
        
        public static string RES_RestoreProgressExtracting {
            get {
                return ResourceManager.GetString("RES_RestoreProgressExtracting", resourceCulture);
            }
        }
        
        public static string RES_RestoreProgressValidating {
            get {
                return ResourceManager.GetString("RES_RestoreProgressValidating", resourceCulture);
            }
        }
        
        public static string RES_RestrictedUser {
            get {
                return ResourceManager.GetString("RES_RestrictedUser", resourceCulture);
            }
        }
        
        public static string RES_ResultFailure {
            get {
                return ResourceManager.GetString("RES_ResultFailure", resourceCulture);
            }
        }
        
        public static string RES_ResultOfSystemRestore {
            get {
                return ResourceManager.GetString("RES_ResultOfSystemRestore", resourceCulture);
            }
        }
        
        public static string RES_ResultSuccess {
            get {
                return ResourceManager.GetString("RES_ResultSuccess", resourceCulture);
            }
        }
        
        public static string RES_ReverseSolidusName {
            get {
                return ResourceManager.GetString("RES_ReverseSolidusName", resourceCulture);
            }
        }
        
        public static string RES_RowIndexes {
            get {
                return ResourceManager.GetString("RES_RowIndexes", resourceCulture);
            }
        }
        
        public static string RES_SaturationName {
            get {
                return ResourceManager.GetString("RES_SaturationName", resourceCulture);
            }
        }
        
        public static string RES_Save {
            get {
                return ResourceManager.GetString("RES_Save", resourceCulture);
            }
        }
        
        public static string RES_SaveAsLmbFile {
            get {
                return ResourceManager.GetString("RES_SaveAsLmbFile", resourceCulture);
            }
        }
        
        public static string RES_SaveAsVecFile {
            get {
                return ResourceManager.GetString("RES_SaveAsVecFile", resourceCulture);
            }
        }
        
        public static string RES_SaveAsVecFilePromptFormat {
            get {
                return ResourceManager.GetString("RES_SaveAsVecFilePromptFormat", resourceCulture);
            }
        }
        
        public static string RES_SaveBackupFile {
            get {
                return ResourceManager.GetString("RES_SaveBackupFile", resourceCulture);
            }
        }
        
        public static string RES_SaveFile {
            get {
                return ResourceManager.GetString("RES_SaveFile", resourceCulture);
            }
        }
        
        public static string RES_SaveOrder {
            get {
                return ResourceManager.GetString("RES_SaveOrder", resourceCulture);
            }
        }
        
        public static string RES_SaveToLmbFile {
            get {
                return ResourceManager.GetString("RES_SaveToLmbFile", resourceCulture);
            }
        }
        
        public static string RES_SaveToMarker {
            get {
                return ResourceManager.GetString("RES_SaveToMarker", resourceCulture);
            }
        }
        
        public static string RES_SaveToPC {
            get {
                return ResourceManager.GetString("RES_SaveToPC", resourceCulture);
            }
        }
        
        public static string RES_SaveWithSpecifiedFileNo {
            get {
                return ResourceManager.GetString("RES_SaveWithSpecifiedFileNo", resourceCulture);
            }
        }
        
        public static string RES_ScanningIntervalName {
            get {
                return ResourceManager.GetString("RES_ScanningIntervalName", resourceCulture);
            }
        }
        
        public static string RES_ScanSpeedLevelMaxPostfix {
            get {
                return ResourceManager.GetString("RES_ScanSpeedLevelMaxPostfix", resourceCulture);
            }
        }
        
        public static string RES_ScanSpeedLevelMinPostfix {
            get {
                return ResourceManager.GetString("RES_ScanSpeedLevelMinPostfix", resourceCulture);
            }
        }
        
        public static string RES_SeamlessLoopModeName {
            get {
                return ResourceManager.GetString("RES_SeamlessLoopModeName", resourceCulture);
            }
        }
        
        public static string RES_Search {
            get {
                return ResourceManager.GetString("RES_Search", resourceCulture);
            }
        }
        
        public static string RES_SearchClear {
            get {
                return ResourceManager.GetString("RES_SearchClear", resourceCulture);
            }
        }
        
        public static string RES_SearchFile {
            get {
                return ResourceManager.GetString("RES_SearchFile", resourceCulture);
            }
        }
        
        public static string RES_SearchString {
            get {
                return ResourceManager.GetString("RES_SearchString", resourceCulture);
            }
        }
        
        public static string RES_SearchTargets {
            get {
                return ResourceManager.GetString("RES_SearchTargets", resourceCulture);
            }
        }
        
        public static string RES_Select {
            get {
                return ResourceManager.GetString("RES_Select", resourceCulture);
            }
        }
        
        public static string RES_SelectAutoSettingItems {
            get {
                return ResourceManager.GetString("RES_SelectAutoSettingItems", resourceCulture);
            }
        }
        
        public static string RES_SelectBarcodeObject {
            get {
                return ResourceManager.GetString("RES_SelectBarcodeObject", resourceCulture);
            }
        }
        
        public static string RES_SelectComposite {
            get {
                return ResourceManager.GetString("RES_SelectComposite", resourceCulture);
            }
        }
        
        public static string RES_SelectedFileRowNumFormat {
            get {
                return ResourceManager.GetString("RES_SelectedFileRowNumFormat", resourceCulture);
            }
        }
        
        public static string RES_SelectFileConversionTargetModelPrompt {
            get {
                return ResourceManager.GetString("RES_SelectFileConversionTargetModelPrompt", resourceCulture);
            }
        }
        
        public static string RES_SelectGS1DataBar {
            get {
                return ResourceManager.GetString("RES_SelectGS1DataBar", resourceCulture);
            }
        }
        
        public static string RES_SelectModelType {
            get {
                return ResourceManager.GetString("RES_SelectModelType", resourceCulture);
            }
        }
        
        public static string RES_SelectModelTypeError {
            get {
                return ResourceManager.GetString("RES_SelectModelTypeError", resourceCulture);
            }
        }
        
        public static string RES_SelectPowerType {
            get {
                return ResourceManager.GetString("RES_SelectPowerType", resourceCulture);
            }
        }
        
        public static string RES_SelectPowerTypeError {
            get {
                return ResourceManager.GetString("RES_SelectPowerTypeError", resourceCulture);
            }
        }
        
        public static string RES_SelectRestoreItems {
            get {
                return ResourceManager.GetString("RES_SelectRestoreItems", resourceCulture);
            }
        }
        
        public static string RES_SelectTextTypePrompt {
            get {
                return ResourceManager.GetString("RES_SelectTextTypePrompt", resourceCulture);
            }
        }
        
        public static string RES_SelfAdjustName {
            get {
                return ResourceManager.GetString("RES_SelfAdjustName", resourceCulture);
            }
        }
        
        public static string RES_SendReceiveDate {
            get {
                return ResourceManager.GetString("RES_SendReceiveDate", resourceCulture);
            }
        }
        
        public static string RES_SendReceiveDirection {
            get {
                return ResourceManager.GetString("RES_SendReceiveDirection", resourceCulture);
            }
        }
        
        public static string RES_SerialData {
            get {
                return ResourceManager.GetString("RES_SerialData", resourceCulture);
            }
        }
        
        public static string RES_SerialNumber {
            get {
                return ResourceManager.GetString("RES_SerialNumber", resourceCulture);
            }
        }
        
        public static string RES_Series {
            get {
                return ResourceManager.GetString("RES_Series", resourceCulture);
            }
        }
        
        public static string RES_SetCurrentTime {
            get {
                return ResourceManager.GetString("RES_SetCurrentTime", resourceCulture);
            }
        }
        
        public static string RES_SetDesignedTime {
            get {
                return ResourceManager.GetString("RES_SetDesignedTime", resourceCulture);
            }
        }
        
        public static string RES_SetFixedVecConvertParameter {
            get {
                return ResourceManager.GetString("RES_SetFixedVecConvertParameter", resourceCulture);
            }
        }
        
        public static string RES_Setting {
            get {
                return ResourceManager.GetString("RES_Setting", resourceCulture);
            }
        }
        
        public static string RES_SettingApply {
            get {
                return ResourceManager.GetString("RES_SettingApply", resourceCulture);
            }
        }
        
        public static string RES_SettingDisable {
            get {
                return ResourceManager.GetString("RES_SettingDisable", resourceCulture);
            }
        }
        
        public static string RES_SettingEnable {
            get {
                return ResourceManager.GetString("RES_SettingEnable", resourceCulture);
            }
        }
        
        public static string RES_SettingPage {
            get {
                return ResourceManager.GetString("RES_SettingPage", resourceCulture);
            }
        }
        
        public static string RES_ShapeTypeName {
            get {
                return ResourceManager.GetString("RES_ShapeTypeName", resourceCulture);
            }
        }
        
        public static string RES_SharpnessName {
            get {
                return ResourceManager.GetString("RES_SharpnessName", resourceCulture);
            }
        }
        
        public static string RES_ShieldedCableCutting {
            get {
                return ResourceManager.GetString("RES_ShieldedCableCutting", resourceCulture);
            }
        }
        
        public static string RES_ShiftJIS {
            get {
                return ResourceManager.GetString("RES_ShiftJIS", resourceCulture);
            }
        }
        
        public static string RES_ShiftToCenter {
            get {
                return ResourceManager.GetString("RES_ShiftToCenter", resourceCulture);
            }
        }
        
        public static string RES_SmartLaserSetting {
            get {
                return ResourceManager.GetString("RES_SmartLaserSetting", resourceCulture);
            }
        }
        
        public static string RES_SmartSettingMode_Marking {
            get {
                return ResourceManager.GetString("RES_SmartSettingMode_Marking", resourceCulture);
            }
        }
        
        public static string RES_SmartSettingMode_Processing {
            get {
                return ResourceManager.GetString("RES_SmartSettingMode_Processing", resourceCulture);
            }
        }
        
        public static string RES_SpaceWidthName {
            get {
                return ResourceManager.GetString("RES_SpaceWidthName", resourceCulture);
            }
        }
        
        public static string RES_Sphere {
            get {
                return ResourceManager.GetString("RES_Sphere", resourceCulture);
            }
        }
        
        public static string RES_SpotAveMode {
            get {
                return ResourceManager.GetString("RES_SpotAveMode", resourceCulture);
            }
        }
        
        public static string RES_StackedBarcodeElementWidthName {
            get {
                return ResourceManager.GetString("RES_StackedBarcodeElementWidthName", resourceCulture);
            }
        }
        
        public static string RES_StackedBarcodeHorizontalQuietNarrowRatioName {
            get {
                return ResourceManager.GetString("RES_StackedBarcodeHorizontalQuietNarrowRatioName", resourceCulture);
            }
        }
        
        public static string RES_StackedBarcodeRowHeightRatioName {
            get {
                return ResourceManager.GetString("RES_StackedBarcodeRowHeightRatioName", resourceCulture);
            }
        }
        
        public static string RES_StackedBarcodeVerticalQuietNarrowRatioName {
            get {
                return ResourceManager.GetString("RES_StackedBarcodeVerticalQuietNarrowRatioName", resourceCulture);
            }
        }
        
        public static string RES_StartAngleName {
            get {
                return ResourceManager.GetString("RES_StartAngleName", resourceCulture);
            }
        }
        
        public static string RES_StartMarking {
            get {
                return ResourceManager.GetString("RES_StartMarking", resourceCulture);
            }
        }
        
        public static string RES_StartName {
            get {
                return ResourceManager.GetString("RES_StartName", resourceCulture);
            }
        }
        
        public static string RES_StartPointBarcodeName {
            get {
                return ResourceManager.GetString("RES_StartPointBarcodeName", resourceCulture);
            }
        }
        
        public static string RES_StartPointDotControllerName {
            get {
                return ResourceManager.GetString("RES_StartPointDotControllerName", resourceCulture);
            }
        }
        
        public static string RES_StartPositionXName {
            get {
                return ResourceManager.GetString("RES_StartPositionXName", resourceCulture);
            }
        }
        
        public static string RES_StartPositionYName {
            get {
                return ResourceManager.GetString("RES_StartPositionYName", resourceCulture);
            }
        }
        
        public static string RES_StartRowIndexName {
            get {
                return ResourceManager.GetString("RES_StartRowIndexName", resourceCulture);
            }
        }
        
        public static string RES_StopName {
            get {
                return ResourceManager.GetString("RES_StopName", resourceCulture);
            }
        }
        
        public static string RES_StyleNotFound {
            get {
                return ResourceManager.GetString("RES_StyleNotFound", resourceCulture);
            }
        }
        
        public static string RES_SuffixCommon {
            get {
                return ResourceManager.GetString("RES_SuffixCommon", resourceCulture);
            }
        }
        
        public static string RES_SummerTime {
            get {
                return ResourceManager.GetString("RES_SummerTime", resourceCulture);
            }
        }
        
        public static string RES_SurfaceStripping {
            get {
                return ResourceManager.GetString("RES_SurfaceStripping", resourceCulture);
            }
        }
        
        public static string RES_Sus_HighRelief {
            get {
                return ResourceManager.GetString("RES_Sus_HighRelief", resourceCulture);
            }
        }
        
        public static string RES_Sus_LowRelief {
            get {
                return ResourceManager.GetString("RES_Sus_LowRelief", resourceCulture);
            }
        }
        
        public static string RES_SwitchAtOnceToEtherNetIpName {
            get {
                return ResourceManager.GetString("RES_SwitchAtOnceToEtherNetIpName", resourceCulture);
            }
        }
        
        public static string RES_SwitchAtOnceToIoSignalName {
            get {
                return ResourceManager.GetString("RES_SwitchAtOnceToIoSignalName", resourceCulture);
            }
        }
        
        public static string RES_SwitchAtOnceToProfinetName {
            get {
                return ResourceManager.GetString("RES_SwitchAtOnceToProfinetName", resourceCulture);
            }
        }
        
        public static string RES_SystemAlarmName {
            get {
                return ResourceManager.GetString("RES_SystemAlarmName", resourceCulture);
            }
        }
        
        public static string RES_SystemBackupFileName {
            get {
                return ResourceManager.GetString("RES_SystemBackupFileName", resourceCulture);
            }
        }
        
        public static string RES_SystemInfoNotFoundError {
            get {
                return ResourceManager.GetString("RES_SystemInfoNotFoundError", resourceCulture);
            }
        }
        
        public static string RES_SystemOffset {
            get {
                return ResourceManager.GetString("RES_SystemOffset", resourceCulture);
            }
        }
        
        public static string RES_SystemReserve {
            get {
                return ResourceManager.GetString("RES_SystemReserve", resourceCulture);
            }
        }
        
        public static string RES_SystemReservePass {
            get {
                return ResourceManager.GetString("RES_SystemReservePass", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingCommandInitError {
            get {
                return ResourceManager.GetString("RES_SystemSettingCommandInitError", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingFailToConnectError {
            get {
                return ResourceManager.GetString("RES_SystemSettingFailToConnectError", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingInRemoteMode {
            get {
                return ResourceManager.GetString("RES_SystemSettingInRemoteMode", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingKeepConnectionAliveError {
            get {
                return ResourceManager.GetString("RES_SystemSettingKeepConnectionAliveError", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingLowerVersionError {
            get {
                return ResourceManager.GetString("RES_SystemSettingLowerVersionError", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingOpenUsbError {
            get {
                return ResourceManager.GetString("RES_SystemSettingOpenUsbError", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingRebootRequest {
            get {
                return ResourceManager.GetString("RES_SystemSettingRebootRequest", resourceCulture);
            }
        }
        
        public static string RES_SystemSettingUnexpectedError {
            get {
                return ResourceManager.GetString("RES_SystemSettingUnexpectedError", resourceCulture);
            }
        }
        
        public static string RES_TargetDetectionInDisable {
            get {
                return ResourceManager.GetString("RES_TargetDetectionInDisable", resourceCulture);
            }
        }
        
        public static string RES_TargetDetectionInEnable {
            get {
                return ResourceManager.GetString("RES_TargetDetectionInEnable", resourceCulture);
            }
        }
        
        public static string RES_TargetObjectNoName {
            get {
                return ResourceManager.GetString("RES_TargetObjectNoName", resourceCulture);
            }
        }
        
        public static string RES_TargetOldBackupDirectory {
            get {
                return ResourceManager.GetString("RES_TargetOldBackupDirectory", resourceCulture);
            }
        }
        
        public static string RES_TemperatureAlarmName {
            get {
                return ResourceManager.GetString("RES_TemperatureAlarmName", resourceCulture);
            }
        }
        
        public static string RES_TerminalStatusNameClose {
            get {
                return ResourceManager.GetString("RES_TerminalStatusNameClose", resourceCulture);
            }
        }
        
        public static string RES_TerminalStatusNameOpen {
            get {
                return ResourceManager.GetString("RES_TerminalStatusNameOpen", resourceCulture);
            }
        }
        
        public static string RES_TestLineSpeedName {
            get {
                return ResourceManager.GetString("RES_TestLineSpeedName", resourceCulture);
            }
        }
        
        public static string RES_TestMarking {
            get {
                return ResourceManager.GetString("RES_TestMarking", resourceCulture);
            }
        }
        
        public static string RES_Text {
            get {
                return ResourceManager.GetString("RES_Text", resourceCulture);
            }
        }
        
        public static string RES_TextLayoutProportionalName {
            get {
                return ResourceManager.GetString("RES_TextLayoutProportionalName", resourceCulture);
            }
        }
        
        public static string RES_TextRowIndexesDuplicated {
            get {
                return ResourceManager.GetString("RES_TextRowIndexesDuplicated", resourceCulture);
            }
        }
        
        public static string RES_TextShapeArcInwardByAngleName {
            get {
                return ResourceManager.GetString("RES_TextShapeArcInwardByAngleName", resourceCulture);
            }
        }
        
        public static string RES_TextShapeArcInwardByLengthName {
            get {
                return ResourceManager.GetString("RES_TextShapeArcInwardByLengthName", resourceCulture);
            }
        }
        
        public static string RES_TextShapeArcOutwardByAngleName {
            get {
                return ResourceManager.GetString("RES_TextShapeArcOutwardByAngleName", resourceCulture);
            }
        }
        
        public static string RES_TextShapeArcOutwardByLengthName {
            get {
                return ResourceManager.GetString("RES_TextShapeArcOutwardByLengthName", resourceCulture);
            }
        }
        
        public static string RES_TextTypeBasic {
            get {
                return ResourceManager.GetString("RES_TextTypeBasic", resourceCulture);
            }
        }
        
        public static string RES_TextTypeLookup {
            get {
                return ResourceManager.GetString("RES_TextTypeLookup", resourceCulture);
            }
        }
        
        public static string RES_ThreeDimensionalShapeId {
            get {
                return ResourceManager.GetString("RES_ThreeDimensionalShapeId", resourceCulture);
            }
        }
        
        public static string RES_ThreeDimensionalShapeName {
            get {
                return ResourceManager.GetString("RES_ThreeDimensionalShapeName", resourceCulture);
            }
        }
        
        public static string RES_ThreeDimensionalShapeType {
            get {
                return ResourceManager.GetString("RES_ThreeDimensionalShapeType", resourceCulture);
            }
        }
        
        public static string RES_Thumbnail {
            get {
                return ResourceManager.GetString("RES_Thumbnail", resourceCulture);
            }
        }
        
        public static string RES_TildeName {
            get {
                return ResourceManager.GetString("RES_TildeName", resourceCulture);
            }
        }
        
        public static string RES_TimeHoldControlType {
            get {
                return ResourceManager.GetString("RES_TimeHoldControlType", resourceCulture);
            }
        }
        
        public static string RES_TimeHoldControlType_Default {
            get {
                return ResourceManager.GetString("RES_TimeHoldControlType_Default", resourceCulture);
            }
        }
        
        public static string RES_TimeHoldControlType_TimeSpecified {
            get {
                return ResourceManager.GetString("RES_TimeHoldControlType_TimeSpecified", resourceCulture);
            }
        }
        
        public static string RES_TimeHoldEndTime {
            get {
                return ResourceManager.GetString("RES_TimeHoldEndTime", resourceCulture);
            }
        }
        
        public static string RES_TimeSet {
            get {
                return ResourceManager.GetString("RES_TimeSet", resourceCulture);
            }
        }
        
        public static string RES_TimeUnitName {
            get {
                return ResourceManager.GetString("RES_TimeUnitName", resourceCulture);
            }
        }
        
        public static string RES_TooLongBlockName {
            get {
                return ResourceManager.GetString("RES_TooLongBlockName", resourceCulture);
            }
        }
        
        public static string RES_TooLongLayerName {
            get {
                return ResourceManager.GetString("RES_TooLongLayerName", resourceCulture);
            }
        }
        
        public static string RES_TooLongLineTypeName {
            get {
                return ResourceManager.GetString("RES_TooLongLineTypeName", resourceCulture);
            }
        }
        
        public static string RES_TooLongStyleName {
            get {
                return ResourceManager.GetString("RES_TooLongStyleName", resourceCulture);
            }
        }
        
        public static string RES_TooManyBlocks {
            get {
                return ResourceManager.GetString("RES_TooManyBlocks", resourceCulture);
            }
        }
        
        public static string RES_TooManyLayers {
            get {
                return ResourceManager.GetString("RES_TooManyLayers", resourceCulture);
            }
        }
        
        public static string RES_TooManyLineTypes {
            get {
                return ResourceManager.GetString("RES_TooManyLineTypes", resourceCulture);
            }
        }
        
        public static string RES_TooManyStyles {
            get {
                return ResourceManager.GetString("RES_TooManyStyles", resourceCulture);
            }
        }
        
        public static string RES_TrapezoidX {
            get {
                return ResourceManager.GetString("RES_TrapezoidX", resourceCulture);
            }
        }
        
        public static string RES_TrapezoidY {
            get {
                return ResourceManager.GetString("RES_TrapezoidY", resourceCulture);
            }
        }
        
        public static string RES_TriggerModeContinuousTriggerName {
            get {
                return ResourceManager.GetString("RES_TriggerModeContinuousTriggerName", resourceCulture);
            }
        }
        
        public static string RES_TriggerModeName {
            get {
                return ResourceManager.GetString("RES_TriggerModeName", resourceCulture);
            }
        }
        
        public static string RES_TriggerModeSingleTriggerName {
            get {
                return ResourceManager.GetString("RES_TriggerModeSingleTriggerName", resourceCulture);
            }
        }
        
        public static string RES_TrueTypeEditBtnName {
            get {
                return ResourceManager.GetString("RES_TrueTypeEditBtnName", resourceCulture);
            }
        }
        
        public static string RES_TrueTypeIsEditingName {
            get {
                return ResourceManager.GetString("RES_TrueTypeIsEditingName", resourceCulture);
            }
        }
        
        public static string RES_TsvFileName {
            get {
                return ResourceManager.GetString("RES_TsvFileName", resourceCulture);
            }
        }
        
        public static string RES_TsvOutputDescription {
            get {
                return ResourceManager.GetString("RES_TsvOutputDescription", resourceCulture);
            }
        }
        
        public static string RES_TurnLeftName {
            get {
                return ResourceManager.GetString("RES_TurnLeftName", resourceCulture);
            }
        }
        
        public static string RES_TurnRightName {
            get {
                return ResourceManager.GetString("RES_TurnRightName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeModuleFillPitchName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeModuleFillPitchName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillCat {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillCat", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillLightModuleName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillLightModuleName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillNoneName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillNoneName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillPattern1Name {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillPattern1Name", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillPattern2Name {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillPattern2Name", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillPattern3Name {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillPattern3Name", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillPitchHorizontalName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillPitchHorizontalName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillPitchVerticalName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillPitchVerticalName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneFillTypeName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneFillTypeName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneModuleFillLinesName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneModuleFillLinesName", resourceCulture);
            }
        }
        
        public static string RES_TwoDimCodeQuietZoneSizeAutoName {
            get {
                return ResourceManager.GetString("RES_TwoDimCodeQuietZoneSizeAutoName", resourceCulture);
            }
        }
    }
}
