namespace LmData.Properties {
    
    
    /// <summary>
    ///  LmData.Properties.Resources.resx に格納されているストリング テーブルなどを参照するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder が StronglyTypedResourceBuilder
    // クラスから自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    public partial class Resources {

        /// <summary>
        ///   MainVersionName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MainVersionName {
            get {
                return ResourceManager.GetString("MainVersionName", resourceCulture);
            }
        }

        /// <summary>
        ///   MaringDataViewName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MaringDataViewName {
            get {
                return ResourceManager.GetString("MaringDataViewName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkCharName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkCharName {
            get {
                return ResourceManager.GetString("MarkCharName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkerActionSettingName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkerActionSettingName {
            get {
                return ResourceManager.GetString("MarkerActionSettingName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkerFileSelectDialog に類似した再検索されたローカライズ対象の文字列を検索します。
        /// </summary>
        public static string MarkerFileSelectDialog {
            get {
                return ResourceManager.GetString("MarkerFileSelectDialog", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkerNameMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkerNameMax {
            get {
                return ResourceManager.GetString("MarkerNameMax", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingAreaBackgroundColorName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingAreaBackgroundColorName {
            get {
                return ResourceManager.GetString("MarkingAreaBackgroundColorName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingAreaCat に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingAreaCat {
            get {
                return ResourceManager.GetString("MarkingAreaCat", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingAreaViewName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingAreaViewName {
            get {
                return ResourceManager.GetString("MarkingAreaViewName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingBadName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingBadName {
            get {
                return ResourceManager.GetString("MarkingBadName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingConditionPower に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingConditionPower {
            get {
                return ResourceManager.GetString("MarkingConditionPower", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingConditionPulse に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingConditionPulse {
            get {
                return ResourceManager.GetString("MarkingConditionPulse", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingConditionSpeed に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingConditionSpeed {
            get {
                return ResourceManager.GetString("MarkingConditionSpeed", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingDataCat に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingDataCat {
            get {
                return ResourceManager.GetString("MarkingDataCat", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingDataName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingDataName {
            get {
                return ResourceManager.GetString("MarkingDataName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingDirectionName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingDirectionName {
            get {
                return ResourceManager.GetString("MarkingDirectionName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingEnergyName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingEnergyName {
            get {
                return ResourceManager.GetString("MarkingEnergyName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingFileCommentName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingFileCommentName {
            get {
                return ResourceManager.GetString("MarkingFileCommentName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingIntervalName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingIntervalName {
            get {
                return ResourceManager.GetString("MarkingIntervalName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingNormalName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingNormalName {
            get {
                return ResourceManager.GetString("MarkingNormalName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingObject に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingObject {
            get {
                return ResourceManager.GetString("MarkingObject", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingOffCountActionName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingOffCountActionName {
            get {
                return ResourceManager.GetString("MarkingOffCountActionName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingStartPositionName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingStartPositionName {
            get {
                return ResourceManager.GetString("MarkingStartPositionName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingStatusErrorName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingStatusErrorName {
            get {
                return ResourceManager.GetString("MarkingStatusErrorName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingStatusGuideViewName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingStatusGuideViewName {
            get {
                return ResourceManager.GetString("MarkingStatusGuideViewName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingStatusMarkingName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingStatusMarkingName {
            get {
                return ResourceManager.GetString("MarkingStatusMarkingName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingStatusReadyName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingStatusReadyName {
            get {
                return ResourceManager.GetString("MarkingStatusReadyName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingStatusStandbyName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingStatusStandbyName {
            get {
                return ResourceManager.GetString("MarkingStatusStandbyName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingStatusTestMarkingName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingStatusTestMarkingName {
            get {
                return ResourceManager.GetString("MarkingStatusTestMarkingName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkingTimeMeasurementName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkingTimeMeasurementName {
            get {
                return ResourceManager.GetString("MarkingTimeMeasurementName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkOffAdjustName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkOffAdjustName {
            get {
                return ResourceManager.GetString("MarkOffAdjustName", resourceCulture);
            }
        }

        /// <summary>
        ///   MarkOnAdjustName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MarkOnAdjustName {
            get {
                return ResourceManager.GetString("MarkOnAdjustName", resourceCulture);
            }
        }

        /// <summary>
        ///   MaxDigit に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MaxDigit {
            get {
                return ResourceManager.GetString("MaxDigit", resourceCulture);
            }
        }

        /// <summary>
        ///   MaxDigitName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MaxDigitName {
            get {
                return ResourceManager.GetString("MaxDigitName", resourceCulture);
            }
        }

        /// <summary>
        ///   Maximum に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }

        /// <summary>
        ///   MeasuredResultTime に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MeasuredResultTime {
            get {
                return ResourceManager.GetString("MeasuredResultTime", resourceCulture);
            }
        }

        /// <summary>
        ///   MeasureMarkingTimeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MeasureMarkingTimeName {
            get {
                return ResourceManager.GetString("MeasureMarkingTimeName", resourceCulture);
            }
        }

        /// <summary>
        ///   MID_TICKER に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MID_TICKER {
            get {
                return ResourceManager.GetString("MID_TICKER", resourceCulture);
            }
        }

        /// <summary>
        ///   MinDigit に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MinDigit {
            get {
                return ResourceManager.GetString("MinDigit", resourceCulture);
            }
        }

        /// <summary>
        ///   MinDigitName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MinDigitName {
            get {
                return ResourceManager.GetString("MinDigitName", resourceCulture);
            }
        }

        /// <summary>
        ///   Minimum に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }

        /// <summary>
        ///   ModelName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ModelName {
            get {
                return ResourceManager.GetString("ModelName", resourceCulture);
            }
        }

        /// <summary>
        ///   Monday に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Monday {
            get {
                return ResourceManager.GetString("Monday", resourceCulture);
            }
        }

        /// <summary>
        ///   MonitoringInfoName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MonitoringInfoName {
            get {
                return ResourceManager.GetString("MonitoringInfoName", resourceCulture);
            }
        }

        /// <summary>
        ///   MultiFile に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string MultiFile {
            get {
                return ResourceManager.GetString("MultiFile", resourceCulture);
            }
        }

        /// <summary>
        ///   MultipleObjectsSelected に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MultipleObjectsSelected {
            get {
                return ResourceManager.GetString("MultipleObjectsSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   MultiTriggerTimeoutInfiniteName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MultiTriggerTimeoutInfiniteName {
            get {
                return ResourceManager.GetString("MultiTriggerTimeoutInfiniteName", resourceCulture);
            }
        }

        /// <summary>
        ///   MultiTriggerTimeoutPeriodName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string MultiTriggerTimeoutPeriodName {
            get {
                return ResourceManager.GetString("MultiTriggerTimeoutPeriodName", resourceCulture);
            }
        }

        /// <summary>
        ///   Name に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        /// <summary>
        ///   NewBarcodeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NewBarcodeName {
            get {
                return ResourceManager.GetString("NewBarcodeName", resourceCulture);
            }
        }

        /// <summary>
        ///   NewLineName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NewLineName {
            get {
                return ResourceManager.GetString("NewLineName", resourceCulture);
            }
        }

        /// <summary>
        ///   NewPointFigureName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NewPointFigureName {
            get {
                return ResourceManager.GetString("NewPointFigureName", resourceCulture);
            }
        }

        /// <summary>
        ///   NLM_SLMultipleObjectError に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NLM_SLMultipleObjectError {
            get {
                return ResourceManager.GetString("NLM_SLMultipleObjectError", resourceCulture);
            }
        }

        /// <summary>
        ///   NLM_SLProhibitPointRadObjectError に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NLM_SLProhibitPointRadObjectError {
            get {
                return ResourceManager.GetString("NLM_SLProhibitPointRadObjectError", resourceCulture);
            }
        }

        /// <summary>
        ///   NLM_SLStepRepeatError に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NLM_SLStepRepeatError {
            get {
                return ResourceManager.GetString("NLM_SLStepRepeatError", resourceCulture);
            }
        }

        /// <summary>
        ///   NoneName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NoneName {
            get {
                return ResourceManager.GetString("NoneName", resourceCulture);
            }
        }

        /// <summary>
        ///   NonePumpName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NonePumpName {
            get {
                return ResourceManager.GetString("NonePumpName", resourceCulture);
            }
        }

        /// <summary>
        ///   NonExistenceName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NonExistenceName {
            get {
                return ResourceManager.GetString("NonExistenceName", resourceCulture);
            }
        }

        /// <summary>
        ///   NormalResponseName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NormalResponseName {
            get {
                return ResourceManager.GetString("NormalResponseName", resourceCulture);
            }
        }

        /// <summary>
        ///   NormalVectorLineColorName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NormalVectorLineColorName {
            get {
                return ResourceManager.GetString("NormalVectorLineColorName", resourceCulture);
            }
        }

        /// <summary>
        ///   NoSETName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NoSETName {
            get {
                return ResourceManager.GetString("NoSETName", resourceCulture);
            }
        }

        /// <summary>
        ///   NoSetting に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NoSetting {
            get {
                return ResourceManager.GetString("NoSetting", resourceCulture);
            }
        }

        /// <summary>
        ///   NotAttachCommand に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NotAttachCommand {
            get {
                return ResourceManager.GetString("NotAttachCommand", resourceCulture);
            }
        }

        /// <summary>
        ///   NoUseName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NoUseName {
            get {
                return ResourceManager.GetString("NoUseName", resourceCulture);
            }
        }

        /// <summary>
        ///   NumOfMarkingTimeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string NumOfMarkingTimeName {
            get {
                return ResourceManager.GetString("NumOfMarkingTimeName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjAngleName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjAngleName {
            get {
                return ResourceManager.GetString("ObjAngleName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupAngleZMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupAngleZMax {
            get {
                return ResourceManager.GetString("ObjectGroupAngleZMax", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupAngleZMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupAngleZMin {
            get {
                return ResourceManager.GetString("ObjectGroupAngleZMin", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupAngleZName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupAngleZName {
            get {
                return ResourceManager.GetString("ObjectGroupAngleZName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupClassName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupClassName {
            get {
                return ResourceManager.GetString("ObjectGroupClassName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupIDName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupIDName {
            get {
                return ResourceManager.GetString("ObjectGroupIDName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupPositionXMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupPositionXMax {
            get {
                return ResourceManager.GetString("ObjectGroupPositionXMax", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupPositionXMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupPositionXMin {
            get {
                return ResourceManager.GetString("ObjectGroupPositionXMin", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupPositionXName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupPositionXName {
            get {
                return ResourceManager.GetString("ObjectGroupPositionXName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupPositionYMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupPositionYMax {
            get {
                return ResourceManager.GetString("ObjectGroupPositionYMax", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupPositionYMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupPositionYMin {
            get {
                return ResourceManager.GetString("ObjectGroupPositionYMin", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupPositionYName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupPositionYName {
            get {
                return ResourceManager.GetString("ObjectGroupPositionYName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectGroupPositionZName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectGroupPositionZName {
            get {
                return ResourceManager.GetString("ObjectGroupPositionZName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectNameMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectNameMax {
            get {
                return ResourceManager.GetString("ObjectNameMax", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjectSendName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjectSendName {
            get {
                return ResourceManager.GetString("ObjectSendName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjIDName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjIDName {
            get {
                return ResourceManager.GetString("ObjIDName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjLayerIdName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjLayerIdName {
            get {
                return ResourceManager.GetString("ObjLayerIdName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjPositionXName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjPositionXName {
            get {
                return ResourceManager.GetString("ObjPositionXName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjPositionYName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjPositionYName {
            get {
                return ResourceManager.GetString("ObjPositionYName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeBarDMName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeBarDMName {
            get {
                return ResourceManager.GetString("ObjTypeBarDMName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeBarEANName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeBarEANName {
            get {
                return ResourceManager.GetString("ObjTypeBarEANName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeBarITFName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeBarITFName {
            get {
                return ResourceManager.GetString("ObjTypeBarITFName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeBarName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeBarName {
            get {
                return ResourceManager.GetString("ObjTypeBarName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeBarQRName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeBarQRName {
            get {
                return ResourceManager.GetString("ObjTypeBarQRName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeFigureName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeFigureName {
            get {
                return ResourceManager.GetString("ObjTypeFigureName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeLogoName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeLogoName {
            get {
                return ResourceManager.GetString("ObjTypeLogoName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeTrueTypeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeTrueTypeName {
            get {
                return ResourceManager.GetString("ObjTypeTrueTypeName", resourceCulture);
            }
        }

        /// <summary>
        ///   ObjTypeTxtName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ObjTypeTxtName {
            get {
                return ResourceManager.GetString("ObjTypeTxtName", resourceCulture);
            }
        }

        /// <summary>
        ///   OccurrenceDate に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OccurrenceDate {
            get {
                return ResourceManager.GetString("OccurrenceDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Offline に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Offline {
            get {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }

        /// <summary>
        ///   OffsetCat に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OffsetCat {
            get {
                return ResourceManager.GetString("OffsetCat", resourceCulture);
            }
        }

        /// <summary>
        ///   OffTimeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OffTimeName {
            get {
                return ResourceManager.GetString("OffTimeName", resourceCulture);
            }
        }

        /// <summary>
        ///   One に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string One {
            get {
                return ResourceManager.GetString("One", resourceCulture);
            }
        }

        /// <summary>
        ///   OneDimCodeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OneDimCodeName {
            get {
                return ResourceManager.GetString("OneDimCodeName", resourceCulture);
            }
        }

        /// <summary>
        ///   OneShotMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OneShotMax {
            get {
                return ResourceManager.GetString("OneShotMax", resourceCulture);
            }
        }

        /// <summary>
        ///   OneShotMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OneShotMin {
            get {
                return ResourceManager.GetString("OneShotMin", resourceCulture);
            }
        }

        /// <summary>
        ///   OneShotName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OneShotName {
            get {
                return ResourceManager.GetString("OneShotName", resourceCulture);
            }
        }

        /// <summary>
        ///   Online に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Online {
            get {
                return ResourceManager.GetString("Online", resourceCulture);
            }
        }

        /// <summary>
        ///   OnTimeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OnTimeName {
            get {
                return ResourceManager.GetString("OnTimeName", resourceCulture);
            }
        }

        /// <summary>
        ///   OperatingStatus_None に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OperatingStatus_None {
            get {
                return ResourceManager.GetString("OperatingStatus_None", resourceCulture);
            }
        }

        /// <summary>
        ///   OperatingStatus_Operating に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OperatingStatus_Operating {
            get {
                return ResourceManager.GetString("OperatingStatus_Operating", resourceCulture);
            }
        }

        /// <summary>
        ///   OperatingStatus_Remote に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OperatingStatus_Remote {
            get {
                return ResourceManager.GetString("OperatingStatus_Remote", resourceCulture);
            }
        }

        /// <summary>
        ///   OperatingStatus_Setting に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OperatingStatus_Setting {
            get {
                return ResourceManager.GetString("OperatingStatus_Setting", resourceCulture);
            }
        }

        /// <summary>
        ///   OperationInfoName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OperationInfoName {
            get {
                return ResourceManager.GetString("OperationInfoName", resourceCulture);
            }
        }

        /// <summary>
        ///   OptimumOrderName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OptimumOrderName {
            get {
                return ResourceManager.GetString("OptimumOrderName", resourceCulture);
            }
        }

        /// <summary>
        ///   OrderBottomName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OrderBottomName {
            get {
                return ResourceManager.GetString("OrderBottomName", resourceCulture);
            }
        }

        /// <summary>
        ///   OrderLeftName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OrderLeftName {
            get {
                return ResourceManager.GetString("OrderLeftName", resourceCulture);
            }
        }

        /// <summary>
        ///   OrderNoneName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OrderNoneName {
            get {
                return ResourceManager.GetString("OrderNoneName", resourceCulture);
            }
        }

        /// <summary>
        ///   OrderRightName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OrderRightName {
            get {
                return ResourceManager.GetString("OrderRightName", resourceCulture);
            }
        }

        /// <summary>
        ///   OrderStopName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OrderStopName {
            get {
                return ResourceManager.GetString("OrderStopName", resourceCulture);
            }
        }

        /// <summary>
        ///   OrderTopName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OrderTopName {
            get {
                return ResourceManager.GetString("OrderTopName", resourceCulture);
            }
        }

        /// <summary>
        ///   OscillatorModelName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OscillatorModelName {
            get {
                return ResourceManager.GetString("OscillatorModelName", resourceCulture);
            }
        }

        /// <summary>
        ///   OverPrintIntervalName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverPrintIntervalName {
            get {
                return ResourceManager.GetString("OverPrintIntervalName", resourceCulture);
            }
        }

        /// <summary>
        ///   OverWriteCat に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverWriteCat {
            get {
                return ResourceManager.GetString("OverWriteCat", resourceCulture);
            }
        }

        /// <summary>
        ///   OverwritingCountMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverwritingCountMax {
            get {
                return ResourceManager.GetString("OverwritingCountMax", resourceCulture);
            }
        }

        /// <summary>
        ///   OverwritingCountMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverwritingCountMin {
            get {
                return ResourceManager.GetString("OverwritingCountMin", resourceCulture);
            }
        }

        /// <summary>
        ///   OverwritingCountName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverwritingCountName {
            get {
                return ResourceManager.GetString("OverwritingCountName", resourceCulture);
            }
        }

        /// <summary>
        ///   OverwritingIntervalMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverwritingIntervalMax {
            get {
                return ResourceManager.GetString("OverwritingIntervalMax", resourceCulture);
            }
        }

        /// <summary>
        ///   OverwritingIntervalMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverwritingIntervalMin {
            get {
                return ResourceManager.GetString("OverwritingIntervalMin", resourceCulture);
            }
        }

        /// <summary>
        ///   OverwritingIntervalName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string OverwritingIntervalName {
            get {
                return ResourceManager.GetString("OverwritingIntervalName", resourceCulture);
            }
        }

        /// <summary>
        ///   Parallel4Name に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Parallel4Name {
            get {
                return ResourceManager.GetString("Parallel4Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Parallel8Name に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Parallel8Name {
            get {
                return ResourceManager.GetString("Parallel8Name", resourceCulture);
            }
        }

        /// <summary>
        ///   parallelValueMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string parallelValueMax {
            get {
                return ResourceManager.GetString("parallelValueMax", resourceCulture);
            }
        }

        /// <summary>
        ///   parallelValueMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string parallelValueMin {
            get {
                return ResourceManager.GetString("parallelValueMin", resourceCulture);
            }
        }

        /// <summary>
        ///   parallelValueName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string parallelValueName {
            get {
                return ResourceManager.GetString("parallelValueName", resourceCulture);
            }
        }

        /// <summary>
        ///   Password に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }

        /// <summary>
        ///   Paste に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        /// <summary>
        ///   PastingProgress に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PastingProgress {
            get {
                return ResourceManager.GetString("PastingProgress", resourceCulture);
            }
        }

        /// <summary>
        ///   Pcb_ExposePatternName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Pcb_ExposePatternName {
            get {
                return ResourceManager.GetString("Pcb_ExposePatternName", resourceCulture);
            }
        }

        /// <summary>
        ///   Pcb_LeaveResistName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Pcb_LeaveResistName {
            get {
                return ResourceManager.GetString("Pcb_LeaveResistName", resourceCulture);
            }
        }

        /// <summary>
        ///   Plastic_BlackName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string Plastic_BlackName {
            get {
                return ResourceManager.GetString("Plastic_BlackName", resourceCulture);
            }
        }

        /// <summary>
        ///   PointIrradiateName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PointIrradiateName {
            get {
                return ResourceManager.GetString("PointIrradiateName", resourceCulture);
            }
        }

        /// <summary>
        ///   PointXPosMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PointXPosMax {
            get {
                return ResourceManager.GetString("PointXPosMax", resourceCulture);
            }
        }

        /// <summary>
        ///   PointXPosMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PointXPosMin {
            get {
                return ResourceManager.GetString("PointXPosMin", resourceCulture);
            }
        }

        /// <summary>
        ///   PointYPosMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PointYPosMax {
            get {
                return ResourceManager.GetString("PointYPosMax", resourceCulture);
            }
        }

        /// <summary>
        ///   PointYPosMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PointYPosMin {
            get {
                return ResourceManager.GetString("PointYPosMin", resourceCulture);
            }
        }

        /// <summary>
        ///   PortMax に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PortMax {
            get {
                return ResourceManager.GetString("PortMax", resourceCulture);
            }
        }

        /// <summary>
        ///   PortMin に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PortMin {
            get {
                return ResourceManager.GetString("PortMin", resourceCulture);
            }
        }

        /// <summary>
        ///   PositionCat に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PositionCat {
            get {
                return ResourceManager.GetString("PositionCat", resourceCulture);
            }
        }

        /// <summary>
        ///   PowerCorrectionName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PowerCorrectionName {
            get {
                return ResourceManager.GetString("PowerCorrectionName", resourceCulture);
            }
        }

        /// <summary>
        ///   PrallelInName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PrallelInName {
            get {
                return ResourceManager.GetString("PrallelInName", resourceCulture);
            }
        }

        /// <summary>
        ///   PrepRunName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PrepRunName {
            get {
                return ResourceManager.GetString("PrepRunName", resourceCulture);
            }
        }

        /// <summary>
        ///   ProductPackage_SingeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ProductPackage_SingeName {
            get {
                return ResourceManager.GetString("ProductPackage_SingeName", resourceCulture);
            }
        }

        /// <summary>
        ///   ProductPackage_SkipMarkingName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string ProductPackage_SkipMarkingName {
            get {
                return ResourceManager.GetString("ProductPackage_SkipMarkingName", resourceCulture);
            }
        }

        /// <summary>
        ///   PulseCycleHzName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PulseCycleHzName {
            get {
                return ResourceManager.GetString("PulseCycleHzName", resourceCulture);
            }
        }

        /// <summary>
        ///   PulseCycleName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PulseCycleName {
            get {
                return ResourceManager.GetString("PulseCycleName", resourceCulture);
            }
        }

        /// <summary>
        ///   PulseCycleOffsetName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PulseCycleOffsetName {
            get {
                return ResourceManager.GetString("PulseCycleOffsetName", resourceCulture);
            }
        }

        /// <summary>
        ///   PulseWidthMicrosecName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PulseWidthMicrosecName {
            get {
                return ResourceManager.GetString("PulseWidthMicrosecName", resourceCulture);
            }
        }

        /// <summary>
        ///   PumpedName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PumpedName {
            get {
                return ResourceManager.GetString("PumpedName", resourceCulture);
            }
        }

        /// <summary>
        ///   PumpingName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PumpingName {
            get {
                return ResourceManager.GetString("PumpingName", resourceCulture);
            }
        }

        /// <summary>
        ///   PV200CommandPort に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PV200CommandPort {
            get {
                return ResourceManager.GetString("PV200CommandPort", resourceCulture);
            }
        }

        /// <summary>
        ///   PV200DataPort に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PV200DataPort {
            get {
                return ResourceManager.GetString("PV200DataPort", resourceCulture);
            }
        }

        /// <summary>
        ///   PwmName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string PwmName {
            get {
                return ResourceManager.GetString("PwmName", resourceCulture);
            }
        }

        /// <summary>
        ///   QRBarcodeModeName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string QRBarcodeModeName {
            get {
                return ResourceManager.GetString("QRBarcodeModeName", resourceCulture);
            }
        }

        /// <summary>
        ///   QRModeAlnumName に類似した再検索されたローカライズ済みの文字列を検索します。
        /// </summary>
        public static string QRModeAlnumName {
            get {
                return ResourceManager.GetString("QRModeAlnumName", resourceCulture);
            }
        }

/// <summary>
///   QRModeBinaryName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string QRModeBinaryName {
    get {
        return ResourceManager.GetString("QRModeBinaryName", resourceCulture);
    }
}

/// <summary>
///   QRModeKanjiName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string QRModeKanjiName {
    get {
        return ResourceManager.GetString("QRModeKanjiName", resourceCulture);
    }
}

/// <summary>
///   QRModeMixedName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string QRModeMixedName {
    get {
        return ResourceManager.GetString("QRModeMixedName", resourceCulture);
    }
}

/// <summary>
///   QRModeNumName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string QRModeNumName {
    get {
        return ResourceManager.GetString("QRModeNumName", resourceCulture);
    }
}

/// <summary>
///   QRModeTextName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string QRModeTextName {
    get {
        return ResourceManager.GetString("QRModeTextName", resourceCulture);
    }
}

/// <summary>
///   QualityAdjustCat に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string QualityAdjustCat {
    get {
        return ResourceManager.GetString("QualityAdjustCat", resourceCulture);
    }
}

/// <summary>
///   RadixNameFormat1 に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RadixNameFormat1 {
    get {
        return ResourceManager.GetString("RadixNameFormat1", resourceCulture);
    }
}

/// <summary>
///   RadixNameFormat2 に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RadixNameFormat2 {
    get {
        return ResourceManager.GetString("RadixNameFormat2", resourceCulture);
    }
}

/// <summary>
///   RankCat に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RankCat {
    get {
        return ResourceManager.GetString("RankCat", resourceCulture);
    }
}

/// <summary>
///   RankCondition1Name に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RankCondition1Name {
    get {
        return ResourceManager.GetString("RankCondition1Name", resourceCulture);
    }
}

/// <summary>
///   RankCondition2Name に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RankCondition2Name {
    get {
        return ResourceManager.GetString("RankCondition2Name", resourceCulture);
    }
}

/// <summary>
///   RankCondition3Name に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RankCondition3Name {
    get {
        return ResourceManager.GetString("RankCondition3Name", resourceCulture);
    }
}

/// <summary>
///   RankCondition4Name に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RankCondition4Name {
    get {
        return ResourceManager.GetString("RankCondition4Name", resourceCulture);
    }
}

/// <summary>
///   RankMarkCharName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RankMarkCharName {
    get {
        return ResourceManager.GetString("RankMarkCharName", resourceCulture);
    }
}

/// <summary>
///   ReadingResponseName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string ReadingResponseName {
    get {
        return ResourceManager.GetString("ReadingResponseName", resourceCulture);
    }
}

/// <summary>
///   RectAdjustName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RectAdjustName {
    get {
        return ResourceManager.GetString("RectAdjustName", resourceCulture);
    }
}

/// <summary>
///   Redo に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string Redo {
    get {
        return ResourceManager.GetString("Redo", resourceCulture);
    }
}

/// <summary>
///   RefreshMonName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RefreshMonName {
    get {
        return ResourceManager.GetString("RefreshMonName", resourceCulture);
    }
}

/// <summary>
///   RefreshSunName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RefreshSunName {
    get {
        return ResourceManager.GetString("RefreshSunName", resourceCulture);
    }
}

/// <summary>
///   ReleaseRemoteSurplessConfirmMessage に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string ReleaseRemoteSurplessConfirmMessage {
    get {
        return ResourceManager.GetString("ReleaseRemoteSurplessConfirmMessage", resourceCulture);
    }
}

/// <summary>
///   RemoteBootSettingName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RemoteBootSettingName {
    get {
        return ResourceManager.GetString("RemoteBootSettingName", resourceCulture);
    }
}

/// <summary>
///   RemoteControl に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RemoteControl {
    get {
        return ResourceManager.GetString("RemoteControl", resourceCulture);
    }
}

/// <summary>
///   RemoteControledByTerminalName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RemoteControledByTerminalName {
    get {
        return ResourceManager.GetString("RemoteControledByTerminalName", resourceCulture);
    }
}

/// <summary>
///   RepeatedVectorLineColorName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RepeatedVectorLineColorName {
    get {
        return ResourceManager.GetString("RepeatedVectorLineColorName", resourceCulture);
    }
}

/// <summary>
///   RES_ABR30SettingFileNo に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ABR30SettingFileNo {
    get {
        return ResourceManager.GetString("RES_ABR30SettingFileNo", resourceCulture);
    }
}

/// <summary>
///   RES_Abs_Black に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_Abs_Black {
    get {
        return ResourceManager.GetString("RES_Abs_Black", resourceCulture);
    }
}

/// <summary>
///   RES_Abs_White に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_Abs_White {
    get {
        return ResourceManager.GetString("RES_Abs_White", resourceCulture);
    }
}

/// <summary>
///   RES_AccessAuthorities に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AccessAuthorities {
    get {
        return ResourceManager.GetString("RES_AccessAuthorities", resourceCulture);
    }
}

/// <summary>
///   RES_Add に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_Add {
    get {
        return ResourceManager.GetString("RES_Add", resourceCulture);
    }
}

/// <summary>
///   RES_AddAutoSettingItems に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AddAutoSettingItems {
    get {
        return ResourceManager.GetString("RES_AddAutoSettingItems", resourceCulture);
    }
}

/// <summary>
///   RES_AddCondition に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AddCondition {
    get {
        return ResourceManager.GetString("RES_AddCondition", resourceCulture);
    }
}

/// <summary>
///   RES_AddFile に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AddFile {
    get {
        return ResourceManager.GetString("RES_AddFile", resourceCulture);
    }
}

/// <summary>
///   RES_AddNew に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AddNew {
    get {
        return ResourceManager.GetString("RES_AddNew", resourceCulture);
    }
}

/// <summary>
///   RES_AddNewItem に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AddNewItem {
    get {
        return ResourceManager.GetString("RES_AddNewItem", resourceCulture);
    }
}

/// <summary>
///   RES_AddRestoreItems に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AddRestoreItems {
    get {
        return ResourceManager.GetString("RES_AddRestoreItems", resourceCulture);
    }
}

/// <summary>
///   RES_AdjustCharacterWidth に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AdjustCharacterWidth {
    get {
        return ResourceManager.GetString("RES_AdjustCharacterWidth", resourceCulture);
    }
}

/// <summary>
///   RES_AirFiltersReplacement に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AirFiltersReplacement {
    get {
        return ResourceManager.GetString("RES_AirFiltersReplacement", resourceCulture);
    }
}

/// <summary>
///   RES_AirFiltersReplacementInterval に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AirFiltersReplacementInterval {
    get {
        return ResourceManager.GetString("RES_AirFiltersReplacementInterval", resourceCulture);
    }
}

/// <summary>
///   RES_AlignCenter に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AlignCenter {
    get {
        return ResourceManager.GetString("RES_AlignCenter", resourceCulture);
    }
}

/// <summary>
///   RES_AlignLeft に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AlignLeft {
    get {
        return ResourceManager.GetString("RES_AlignLeft", resourceCulture);
    }
}

/// <summary>
///   RES_AlignMiddle に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AlignMiddle {
    get {
        return ResourceManager.GetString("RES_AlignMiddle", resourceCulture);
    }
}

/// <summary>
///   RES_AlignTop に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AlignTop {
    get {
        return ResourceManager.GetString("RES_AlignTop", resourceCulture);
    }
}

/// <summary>
///   RES_AllFilesSupported に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AllFilesSupported {
    get {
        return ResourceManager.GetString("RES_AllFilesSupported", resourceCulture);
    }
}

/// <summary>
///   RES_AllMacCanBeWritten に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AllMacCanBeWritten {
    get {
        return ResourceManager.GetString("RES_AllMacCanBeWritten", resourceCulture);
    }
}

/// <summary>
///   RES_AllMacWritten に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AllMacWritten {
    get {
        return ResourceManager.GetString("RES_AllMacWritten", resourceCulture);
    }
}

/// <summary>
///   RES_AllowToStopHalfwayName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AllowToStopHalfwayName {
    get {
        return ResourceManager.GetString("RES_AllowToStopHalfwayName", resourceCulture);
    }
}

/// <summary>
///   RES_AllThreeDimShapes に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AllThreeDimShapes {
    get {
        return ResourceManager.GetString("RES_AllThreeDimShapes", resourceCulture);
    }
}

/// <summary>
///   RES_AltpFileName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AltpFileName {
    get {
        return ResourceManager.GetString("RES_AltpFileName", resourceCulture);
    }
}

/// <summary>
///   RES_Alx_HighRelief に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_Alx_HighRelief {
    get {
        return ResourceManager.GetString("RES_Alx_HighRelief", resourceCulture);
    }
}

/// <summary>
///   RES_Alx_LowRelief に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_Alx_LowRelief {
    get {
        return ResourceManager.GetString("RES_Alx_LowRelief", resourceCulture);
    }
}

/// <summary>
///   RES_AnalogCurrentSignalName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AnalogCurrentSignalName {
    get {
        return ResourceManager.GetString("RES_AnalogCurrentSignalName", resourceCulture);
    }
}

/// <summary>
///   RES_AngleX に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AngleX {
    get {
        return ResourceManager.GetString("RES_AngleX", resourceCulture);
    }
}

/// <summary>
///   RES_AngleY に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AngleY {
    get {
        return ResourceManager.GetString("RES_AngleY", resourceCulture);
    }
}

/// <summary>
///   RES_AngleZ に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AngleZ {
    get {
        return ResourceManager.GetString("RES_AngleZ", resourceCulture);
    }
}

/// <summary>
///   RES_AperiodicDataSizeName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AperiodicDataSizeName {
    get {
        return ResourceManager.GetString("RES_AperiodicDataSizeName", resourceCulture);
    }
}

/// <summary>
///   RES_Apply に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_Apply {
    get {
        return ResourceManager.GetString("RES_Apply", resourceCulture);
    }
}

/// <summary>
///   RES_ApplyFile に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ApplyFile {
    get {
        return ResourceManager.GetString("RES_ApplyFile", resourceCulture);
    }
}

/// <summary>
///   RES_ApplySetting に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ApplySetting {
    get {
        return ResourceManager.GetString("RES_ApplySetting", resourceCulture);
    }
}

/// <summary>
///   RES_ApplySmartSettingConfirmationMsgHeader に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ApplySmartSettingConfirmationMsgHeader {
    get {
        return ResourceManager.GetString("RES_ApplySmartSettingConfirmationMsgHeader", resourceCulture);
    }
}

/// <summary>
///   RES_ApplySystemOffsetPowerName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ApplySystemOffsetPowerName {
    get {
        return ResourceManager.GetString("RES_ApplySystemOffsetPowerName", resourceCulture);
    }
}

/// <summary>
///   RES_ArcElementName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ArcElementName {
    get {
        return ResourceManager.GetString("RES_ArcElementName", resourceCulture);
    }
}

/// <summary>
///   RES_ArcFirstRowFormat に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ArcFirstRowFormat {
    get {
        return ResourceManager.GetString("RES_ArcFirstRowFormat", resourceCulture);
    }
}

/// <summary>
///   RES_ArcSecondRowFormat に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ArcSecondRowFormat {
    get {
        return ResourceManager.GetString("RES_ArcSecondRowFormat", resourceCulture);
    }
}

/// <summary>
///   RES_ASCIICode5COptionName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ASCIICode5COptionName {
    get {
        return ResourceManager.GetString("RES_ASCIICode5COptionName", resourceCulture);
    }
}

/// <summary>
///   RES_ASCIICode60OptionName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ASCIICode60OptionName {
    get {
        return ResourceManager.GetString("RES_ASCIICode60OptionName", resourceCulture);
    }
}

/// <summary>
///   RES_ASCIICode7EOptionName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_ASCIICode7EOptionName {
    get {
        return ResourceManager.GetString("RES_ASCIICode7EOptionName", resourceCulture);
    }
}

/// <summary>
///   RES_AskToNameDesktopSetting に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AskToNameDesktopSetting {
    get {
        return ResourceManager.GetString("RES_AskToNameDesktopSetting", resourceCulture);
    }
}

/// <summary>
///   RES_AskToRestartAppToApplyChanges に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AskToRestartAppToApplyChanges {
    get {
        return ResourceManager.GetString("RES_AskToRestartAppToApplyChanges", resourceCulture);
    }
}

/// <summary>
///   RES_AutoCorrection に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AutoCorrection {
    get {
        return ResourceManager.GetString("RES_AutoCorrection", resourceCulture);
    }
}

/// <summary>
///   RES_AutoExposureName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AutoExposureName {
    get {
        return ResourceManager.GetString("RES_AutoExposureName", resourceCulture);
    }
}

/// <summary>
///   RES_AutoFocusCategoryName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AutoFocusCategoryName {
    get {
        return ResourceManager.GetString("RES_AutoFocusCategoryName", resourceCulture);
    }
}

/// <summary>
///   RES_AutoFocusName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AutoFocusName {
    get {
        return ResourceManager.GetString("RES_AutoFocusName", resourceCulture);
    }
}

/// <summary>
///   RES_AutoFpsOffName に類似した再検索されたローカライズ済みの文字列を検索します。
/// </summary>
public static string RES_AutoFpsOffName {
    get {
        return ResourceManager.GetString("RES_AutoFpsOffName", resourceCulture);
    }
}
}
}
