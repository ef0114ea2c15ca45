namespace LmData.Properties {
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスによって ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    public partial class Resources {
        
        /// <summary>
        ///   RES_MainProductLotName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MainProductLotName {
            get {
                return ResourceManager.GetString("RES_MainProductLotName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MainProductSerialName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MainProductSerialName {
            get {
                return ResourceManager.GetString("RES_MainProductSerialName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MaintenanceAnnouncementHeader に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MaintenanceAnnouncementHeader {
            get {
                return ResourceManager.GetString("RES_MaintenanceAnnouncementHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MaintenanceItemHeader に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MaintenanceItemHeader {
            get {
                return ResourceManager.GetString("RES_MaintenanceItemHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MaintenanceLastMtncHeader に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MaintenanceLastMtncHeader {
            get {
                return ResourceManager.GetString("RES_MaintenanceLastMtncHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MaintenanceNextMtncHeader に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MaintenanceNextMtncHeader {
            get {
                return ResourceManager.GetString("RES_MaintenanceNextMtncHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MaintenancePage に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MaintenancePage {
            get {
                return ResourceManager.GetString("RES_MaintenancePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MainVersionName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MainVersionName {
            get {
                return ResourceManager.GetString("RES_MainVersionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ManualCorrection に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ManualCorrection {
            get {
                return ResourceManager.GetString("RES_ManualCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ManualDispName_NaviOperation に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ManualDispName_NaviOperation {
            get {
                return ResourceManager.GetString("RES_ManualDispName_NaviOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ManualRefreshName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ManualRefreshName {
            get {
                return ResourceManager.GetString("RES_ManualRefreshName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkerFileName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkerFileName {
            get {
                return ResourceManager.GetString("RES_MarkerFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkerName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkerName {
            get {
                return ResourceManager.GetString("RES_MarkerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkerNameSet に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkerNameSet {
            get {
                return ResourceManager.GetString("RES_MarkerNameSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkerSelectDialog に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkerSelectDialog {
            get {
                return ResourceManager.GetString("RES_MarkerSelectDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkerStatus に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkerStatus {
            get {
                return ResourceManager.GetString("RES_MarkerStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingDataViewer に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingDataViewer {
            get {
                return ResourceManager.GetString("RES_MarkingDataViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingDistortionCalibCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingDistortionCalibCat {
            get {
                return ResourceManager.GetString("RES_MarkingDistortionCalibCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyBaseLaserPower に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyBaseLaserPower {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyBaseLaserPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyCheckLaserPower に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyCheckLaserPower {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyCheckLaserPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyMeasurementCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyMeasurementCat {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyMeasurementCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergySettingCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergySettingCat {
            get {
                return ResourceManager.GetString("RES_MarkingEnergySettingCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyThreshold に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyThreshold {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyThresholdBothEnum に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyThresholdBothEnum {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyThresholdBothEnum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyThresholdDisabledEnum に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyThresholdDisabledEnum {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyThresholdDisabledEnum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyThresholdMax に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyThresholdMax {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyThresholdMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyThresholdMaxEnum に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyThresholdMaxEnum {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyThresholdMaxEnum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyThresholdMin に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyThresholdMin {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyThresholdMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingEnergyThresholdMinEnum に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingEnergyThresholdMinEnum {
            get {
                return ResourceManager.GetString("RES_MarkingEnergyThresholdMinEnum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingFile に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingFile {
            get {
                return ResourceManager.GetString("RES_MarkingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingImage に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingImage {
            get {
                return ResourceManager.GetString("RES_MarkingImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingImageViewCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingImageViewCat {
            get {
                return ResourceManager.GetString("RES_MarkingImageViewCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingLayoutLineColorName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingLayoutLineColorName {
            get {
                return ResourceManager.GetString("RES_MarkingLayoutLineColorName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingObjectNumberChangeInfoFormat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingObjectNumberChangeInfoFormat {
            get {
                return ResourceManager.GetString("RES_MarkingObjectNumberChangeInfoFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingObjectWithNotClosedFigure に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingObjectWithNotClosedFigure {
            get {
                return ResourceManager.GetString("RES_MarkingObjectWithNotClosedFigure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingOperation に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingOperation {
            get {
                return ResourceManager.GetString("RES_MarkingOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingPositionCalibCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingPositionCalibCat {
            get {
                return ResourceManager.GetString("RES_MarkingPositionCalibCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingPositionX に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingPositionX {
            get {
                return ResourceManager.GetString("RES_MarkingPositionX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingPositionY に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingPositionY {
            get {
                return ResourceManager.GetString("RES_MarkingPositionY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingStartButtonContent に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingStartButtonContent {
            get {
                return ResourceManager.GetString("RES_MarkingStartButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingStartButtonDisplay に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingStartButtonDisplay {
            get {
                return ResourceManager.GetString("RES_MarkingStartButtonDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MarkingThisTime に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MarkingThisTime {
            get {
                return ResourceManager.GetString("RES_MarkingThisTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MaxScanningTimesName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MaxScanningTimesName {
            get {
                return ResourceManager.GetString("RES_MaxScanningTimesName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MeasuredOutputPower に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MeasuredOutputPower {
            get {
                return ResourceManager.GetString("RES_MeasuredOutputPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MeasureMarkingTime に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MeasureMarkingTime {
            get {
                return ResourceManager.GetString("RES_MeasureMarkingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MeasureMarkingTimeBtnName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MeasureMarkingTimeBtnName {
            get {
                return ResourceManager.GetString("RES_MeasureMarkingTimeBtnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MinScanningTimesName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MinScanningTimesName {
            get {
                return ResourceManager.GetString("RES_MinScanningTimesName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Mode に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Mode {
            get {
                return ResourceManager.GetString("RES_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ModelName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ModelName {
            get {
                return ResourceManager.GetString("RES_ModelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorDisplayModeName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorDisplayModeName {
            get {
                return ResourceManager.GetString("RES_MonitorDisplayModeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorDisplayModeTypeEnlarge に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorDisplayModeTypeEnlarge {
            get {
                return ResourceManager.GetString("RES_MonitorDisplayModeTypeEnlarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorDisplayModeTypeNormal に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorDisplayModeTypeNormal {
            get {
                return ResourceManager.GetString("RES_MonitorDisplayModeTypeNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorRefreshCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorRefreshCat {
            get {
                return ResourceManager.GetString("RES_MonitorRefreshCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorRefreshFrequencyName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorRefreshFrequencyName {
            get {
                return ResourceManager.GetString("RES_MonitorRefreshFrequencyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorRefreshName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorRefreshName {
            get {
                return ResourceManager.GetString("RES_MonitorRefreshName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorRefreshTypeAutoName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorRefreshTypeAutoName {
            get {
                return ResourceManager.GetString("RES_MonitorRefreshTypeAutoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorRefreshTypeManualName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorRefreshTypeManualName {
            get {
                return ResourceManager.GetString("RES_MonitorRefreshTypeManualName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MonitorRefreshTypeName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MonitorRefreshTypeName {
            get {
                return ResourceManager.GetString("RES_MonitorRefreshTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MoreCharacterRemaining に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MoreCharacterRemaining {
            get {
                return ResourceManager.GetString("RES_MoreCharacterRemaining", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MSZCompatibilityModel に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MSZCompatibilityModel {
            get {
                return ResourceManager.GetString("RES_MSZCompatibilityModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_MultipleObject に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_MultipleObject {
            get {
                return ResourceManager.GetString("RES_MultipleObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NearArea に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NearArea {
            get {
                return ResourceManager.GetString("RES_NearArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NeedExChangeOscillator に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NeedExChangeOscillator {
            get {
                return ResourceManager.GetString("RES_NeedExChangeOscillator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NetworkOptionName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NetworkOptionName {
            get {
                return ResourceManager.GetString("RES_NetworkOptionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NewCompatibleObjectGroupName1 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NewCompatibleObjectGroupName1 {
            get {
                return ResourceManager.GetString("RES_NewCompatibleObjectGroupName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NewCompatibleObjectGroupName2 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NewCompatibleObjectGroupName2 {
            get {
                return ResourceManager.GetString("RES_NewCompatibleObjectGroupName2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NlmFileName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NlmFileName {
            get {
                return ResourceManager.GetString("RES_NlmFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NoButtonContent に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NoButtonContent {
            get {
                return ResourceManager.GetString("RES_NoButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NoCorrectionPowerName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NoCorrectionPowerName {
            get {
                return ResourceManager.GetString("RES_NoCorrectionPowerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NoPowerSuppliedName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NoPowerSuppliedName {
            get {
                return ResourceManager.GetString("RES_NoPowerSuppliedName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NormalOperationName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NormalOperationName {
            get {
                return ResourceManager.GetString("RES_NormalOperationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NotAscii に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NotAscii {
            get {
                return ResourceManager.GetString("RES_NotAscii", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NotFoundSpecifiedFileRowFormat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NotFoundSpecifiedFileRowFormat {
            get {
                return ResourceManager.GetString("RES_NotFoundSpecifiedFileRowFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NotifyClockNotSetting に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NotifyClockNotSetting {
            get {
                return ResourceManager.GetString("RES_NotifyClockNotSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NotifyClockSettingPrompt に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NotifyClockSettingPrompt {
            get {
                return ResourceManager.GetString("RES_NotifyClockSettingPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NtwkOpEtherNetIp に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NtwkOpEtherNetIp {
            get {
                return ResourceManager.GetString("RES_NtwkOpEtherNetIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NtwkOpNotAvailable に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NtwkOpNotAvailable {
            get {
                return ResourceManager.GetString("RES_NtwkOpNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NtwkOpNotInstalled に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NtwkOpNotInstalled {
            get {
                return ResourceManager.GetString("RES_NtwkOpNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NtwkOpProfinet に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NtwkOpProfinet {
            get {
                return ResourceManager.GetString("RES_NtwkOpProfinet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NtwkOpUnknown に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NtwkOpUnknown {
            get {
                return ResourceManager.GetString("RES_NtwkOpUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_NtwkOpUnknownState に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_NtwkOpUnknownState {
            get {
                return ResourceManager.GetString("RES_NtwkOpUnknownState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ObjectGroupAddConfirm に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ObjectGroupAddConfirm {
            get {
                return ResourceManager.GetString("RES_ObjectGroupAddConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ObjectGroupName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ObjectGroupName {
            get {
                return ResourceManager.GetString("RES_ObjectGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ObjectName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ObjectName {
            get {
                return ResourceManager.GetString("RES_ObjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ObjTypeBarCode93Name に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ObjTypeBarCode93Name {
            get {
                return ResourceManager.GetString("RES_ObjTypeBarCode93Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ObjTypeBarGS1DataBarName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ObjTypeBarGS1DataBarName {
            get {
                return ResourceManager.GetString("RES_ObjTypeBarGS1DataBarName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ObjTypeBarPDF417Name に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ObjTypeBarPDF417Name {
            get {
                return ResourceManager.GetString("RES_ObjTypeBarPDF417Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OfflineOperationMode に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OfflineOperationMode {
            get {
                return ResourceManager.GetString("RES_OfflineOperationMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Offset に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Offset {
            get {
                return ResourceManager.GetString("RES_Offset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OkButtonContent に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OkButtonContent {
            get {
                return ResourceManager.GetString("RES_OkButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OldBackupDirectorySelectorProcedure1 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OldBackupDirectorySelectorProcedure1 {
            get {
                return ResourceManager.GetString("RES_OldBackupDirectorySelectorProcedure1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OldBackupSubDirectoryInfoBackupName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OldBackupSubDirectoryInfoBackupName {
            get {
                return ResourceManager.GetString("RES_OldBackupSubDirectoryInfoBackupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OldBackupSubDirectoryInfoDirectoryName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OldBackupSubDirectoryInfoDirectoryName {
            get {
                return ResourceManager.GetString("RES_OldBackupSubDirectoryInfoDirectoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OnlineConnectionCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OnlineConnectionCat {
            get {
                return ResourceManager.GetString("RES_OnlineConnectionCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OpenAngleName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OpenAngleName {
            get {
                return ResourceManager.GetString("RES_OpenAngleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OpenEasySetting に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OpenEasySetting {
            get {
                return ResourceManager.GetString("RES_OpenEasySetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OpenEmergencyStopControl に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OpenEmergencyStopControl {
            get {
                return ResourceManager.GetString("RES_OpenEmergencyStopControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OpenFile に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OpenFile {
            get {
                return ResourceManager.GetString("RES_OpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OpenFormerBackupDirectory に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OpenFormerBackupDirectory {
            get {
                return ResourceManager.GetString("RES_OpenFormerBackupDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OperationInfoCurrentHeader に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OperationInfoCurrentHeader {
            get {
                return ResourceManager.GetString("RES_OperationInfoCurrentHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OperationInfoItemHeader に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OperationInfoItemHeader {
            get {
                return ResourceManager.GetString("RES_OperationInfoItemHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OperationInfoMtncGuideHeader に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OperationInfoMtncGuideHeader {
            get {
                return ResourceManager.GetString("RES_OperationInfoMtncGuideHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OperationInformation に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OperationInformation {
            get {
                return ResourceManager.GetString("RES_OperationInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OperationPage に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OperationPage {
            get {
                return ResourceManager.GetString("RES_OperationPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OperationPrivilege に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OperationPrivilege {
            get {
                return ResourceManager.GetString("RES_OperationPrivilege", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OperatorAdjPage に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OperatorAdjPage {
            get {
                return ResourceManager.GetString("RES_OperatorAdjPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OptionalExpansionBoard に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OptionalExpansionBoard {
            get {
                return ResourceManager.GetString("RES_OptionalExpansionBoard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OscillatorProductLotName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OscillatorProductLotName {
            get {
                return ResourceManager.GetString("RES_OscillatorProductLotName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OscillatorProductSerialName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OscillatorProductSerialName {
            get {
                return ResourceManager.GetString("RES_OscillatorProductSerialName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OscillatorVersionName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OscillatorVersionName {
            get {
                return ResourceManager.GetString("RES_OscillatorVersionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OutputAll に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OutputAll {
            get {
                return ResourceManager.GetString("RES_OutputAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OutputDataSize に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OutputDataSize {
            get {
                return ResourceManager.GetString("RES_OutputDataSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OutputSimulate に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OutputSimulate {
            get {
                return ResourceManager.GetString("RES_OutputSimulate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OutputTerminal に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OutputTerminal {
            get {
                return ResourceManager.GetString("RES_OutputTerminal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Over180degName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Over180degName {
            get {
                return ResourceManager.GetString("RES_Over180degName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OverlineName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OverlineName {
            get {
                return ResourceManager.GetString("RES_OverlineName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_OverwriteSave に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_OverwriteSave {
            get {
                return ResourceManager.GetString("RES_OverwriteSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ParallelogramX に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ParallelogramX {
            get {
                return ResourceManager.GetString("RES_ParallelogramX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ParallelogramY に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ParallelogramY {
            get {
                return ResourceManager.GetString("RES_ParallelogramY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ParityTypeEven に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ParityTypeEven {
            get {
                return ResourceManager.GetString("RES_ParityTypeEven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ParityTypeNone に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ParityTypeNone {
            get {
                return ResourceManager.GetString("RES_ParityTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ParityTypeOdd に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ParityTypeOdd {
            get {
                return ResourceManager.GetString("RES_ParityTypeOdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PasswordMismatch に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PasswordMismatch {
            get {
                return ResourceManager.GetString("RES_PasswordMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PasteFile に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PasteFile {
            get {
                return ResourceManager.GetString("RES_PasteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PatternCodeEditorTitle に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PatternCodeEditorTitle {
            get {
                return ResourceManager.GetString("RES_PatternCodeEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pbt_Black に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pbt_Black {
            get {
                return ResourceManager.GetString("RES_Pbt_Black", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pbt_White に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pbt_White {
            get {
                return ResourceManager.GetString("RES_Pbt_White", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pc_Black に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pc_Black {
            get {
                return ResourceManager.GetString("RES_Pc_Black", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pc_White に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pc_White {
            get {
                return ResourceManager.GetString("RES_Pc_White", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PDF417AutoRowsSettingName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PDF417AutoRowsSettingName {
            get {
                return ResourceManager.GetString("RES_PDF417AutoRowsSettingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PDF417ColumnsName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PDF417ColumnsName {
            get {
                return ResourceManager.GetString("RES_PDF417ColumnsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PDF417EcLevelValueAuto に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PDF417EcLevelValueAuto {
            get {
                return ResourceManager.GetString("RES_PDF417EcLevelValueAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PDF417EcLevelValueName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PDF417EcLevelValueName {
            get {
                return ResourceManager.GetString("RES_PDF417EcLevelValueName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PDF417ModeName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PDF417ModeName {
            get {
                return ResourceManager.GetString("RES_PDF417ModeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PDF417RowsName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PDF417RowsName {
            get {
                return ResourceManager.GetString("RES_PDF417RowsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PeriodicMaintenanceMessageFormat1 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PeriodicMaintenanceMessageFormat1 {
            get {
                return ResourceManager.GetString("RES_PeriodicMaintenanceMessageFormat1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PeriodicMaintenanceMessageFormat2 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PeriodicMaintenanceMessageFormat2 {
            get {
                return ResourceManager.GetString("RES_PeriodicMaintenanceMessageFormat2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pet に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pet {
            get {
                return ResourceManager.GetString("RES_Pet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pin11 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pin11 {
            get {
                return ResourceManager.GetString("RES_Pin11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pin16 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pin16 {
            get {
                return ResourceManager.GetString("RES_Pin16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pin21 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pin21 {
            get {
                return ResourceManager.GetString("RES_Pin21", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PincushionX に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PincushionX {
            get {
                return ResourceManager.GetString("RES_PincushionX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PincushionY に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PincushionY {
            get {
                return ResourceManager.GetString("RES_PincushionY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Plane に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Plane {
            get {
                return ResourceManager.GetString("RES_Plane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PlatformCompatibilityCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PlatformCompatibilityCat {
            get {
                return ResourceManager.GetString("RES_PlatformCompatibilityCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PlatformCompatibleModeLp400CompatName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PlatformCompatibleModeLp400CompatName {
            get {
                return ResourceManager.GetString("RES_PlatformCompatibleModeLp400CompatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PlatformCompatibleModeLpMSZCompatName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PlatformCompatibleModeLpMSZCompatName {
            get {
                return ResourceManager.GetString("RES_PlatformCompatibleModeLpMSZCompatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PlatformCompatibleModeNotUsedName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PlatformCompatibleModeNotUsedName {
            get {
                return ResourceManager.GetString("RES_PlatformCompatibleModeNotUsedName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PointDetailBarcodeName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PointDetailBarcodeName {
            get {
                return ResourceManager.GetString("RES_PointDetailBarcodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PointDetailCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PointDetailCat {
            get {
                return ResourceManager.GetString("RES_PointDetailCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PointIrradiation に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PointIrradiation {
            get {
                return ResourceManager.GetString("RES_PointIrradiation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PointRadiationElementName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PointRadiationElementName {
            get {
                return ResourceManager.GetString("RES_PointRadiationElementName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PointRadiationObjectName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PointRadiationObjectName {
            get {
                return ResourceManager.GetString("RES_PointRadiationObjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pom_Black に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pom_Black {
            get {
                return ResourceManager.GetString("RES_Pom_Black", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pom_White に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pom_White {
            get {
                return ResourceManager.GetString("RES_Pom_White", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PositionX に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PositionX {
            get {
                return ResourceManager.GetString("RES_PositionX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PositionY に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PositionY {
            get {
                return ResourceManager.GetString("RES_PositionY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PositionZ に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PositionZ {
            get {
                return ResourceManager.GetString("RES_PositionZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PotBacklightColor_Error に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PotBacklightColor_Error {
            get {
                return ResourceManager.GetString("RES_PotBacklightColor_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PotBacklightColor_Normal に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PotBacklightColor_Normal {
            get {
                return ResourceManager.GetString("RES_PotBacklightColor_Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PotBacklightColor_Pink に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PotBacklightColor_Pink {
            get {
                return ResourceManager.GetString("RES_PotBacklightColor_Pink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PotBacklightColor_Red に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PotBacklightColor_Red {
            get {
                return ResourceManager.GetString("RES_PotBacklightColor_Red", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PotBacklightColor_Warning に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PotBacklightColor_Warning {
            get {
                return ResourceManager.GetString("RES_PotBacklightColor_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PotBacklightColor_White に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PotBacklightColor_White {
            get {
                return ResourceManager.GetString("RES_PotBacklightColor_White", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PotBacklightColorCat に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PotBacklightColorCat {
            get {
                return ResourceManager.GetString("RES_PotBacklightColorCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_POTVersionName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_POTVersionName {
            get {
                return ResourceManager.GetString("RES_POTVersionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowCorrCorrectionFactor に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowCorrCorrectionFactor {
            get {
                return ResourceManager.GetString("RES_PowCorrCorrectionFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowCorrIsAutoCorrection に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowCorrIsAutoCorrection {
            get {
                return ResourceManager.GetString("RES_PowCorrIsAutoCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowCorrOutputWithCorrection に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowCorrOutputWithCorrection {
            get {
                return ResourceManager.GetString("RES_PowCorrOutputWithCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowCorrOutputWithoutCorrection に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowCorrOutputWithoutCorrection {
            get {
                return ResourceManager.GetString("RES_PowCorrOutputWithoutCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowCorrStartedDate に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowCorrStartedDate {
            get {
                return ResourceManager.GetString("RES_PowCorrStartedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowCorrTotalRadiationTime に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowCorrTotalRadiationTime {
            get {
                return ResourceManager.GetString("RES_PowCorrTotalRadiationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Power に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Power {
            get {
                return ResourceManager.GetString("RES_Power", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowerCorrectName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowerCorrectName {
            get {
                return ResourceManager.GetString("RES_PowerCorrectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowerDropDetectionLevelName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowerDropDetectionLevelName {
            get {
                return ResourceManager.GetString("RES_PowerDropDetectionLevelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowerMeasureName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowerMeasureName {
            get {
                return ResourceManager.GetString("RES_PowerMeasureName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowerMeasureResultName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowerMeasureResultName {
            get {
                return ResourceManager.GetString("RES_PowerMeasureResultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowerRatioResultName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowerRatioResultName {
            get {
                return ResourceManager.GetString("RES_PowerRatioResultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowerSupplyAlarmName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowerSupplyAlarmName {
            get {
                return ResourceManager.GetString("RES_PowerSupplyAlarmName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasCorrectionFactor に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasCorrectionFactor {
            get {
                return ResourceManager.GetString("RES_PowMeasCorrectionFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasInitialRatio に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasInitialRatio {
            get {
                return ResourceManager.GetString("RES_PowMeasInitialRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasModeAutoCorr に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasModeAutoCorr {
            get {
                return ResourceManager.GetString("RES_PowMeasModeAutoCorr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasModeManualCorr に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasModeManualCorr {
            get {
                return ResourceManager.GetString("RES_PowMeasModeManualCorr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasOutputWithCorrection に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasOutputWithCorrection {
            get {
                return ResourceManager.GetString("RES_PowMeasOutputWithCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasOutputWithoutCorrection に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasOutputWithoutCorrection {
            get {
                return ResourceManager.GetString("RES_PowMeasOutputWithoutCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasStartedDate に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasStartedDate {
            get {
                return ResourceManager.GetString("RES_PowMeasStartedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PowMeasTotalRadiationTime に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PowMeasTotalRadiationTime {
            get {
                return ResourceManager.GetString("RES_PowMeasTotalRadiationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pp_Black に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pp_Black {
            get {
                return ResourceManager.GetString("RES_Pp_Black", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pp_White に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pp_White {
            get {
                return ResourceManager.GetString("RES_Pp_White", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PrescanOptimizationLevel0 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PrescanOptimizationLevel0 {
            get {
                return ResourceManager.GetString("RES_PrescanOptimizationLevel0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PrescanOptimizationLevel1 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PrescanOptimizationLevel1 {
            get {
                return ResourceManager.GetString("RES_PrescanOptimizationLevel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PrescanOptimizationLevel2 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PrescanOptimizationLevel2 {
            get {
                return ResourceManager.GetString("RES_PrescanOptimizationLevel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PrescanOptimizationLevelName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PrescanOptimizationLevelName {
            get {
                return ResourceManager.GetString("RES_PrescanOptimizationLevelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ProductLotName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ProductLotName {
            get {
                return ResourceManager.GetString("RES_ProductLotName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ProductSerialName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ProductSerialName {
            get {
                return ResourceManager.GetString("RES_ProductSerialName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ProfinetName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ProfinetName {
            get {
                return ResourceManager.GetString("RES_ProfinetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ProgressMessage に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ProgressMessage {
            get {
                return ResourceManager.GetString("RES_ProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Projection に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Projection {
            get {
                return ResourceManager.GetString("RES_Projection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_ProjectionType に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ProjectionType {
            get {
                return ResourceManager.GetString("RES_ProjectionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_PulseWidthName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_PulseWidthName {
            get {
                return ResourceManager.GetString("RES_PulseWidthName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_Pv_DisplayName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Pv_DisplayName {
            get {
                return ResourceManager.GetString("RES_Pv_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_QRCodeModel1Name に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_QRCodeModel1Name {
            get {
                return ResourceManager.GetString("RES_QRCodeModel1Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_QRCodeModel2Name に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_QRCodeModel2Name {
            get {
                return ResourceManager.GetString("RES_QRCodeModel2Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RES_QRCodeStandardName に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_QRCodeStandardName {
            get {
                return ResourceManager.GetString("RES_QRCodeStandardName", resourceCulture);
            }
        }
    }
}
