namespace LmData.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    public partial class Resources {
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EmissionPortProtectionGlassCleaningIntervalPrompt {
            get {
                return ResourceManager.GetString("RES_EmissionPortProtectionGlassCleaningIntervalPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EmptyCategoryName {
            get {
                return ResourceManager.GetString("RES_EmptyCategoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EmptyPatternCodeText {
            get {
                return ResourceManager.GetString("RES_EmptyPatternCodeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EncodeModeAuto {
            get {
                return ResourceManager.GetString("RES_EncodeModeAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EncodeModeByte {
            get {
                return ResourceManager.GetString("RES_EncodeModeByte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EncodeModeNumber {
            get {
                return ResourceManager.GetString("RES_EncodeModeNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EncodeModeText {
            get {
                return ResourceManager.GetString("RES_EncodeModeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EndPointBarcodeName {
            get {
                return ResourceManager.GetString("RES_EndPointBarcodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EndPositionXName {
            get {
                return ResourceManager.GetString("RES_EndPositionXName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EndPositionYName {
            get {
                return ResourceManager.GetString("RES_EndPositionYName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EndRowIndexName {
            get {
                return ResourceManager.GetString("RES_EndRowIndexName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EnergyThresholdSettingWarning {
            get {
                return ResourceManager.GetString("RES_EnergyThresholdSettingWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EnvironmentSet {
            get {
                return ResourceManager.GetString("RES_EnvironmentSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EnvironmentSetting {
            get {
                return ResourceManager.GetString("RES_EnvironmentSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EnvironmentSettingPage {
            get {
                return ResourceManager.GetString("RES_EnvironmentSettingPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EnvSettingVesionErrorMessage {
            get {
                return ResourceManager.GetString("RES_EnvSettingVesionErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Error {
            get {
                return ResourceManager.GetString("RES_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ErrorHistory {
            get {
                return ResourceManager.GetString("RES_ErrorHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ErrorStatus {
            get {
                return ResourceManager.GetString("RES_ErrorStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EstimatedMarkingTime {
            get {
                return ResourceManager.GetString("RES_EstimatedMarkingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EstimatedMarkingTimeFormat {
            get {
                return ResourceManager.GetString("RES_EstimatedMarkingTimeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EstimatedProcessingTime {
            get {
                return ResourceManager.GetString("RES_EstimatedProcessingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EtherNetIpName {
            get {
                return ResourceManager.GetString("RES_EtherNetIpName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EUDC1 {
            get {
                return ResourceManager.GetString("RES_EUDC1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_EUDC2 {
            get {
                return ResourceManager.GetString("RES_EUDC2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Exit {
            get {
                return ResourceManager.GetString("RES_Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ExMacCanBeWritten {
            get {
                return ResourceManager.GetString("RES_ExMacCanBeWritten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ExpiryDateSettingName {
            get {
                return ResourceManager.GetString("RES_ExpiryDateSettingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ExposureName {
            get {
                return ResourceManager.GetString("RES_ExposureName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ExternalDeviceConnectErrorMessage {
            get {
                return ResourceManager.GetString("RES_ExternalDeviceConnectErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ExternalDisplacementSensorName {
            get {
                return ResourceManager.GetString("RES_ExternalDisplacementSensorName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ExternalSensor {
            get {
                return ResourceManager.GetString("RES_ExternalSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FarArea {
            get {
                return ResourceManager.GetString("RES_FarArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FaybUnitCalib {
            get {
                return ResourceManager.GetString("RES_FaybUnitCalib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FieldChooserCaption {
            get {
                return ResourceManager.GetString("RES_FieldChooserCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_File {
            get {
                return ResourceManager.GetString("RES_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FileConversionLogFileName {
            get {
                return ResourceManager.GetString("RES_FileConversionLogFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FileConversionMessageFormat_FileOpen {
            get {
                return ResourceManager.GetString("RES_FileConversionMessageFormat_FileOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FileConversionSourceModel {
            get {
                return ResourceManager.GetString("RES_FileConversionSourceModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FileConversionTargetModel {
            get {
                return ResourceManager.GetString("RES_FileConversionTargetModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FileSelectBySpecifyFileNoName {
            get {
                return ResourceManager.GetString("RES_FileSelectBySpecifyFileNoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FillMethod {
            get {
                return ResourceManager.GetString("RES_FillMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FillMethodAlternateLines {
            get {
                return ResourceManager.GetString("RES_FillMethodAlternateLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FillMethodOneDirectionLines {
            get {
                return ResourceManager.GetString("RES_FillMethodOneDirectionLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FinderCameraOFFMessage {
            get {
                return ResourceManager.GetString("RES_FinderCameraOFFMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FinderSettingName {
            get {
                return ResourceManager.GetString("RES_FinderSettingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FinderSettingZoff {
            get {
                return ResourceManager.GetString("RES_FinderSettingZoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FineAdjustment {
            get {
                return ResourceManager.GetString("RES_FineAdjustment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FineTuning {
            get {
                return ResourceManager.GetString("RES_FineTuning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FirmwareVersion {
            get {
                return ResourceManager.GetString("RES_FirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FlyingQualityAdjustmentName {
            get {
                return ResourceManager.GetString("RES_FlyingQualityAdjustmentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FontFile {
            get {
                return ResourceManager.GetString("RES_FontFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FontFileName {
            get {
                return ResourceManager.GetString("RES_FontFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FontFileTabNameOffline {
            get {
                return ResourceManager.GetString("RES_FontFileTabNameOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerBarcodeDirectionName {
            get {
                return ResourceManager.GetString("RES_FormerBarcodeDirectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerBarcodeObjectNumber1 {
            get {
                return ResourceManager.GetString("RES_FormerBarcodeObjectNumber1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerBarcodeObjectNumber2 {
            get {
                return ResourceManager.GetString("RES_FormerBarcodeObjectNumber2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerBarcodeSkipMarkingName {
            get {
                return ResourceManager.GetString("RES_FormerBarcodeSkipMarkingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerCompatTypeName {
            get {
                return ResourceManager.GetString("RES_FormerCompatTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerCustomShapeObjectNumber1 {
            get {
                return ResourceManager.GetString("RES_FormerCustomShapeObjectNumber1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerCustomShapeObjectNumber2 {
            get {
                return ResourceManager.GetString("RES_FormerCustomShapeObjectNumber2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerLogoObjectNumber1 {
            get {
                return ResourceManager.GetString("RES_FormerLogoObjectNumber1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerLogoObjectNumber2 {
            get {
                return ResourceManager.GetString("RES_FormerLogoObjectNumber2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerPointRadObjectNumber1 {
            get {
                return ResourceManager.GetString("RES_FormerPointRadObjectNumber1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerPointRadObjectNumber2 {
            get {
                return ResourceManager.GetString("RES_FormerPointRadObjectNumber2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerTextKerning {
            get {
                return ResourceManager.GetString("RES_FormerTextKerning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerTextObjectNumber1 {
            get {
                return ResourceManager.GetString("RES_FormerTextObjectNumber1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FormerTextObjectNumber2 {
            get {
                return ResourceManager.GetString("RES_FormerTextObjectNumber2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FuncInput {
            get {
                return ResourceManager.GetString("RES_FuncInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FuncInputCounter {
            get {
                return ResourceManager.GetString("RES_FuncInputCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FuncInputDataMarking {
            get {
                return ResourceManager.GetString("RES_FuncInputDataMarking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FuncInputDateTime {
            get {
                return ResourceManager.GetString("RES_FuncInputDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FuncInputLot {
            get {
                return ResourceManager.GetString("RES_FuncInputLot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FuncInputMarkingCondition {
            get {
                return ResourceManager.GetString("RES_FuncInputMarkingCondition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FuncLotTreeNodeName {
            get {
                return ResourceManager.GetString("RES_FuncLotTreeNodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_FunctionText {
            get {
                return ResourceManager.GetString("RES_FunctionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GainName {
            get {
                return ResourceManager.GetString("RES_GainName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GammaCorrectionName {
            get {
                return ResourceManager.GetString("RES_GammaCorrectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GetMacAddressRangeError {
            get {
                return ResourceManager.GetString("RES_GetMacAddressRangeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GraveAccentName {
            get {
                return ResourceManager.GetString("RES_GraveAccentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GridObjectName {
            get {
                return ResourceManager.GetString("RES_GridObjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeColumnsName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeColumnsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeDataName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeDataName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeHorizontalQuietNarrowRatioName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeHorizontalQuietNarrowRatioName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeRowHeightRatioName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeRowHeightRatioName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeRowsCCCName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeRowsCCCName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeRowsName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeRowsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeTextOffsetXName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeTextOffsetXName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeTextOffsetYName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeTextOffsetYName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeUseHumanReadableName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeUseHumanReadableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectCompositeVerticalQuietNarrowRatioName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectCompositeVerticalQuietNarrowRatioName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectElementWidthName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectElementWidthName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectHeightRatioName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectHeightRatioName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectLeftGuardName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectLeftGuardName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectLowerHeightRatioName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectLowerHeightRatioName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectRightGuardName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectRightGuardName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectRowHeightRatioName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectRowHeightRatioName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectSegmentsName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectSegmentsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectSeparationPatternHeightName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectSeparationPatternHeightName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectSeparationPatternLaserPowerOffsetName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectSeparationPatternLaserPowerOffsetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectSeparationPatternPulseCycleOffsetName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectSeparationPatternPulseCycleOffsetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectSeparationPatternScanSpeedOffsetName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectSeparationPatternScanSpeedOffsetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectTextOffsetX1DName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectTextOffsetX1DName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectTextOffsetY1DName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectTextOffsetY1DName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectTypeName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarObjectUseHumanReadable1DName {
            get {
                return ResourceManager.GetString("RES_GS1DataBarObjectUseHumanReadable1DName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_Expanded {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_Expanded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_ExpandedCCACCB {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_ExpandedCCACCB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_ExpandedStacked {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_ExpandedStacked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_ExpandedStackedCCACCB {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_ExpandedStackedCCACCB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_Limited {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_Limited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_LimitedCCA {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_LimitedCCA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_LimitedCCACCB {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_LimitedCCACCB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_OmnidirectionalAndTruncated {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_OmnidirectionalAndTruncated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_OmnidirectionalAndTruncatedCCACCB {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_OmnidirectionalAndTruncatedCCACCB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_Stacked {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_Stacked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_StackedCCA {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_StackedCCA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_StackedCCACCB {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_StackedCCACCB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_StackedOmnidirectional {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_StackedOmnidirectional", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GS1DataBarType_StackedOmnidirectionalCCACCB {
            get {
                return ResourceManager.GetString("RES_GS1DataBarType_StackedOmnidirectionalCCACCB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GuidePointerOFF {
            get {
                return ResourceManager.GetString("RES_GuidePointerOFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GuidePointerOn {
            get {
                return ResourceManager.GetString("RES_GuidePointerOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_GuideView {
            get {
                return ResourceManager.GetString("RES_GuideView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_HeadProductLotName {
            get {
                return ResourceManager.GetString("RES_HeadProductLotName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_HeadProductSerialName {
            get {
                return ResourceManager.GetString("RES_HeadProductSerialName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_HeadVersionName {
            get {
                return ResourceManager.GetString("RES_HeadVersionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Height {
            get {
                return ResourceManager.GetString("RES_Height", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Hexadecimal {
            get {
                return ResourceManager.GetString("RES_Hexadecimal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Horizontal {
            get {
                return ResourceManager.GetString("RES_Horizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_HorizontalCone {
            get {
                return ResourceManager.GetString("RES_HorizontalCone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_HpglFileName {
            get {
                return ResourceManager.GetString("RES_HpglFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_HueName {
            get {
                return ResourceManager.GetString("RES_HueName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_HumanReadableCODE128Name {
            get {
                return ResourceManager.GetString("RES_HumanReadableCODE128Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IgnoreVersionWarnings {
            get {
                return ResourceManager.GetString("RES_IgnoreVersionWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ImageCheckBeforeMarking {
            get {
                return ResourceManager.GetString("RES_ImageCheckBeforeMarking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ImageCheckBeforeMarkingCategoryName {
            get {
                return ResourceManager.GetString("RES_ImageCheckBeforeMarkingCategoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ImageInspectionTypeName {
            get {
                return ResourceManager.GetString("RES_ImageInspectionTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ImageViewerAngleTooltipFormat {
            get {
                return ResourceManager.GetString("RES_ImageViewerAngleTooltipFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ImageViewerPositionTooltipFormat {
            get {
                return ResourceManager.GetString("RES_ImageViewerPositionTooltipFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ImageViewerScaleFormat {
            get {
                return ResourceManager.GetString("RES_ImageViewerScaleFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_ImageViewerSizeTooltipFormat {
            get {
                return ResourceManager.GetString("RES_ImageViewerSizeTooltipFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IncludingEthernet {
            get {
                return ResourceManager.GetString("RES_IncludingEthernet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IndividualFileName {
            get {
                return ResourceManager.GetString("RES_IndividualFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InitControllerDataError {
            get {
                return ResourceManager.GetString("RES_InitControllerDataError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InitHeadDataError {
            get {
                return ResourceManager.GetString("RES_InitHeadDataError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InitializeValue {
            get {
                return ResourceManager.GetString("RES_InitializeValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InitLunitDataError {
            get {
                return ResourceManager.GetString("RES_InitLunitDataError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InputDataSize {
            get {
                return ResourceManager.GetString("RES_InputDataSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InputPassword {
            get {
                return ResourceManager.GetString("RES_InputPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InputTerminal {
            get {
                return ResourceManager.GetString("RES_InputTerminal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InputTextCounterFormat {
            get {
                return ResourceManager.GetString("RES_InputTextCounterFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InputWithAlternativeCode {
            get {
                return ResourceManager.GetString("RES_InputWithAlternativeCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InputWithASCIICode {
            get {
                return ResourceManager.GetString("RES_InputWithASCIICode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InterlockActivationAlwaysName {
            get {
                return ResourceManager.GetString("RES_InterlockActivationAlwaysName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InterlockActivationDuringShutterOpenName {
            get {
                return ResourceManager.GetString("RES_InterlockActivationDuringShutterOpenName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InterlockActivationUnderRemoteName {
            get {
                return ResourceManager.GetString("RES_InterlockActivationUnderRemoteName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InterlockInContactorCountName {
            get {
                return ResourceManager.GetString("RES_InterlockInContactorCountName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InternalSensor {
            get {
                return ResourceManager.GetString("RES_InternalSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InvalidEnergy {
            get {
                return ResourceManager.GetString("RES_InvalidEnergy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InvalidMacAddress {
            get {
                return ResourceManager.GetString("RES_InvalidMacAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InvalidSerialOrLotNumber {
            get {
                return ResourceManager.GetString("RES_InvalidSerialOrLotNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InvalidTriggerWarningDisable {
            get {
                return ResourceManager.GetString("RES_InvalidTriggerWarningDisable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_InvalidTriggerWarningEnable {
            get {
                return ResourceManager.GetString("RES_InvalidTriggerWarningEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IoCheckMonitor {
            get {
                return ResourceManager.GetString("RES_IoCheckMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IOName {
            get {
                return ResourceManager.GetString("RES_IOName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IOSetting {
            get {
                return ResourceManager.GetString("RES_IOSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IoSettingName {
            get {
                return ResourceManager.GetString("RES_IoSettingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IpAddressName {
            get {
                return ResourceManager.GetString("RES_IpAddressName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IpPortName {
            get {
                return ResourceManager.GetString("RES_IpPortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Is3DModeName {
            get {
                return ResourceManager.GetString("RES_Is3DModeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsDisableTriggerDistance {
            get {
                return ResourceManager.GetString("RES_IsDisableTriggerDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsEnabledGraphicCache {
            get {
                return ResourceManager.GetString("RES_IsEnabledGraphicCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsEnableDXFPathCheckName {
            get {
                return ResourceManager.GetString("RES_IsEnableDXFPathCheckName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsEnableWarningNoMarkingData {
            get {
                return ResourceManager.GetString("RES_IsEnableWarningNoMarkingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsFormerOffsetSpecEnabled {
            get {
                return ResourceManager.GetString("RES_IsFormerOffsetSpecEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsInsertLineFeedsName {
            get {
                return ResourceManager.GetString("RES_IsInsertLineFeedsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsMaxScanningTimesEnabledName {
            get {
                return ResourceManager.GetString("RES_IsMaxScanningTimesEnabledName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsPlatformCompatibleModeEnabledName {
            get {
                return ResourceManager.GetString("RES_IsPlatformCompatibleModeEnabledName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_IsRequiredToSave {
            get {
                return ResourceManager.GetString("RES_IsRequiredToSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_JpegFileName {
            get {
                return ResourceManager.GetString("RES_JpegFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_JudgmentMarkingEnergy {
            get {
                return ResourceManager.GetString("RES_JudgmentMarkingEnergy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_JumpSpecifiedFileRow {
            get {
                return ResourceManager.GetString("RES_JumpSpecifiedFileRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_KeepBackupFile {
            get {
                return ResourceManager.GetString("RES_KeepBackupFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Label {
            get {
                return ResourceManager.GetString("RES_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserFineAdjustment {
            get {
                return ResourceManager.GetString("RES_LaserFineAdjustment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserInnerTemperature {
            get {
                return ResourceManager.GetString("RES_LaserInnerTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserIrradiation {
            get {
                return ResourceManager.GetString("RES_LaserIrradiation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserIsNotReadyForEmissionName {
            get {
                return ResourceManager.GetString("RES_LaserIsNotReadyForEmissionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserMarkerNotFound {
            get {
                return ResourceManager.GetString("RES_LaserMarkerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserPowerHigh {
            get {
                return ResourceManager.GetString("RES_LaserPowerHigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserPowerLevelText {
            get {
                return ResourceManager.GetString("RES_LaserPowerLevelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserPowerLow {
            get {
                return ResourceManager.GetString("RES_LaserPowerLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserPreparing {
            get {
                return ResourceManager.GetString("RES_LaserPreparing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserPumpOn {
            get {
                return ResourceManager.GetString("RES_LaserPumpOn", resourceCulture);
            }
        }
    }
}
