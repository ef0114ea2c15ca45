namespace LmData.Properties {
    public partial class Resources {
        
        public static string RES_XamColorPicker_CancelCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_CancelCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_CurrentColorCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_CurrentColorCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_CurrentPaletteCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_CurrentPaletteCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_CyanCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_CyanCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_DialogCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_DialogCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_GreenCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_GreenCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_HueCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_HueCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_LightnessCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_LightnessCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_MagentaCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_MagentaCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_RedCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_RedCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_SaturationCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_SaturationCaption", resourceCulture);
            }
        }
        
        public static string RES_XamColorPicker_YellowCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_YellowCaption", resourceCulture);
            }
        }
        
        public static string RES_YenSignName {
            get {
                return ResourceManager.GetString("RES_YenSignName", resourceCulture);
            }
        }
        
        public static string RES_YesButtonContent {
            get {
                return ResourceManager.GetString("RES_YesButtonContent", resourceCulture);
            }
        }
        
        public static string RES_ZlmFileName {
            get {
                return ResourceManager.GetString("RES_ZlmFileName", resourceCulture);
            }
        }
        
        public static string ResetCounterName {
            get {
                return ResourceManager.GetString("ResetCounterName", resourceCulture);
            }
        }
        
        public static string ResetEveryDayName {
            get {
                return ResourceManager.GetString("ResetEveryDayName", resourceCulture);
            }
        }
        
        public static string ResolutionName {
            get {
                return ResourceManager.GetString("ResolutionName", resourceCulture);
            }
        }
        
        public static string ResourceKeyName {
            get {
                return ResourceManager.GetString("ResourceKeyName", resourceCulture);
            }
        }
        
        public static string ResponseCommandSkipTypeName {
            get {
                return ResourceManager.GetString("ResponseCommandSkipTypeName", resourceCulture);
            }
        }
        
        public static string ReverseColorName {
            get {
                return ResourceManager.GetString("ReverseColorName", resourceCulture);
            }
        }
        
        public static string RightBottomCornerPowerCorrectionName {
            get {
                return ResourceManager.GetString("RightBottomCornerPowerCorrectionName", resourceCulture);
            }
        }
        
        public static string RightEdgePowerCorrectionName {
            get {
                return ResourceManager.GetString("RightEdgePowerCorrectionName", resourceCulture);
            }
        }
        
        public static string RightTopCornerPowerCorrectionName {
            get {
                return ResourceManager.GetString("RightTopCornerPowerCorrectionName", resourceCulture);
            }
        }
        
        public static string RotateAdjustValueMax {
            get {
                return ResourceManager.GetString("RotateAdjustValueMax", resourceCulture);
            }
        }
        
        public static string RotateAdjustValueMin {
            get {
                return ResourceManager.GetString("RotateAdjustValueMin", resourceCulture);
            }
        }
        
        public static string RotateAdjustValueName {
            get {
                return ResourceManager.GetString("RotateAdjustValueName", resourceCulture);
            }
        }
        
        public static string RotateCat {
            get {
                return ResourceManager.GetString("RotateCat", resourceCulture);
            }
        }
        
        public static string RotateOffsetMax {
            get {
                return ResourceManager.GetString("RotateOffsetMax", resourceCulture);
            }
        }
        
        public static string RotateOffsetMin {
            get {
                return ResourceManager.GetString("RotateOffsetMin", resourceCulture);
            }
        }
        
        public static string RotateOffsetName {
            get {
                return ResourceManager.GetString("RotateOffsetName", resourceCulture);
            }
        }
        
        public static string RowAdjustName {
            get {
                return ResourceManager.GetString("RowAdjustName", resourceCulture);
            }
        }
        
        public static string RowMax {
            get {
                return ResourceManager.GetString("RowMax", resourceCulture);
            }
        }
        
        public static string RowMin {
            get {
                return ResourceManager.GetString("RowMin", resourceCulture);
            }
        }
        
        public static string RowName {
            get {
                return ResourceManager.GetString("RowName", resourceCulture);
            }
        }
        
        public static string RowStepName {
            get {
                return ResourceManager.GetString("RowStepName", resourceCulture);
            }
        }
        
        public static string RowTargetMax {
            get {
                return ResourceManager.GetString("RowTargetMax", resourceCulture);
            }
        }
        
        public static string RowTargetMin {
            get {
                return ResourceManager.GetString("RowTargetMin", resourceCulture);
            }
        }
        
        public static string RowTargetName {
            get {
                return ResourceManager.GetString("RowTargetName", resourceCulture);
            }
        }
        
        public static string RS232CPortUsePurpsoe {
            get {
                return ResourceManager.GetString("RS232CPortUsePurpsoe", resourceCulture);
            }
        }
        
        public static string RS232CSettingName {
            get {
                return ResourceManager.GetString("RS232CSettingName", resourceCulture);
            }
        }
        
        public static string RULER_SIZE {
            get {
                return ResourceManager.GetString("RULER_SIZE", resourceCulture);
            }
        }
        
        public static string RulerThumbColorName {
            get {
                return ResourceManager.GetString("RulerThumbColorName", resourceCulture);
            }
        }
        
        public static string RulerTickColorName {
            get {
                return ResourceManager.GetString("RulerTickColorName", resourceCulture);
            }
        }
        
        public static string SandRAdjustCat {
            get {
                return ResourceManager.GetString("SandRAdjustCat", resourceCulture);
            }
        }
        
        public static string SandRCat {
            get {
                return ResourceManager.GetString("SandRCat", resourceCulture);
            }
        }
        
        public static string SandRCntCat {
            get {
                return ResourceManager.GetString("SandRCntCat", resourceCulture);
            }
        }
        
        public static string SandRFineCat {
            get {
                return ResourceManager.GetString("SandRFineCat", resourceCulture);
            }
        }
        
        public static string Saturday {
            get {
                return ResourceManager.GetString("Saturday", resourceCulture);
            }
        }
        
        public static string SaveAsBtnName {
            get {
                return ResourceManager.GetString("SaveAsBtnName", resourceCulture);
            }
        }
        
        public static string SaveFileName {
            get {
                return ResourceManager.GetString("SaveFileName", resourceCulture);
            }
        }
        
        public static string SavingSettings {
            get {
                return ResourceManager.GetString("SavingSettings", resourceCulture);
            }
        }
        
        public static string Scale_Setting {
            get {
                return ResourceManager.GetString("Scale_Setting", resourceCulture);
            }
        }
        
        public static string ScaleForegroundColorName {
            get {
                return ResourceManager.GetString("ScaleForegroundColorName", resourceCulture);
            }
        }
        
        public static string ScanSpeedName {
            get {
                return ResourceManager.GetString("ScanSpeedName", resourceCulture);
            }
        }
        
        public static string ScanSpeedOffsetName {
            get {
                return ResourceManager.GetString("ScanSpeedOffsetName", resourceCulture);
            }
        }
        
        public static string SelectedVectorLineColorName {
            get {
                return ResourceManager.GetString("SelectedVectorLineColorName", resourceCulture);
            }
        }
        
        public static string SensorInByTerminalName {
            get {
                return ResourceManager.GetString("SensorInByTerminalName", resourceCulture);
            }
        }
        
        public static string SerialDataNo {
            get {
                return ResourceManager.GetString("SerialDataNo", resourceCulture);
            }
        }
        
        public static string SETName {
            get {
                return ResourceManager.GetString("SETName", resourceCulture);
            }
        }
        
        public static string SetRemoteSurplessConfirmMessage {
            get {
                return ResourceManager.GetString("SetRemoteSurplessConfirmMessage", resourceCulture);
            }
        }
        
        public static string SettingName1 {
            get {
                return ResourceManager.GetString("SettingName1", resourceCulture);
            }
        }
        
        public static string SettingOwner {
            get {
                return ResourceManager.GetString("SettingOwner", resourceCulture);
            }
        }
        
        public static string SettingValue {
            get {
                return ResourceManager.GetString("SettingValue", resourceCulture);
            }
        }
        
        public static string ShutterControledByTerminalName {
            get {
                return ResourceManager.GetString("ShutterControledByTerminalName", resourceCulture);
            }
        }
        
        public static string SingleAdjustName {
            get {
                return ResourceManager.GetString("SingleAdjustName", resourceCulture);
            }
        }
        
        public static string SkipMarkingNoneName {
            get {
                return ResourceManager.GetString("SkipMarkingNoneName", resourceCulture);
            }
        }
        
        public static string SkipMarkingSkip1CellName {
            get {
                return ResourceManager.GetString("SkipMarkingSkip1CellName", resourceCulture);
            }
        }
        
        public static string SkipMarkingSkip2CellsName {
            get {
                return ResourceManager.GetString("SkipMarkingSkip2CellsName", resourceCulture);
            }
        }
        
        public static string SkipName {
            get {
                return ResourceManager.GetString("SkipName", resourceCulture);
            }
        }
        
        public static string SlimTextName {
            get {
                return ResourceManager.GetString("SlimTextName", resourceCulture);
            }
        }
        
        public static string SlotName {
            get {
                return ResourceManager.GetString("SlotName", resourceCulture);
            }
        }
        
        public static string SRAnchorLeftBottomName {
            get {
                return ResourceManager.GetString("SRAnchorLeftBottomName", resourceCulture);
            }
        }
        
        public static string SRAnchorLeftTopName {
            get {
                return ResourceManager.GetString("SRAnchorLeftTopName", resourceCulture);
            }
        }
        
        public static string SRAnchorRightBottomName {
            get {
                return ResourceManager.GetString("SRAnchorRightBottomName", resourceCulture);
            }
        }
        
        public static string SRAnchorRightTopName {
            get {
                return ResourceManager.GetString("SRAnchorRightTopName", resourceCulture);
            }
        }
        
        public static string SRCountOptionCountMarkOffName {
            get {
                return ResourceManager.GetString("SRCountOptionCountMarkOffName", resourceCulture);
            }
        }
        
        public static string SRCountOptionNoneName {
            get {
                return ResourceManager.GetString("SRCountOptionNoneName", resourceCulture);
            }
        }
        
        public static string SRMarkDirHorizontalName {
            get {
                return ResourceManager.GetString("SRMarkDirHorizontalName", resourceCulture);
            }
        }
        
        public static string SRMarkDirVerticalName {
            get {
                return ResourceManager.GetString("SRMarkDirVerticalName", resourceCulture);
            }
        }
        
        public static string StartCodeExistenceName {
            get {
                return ResourceManager.GetString("StartCodeExistenceName", resourceCulture);
            }
        }
        
        public static string StartColName {
            get {
                return ResourceManager.GetString("StartColName", resourceCulture);
            }
        }
        
        public static string StartPointName {
            get {
                return ResourceManager.GetString("StartPointName", resourceCulture);
            }
        }
        
        public static string StartRowName {
            get {
                return ResourceManager.GetString("StartRowName", resourceCulture);
            }
        }
        
        public static string StartUpTest {
            get {
                return ResourceManager.GetString("StartUpTest", resourceCulture);
            }
        }
        
        public static string StepRepeatEnabledName {
            get {
                return ResourceManager.GetString("StepRepeatEnabledName", resourceCulture);
            }
        }
        
        public static string StepRepeatStepSettingsName {
            get {
                return ResourceManager.GetString("StepRepeatStepSettingsName", resourceCulture);
            }
        }
        
        public static string StepSetName {
            get {
                return ResourceManager.GetString("StepSetName", resourceCulture);
            }
        }
        
        public static string StepValueMax {
            get {
                return ResourceManager.GetString("StepValueMax", resourceCulture);
            }
        }
        
        public static string StepValueMin {
            get {
                return ResourceManager.GetString("StepValueMin", resourceCulture);
            }
        }
        
        public static string StepValueName {
            get {
                return ResourceManager.GetString("StepValueName", resourceCulture);
            }
        }
        
        public static string Sunday {
            get {
                return ResourceManager.GetString("Sunday", resourceCulture);
            }
        }
        
        public static string SysAngleOffsetMax {
            get {
                return ResourceManager.GetString("SysAngleOffsetMax", resourceCulture);
            }
        }
        
        public static string SysAngleOffsetMin {
            get {
                return ResourceManager.GetString("SysAngleOffsetMin", resourceCulture);
            }
        }
        
        public static string SysAngleOffsetName {
            get {
                return ResourceManager.GetString("SysAngleOffsetName", resourceCulture);
            }
        }
        
        public static string SysDateName {
            get {
                return ResourceManager.GetString("SysDateName", resourceCulture);
            }
        }
        
        public static string SysLaserPowerOffsetMax {
            get {
                return ResourceManager.GetString("SysLaserPowerOffsetMax", resourceCulture);
            }
        }
        
        public static string SysLaserPowerOffsetMin {
            get {
                return ResourceManager.GetString("SysLaserPowerOffsetMin", resourceCulture);
            }
        }
        
        public static string SysOffsetXMax {
            get {
                return ResourceManager.GetString("SysOffsetXMax", resourceCulture);
            }
        }
        
        public static string SysOffsetXMin {
            get {
                return ResourceManager.GetString("SysOffsetXMin", resourceCulture);
            }
        }
        
        public static string SysOffsetXName {
            get {
                return ResourceManager.GetString("SysOffsetXName", resourceCulture);
            }
        }
        
        public static string SysOffsetYMax {
            get {
                return ResourceManager.GetString("SysOffsetYMax", resourceCulture);
            }
        }
        
        public static string SysOffsetYMin {
            get {
                return ResourceManager.GetString("SysOffsetYMin", resourceCulture);
            }
        }
        
        public static string SysOffsetYName {
            get {
                return ResourceManager.GetString("SysOffsetYName", resourceCulture);
            }
        }
        
        public static string SysOffsetZName {
            get {
                return ResourceManager.GetString("SysOffsetZName", resourceCulture);
            }
        }
        
        public static string SysScaleOffsetXMax {
            get {
                return ResourceManager.GetString("SysScaleOffsetXMax", resourceCulture);
            }
        }
        
        public static string SysScaleOffsetXMin {
            get {
                return ResourceManager.GetString("SysScaleOffsetXMin", resourceCulture);
            }
        }
        
        public static string SysScaleOffsetXName {
            get {
                return ResourceManager.GetString("SysScaleOffsetXName", resourceCulture);
            }
        }
        
        public static string SysScaleOffsetYMax {
            get {
                return ResourceManager.GetString("SysScaleOffsetYMax", resourceCulture);
            }
        }
        
        public static string SysScaleOffsetYMin {
            get {
                return ResourceManager.GetString("SysScaleOffsetYMin", resourceCulture);
            }
        }
        
        public static string SysScaleOffsetYName {
            get {
                return ResourceManager.GetString("SysScaleOffsetYName", resourceCulture);
            }
        }
        
        public static string SystemInfoCat {
            get {
                return ResourceManager.GetString("SystemInfoCat", resourceCulture);
            }
        }
        
        public static string SystemInfoName {
            get {
                return ResourceManager.GetString("SystemInfoName", resourceCulture);
            }
        }
        
        public static string SystemReserveBoardTypeName {
            get {
                return ResourceManager.GetString("SystemReserveBoardTypeName", resourceCulture);
            }
        }
        
        public static string SystemReserveCat {
            get {
                return ResourceManager.GetString("SystemReserveCat", resourceCulture);
            }
        }
        
        public static string SystemReservePcbLockName {
            get {
                return ResourceManager.GetString("SystemReservePcbLockName", resourceCulture);
            }
        }
        
        public static string SystemReserveSerialNumName {
            get {
                return ResourceManager.GetString("SystemReserveSerialNumName", resourceCulture);
            }
        }
        
        public static string SystemReserveSettingName {
            get {
                return ResourceManager.GetString("SystemReserveSettingName", resourceCulture);
            }
        }
        
        public static string TargetMachineSelectDialog {
            get {
                return ResourceManager.GetString("TargetMachineSelectDialog", resourceCulture);
            }
        }
        
        public static string TargetObjNumName {
            get {
                return ResourceManager.GetString("TargetObjNumName", resourceCulture);
            }
        }
        
        public static string TerminalName {
            get {
                return ResourceManager.GetString("TerminalName", resourceCulture);
            }
        }
        
        public static string TerminalNo {
            get {
                return ResourceManager.GetString("TerminalNo", resourceCulture);
            }
        }
        
        public static string TerminalOff {
            get {
                return ResourceManager.GetString("TerminalOff", resourceCulture);
            }
        }
        
        public static string TerminalOn {
            get {
                return ResourceManager.GetString("TerminalOn", resourceCulture);
            }
        }
        
        public static string TerminalReserved {
            get {
                return ResourceManager.GetString("TerminalReserved", resourceCulture);
            }
        }
        
        public static string TerminalStatus {
            get {
                return ResourceManager.GetString("TerminalStatus", resourceCulture);
            }
        }
        
        public static string TestMarkingCat {
            get {
                return ResourceManager.GetString("TestMarkingCat", resourceCulture);
            }
        }
        
        public static string TestMarkingName {
            get {
                return ResourceManager.GetString("TestMarkingName", resourceCulture);
            }
        }
        
        public static string TextBaseAngleName {
            get {
                return ResourceManager.GetString("TextBaseAngleName", resourceCulture);
            }
        }
        
        public static string TextBoldWeightName {
            get {
                return ResourceManager.GetString("TextBoldWeightName", resourceCulture);
            }
        }
        
        public static string TextCenterXPosName {
            get {
                return ResourceManager.GetString("TextCenterXPosName", resourceCulture);
            }
        }
        
        public static string TextCenterYPosName {
            get {
                return ResourceManager.GetString("TextCenterYPosName", resourceCulture);
            }
        }
        
        public static string TextCharHeightName {
            get {
                return ResourceManager.GetString("TextCharHeightName", resourceCulture);
            }
        }
        
        public static string TextCharIntAngleName {
            get {
                return ResourceManager.GetString("TextCharIntAngleName", resourceCulture);
            }
        }
        
        public static string TextCharIntName {
            get {
                return ResourceManager.GetString("TextCharIntName", resourceCulture);
            }
        }
        
        public static string TextCharWidthName {
            get {
                return ResourceManager.GetString("TextCharWidthName", resourceCulture);
            }
        }
        
        public static string TextDirectionInwardName {
            get {
                return ResourceManager.GetString("TextDirectionInwardName", resourceCulture);
            }
        }
        
        public static string TextDirectionOutwardName {
            get {
                return ResourceManager.GetString("TextDirectionOutwardName", resourceCulture);
            }
        }
        
        public static string TextFillPitchName {
            get {
                return ResourceManager.GetString("TextFillPitchName", resourceCulture);
            }
        }
        
        public static string TextFontName {
            get {
                return ResourceManager.GetString("TextFontName", resourceCulture);
            }
        }
        
        public static string TextLayoutFixedName {
            get {
                return ResourceManager.GetString("TextLayoutFixedName", resourceCulture);
            }
        }
        
        public static string TextLayoutJustifiedName {
            get {
                return ResourceManager.GetString("TextLayoutJustifiedName", resourceCulture);
            }
        }
        
        public static string TextLayoutProportional1Name {
            get {
                return ResourceManager.GetString("TextLayoutProportional1Name", resourceCulture);
            }
        }
        
        public static string TextLayoutProportional2Name {
            get {
                return ResourceManager.GetString("TextLayoutProportional2Name", resourceCulture);
            }
        }
        
        public static string TextLayoutProportional3Name {
            get {
                return ResourceManager.GetString("TextLayoutProportional3Name", resourceCulture);
            }
        }
        
        public static string TextLayoutTypeName {
            get {
                return ResourceManager.GetString("TextLayoutTypeName", resourceCulture);
            }
        }
        
        public static string TextLineIntName {
            get {
                return ResourceManager.GetString("TextLineIntName", resourceCulture);
            }
        }
        
        public static string TextOriginCenterName {
            get {
                return ResourceManager.GetString("TextOriginCenterName", resourceCulture);
            }
        }
        
        public static string TextOriginLeftName {
            get {
                return ResourceManager.GetString("TextOriginLeftName", resourceCulture);
            }
        }
        
        public static string TextOriginName {
            get {
                return ResourceManager.GetString("TextOriginName", resourceCulture);
            }
        }
        
        public static string TextOriginRightName {
            get {
                return ResourceManager.GetString("TextOriginRightName", resourceCulture);
            }
        }
        
        public static string TextPreviewSize {
            get {
                return ResourceManager.GetString("TextPreviewSize", resourceCulture);
            }
        }
        
        public static string TextRadiusName {
            get {
                return ResourceManager.GetString("TextRadiusName", resourceCulture);
            }
        }
        
        public static string TextSettingCat {
            get {
                return ResourceManager.GetString("TextSettingCat", resourceCulture);
            }
        }
        
        public static string TextShapeArcInwardName {
            get {
                return ResourceManager.GetString("TextShapeArcInwardName", resourceCulture);
            }
        }
        
        public static string TextShapeArcOutwardName {
            get {
                return ResourceManager.GetString("TextShapeArcOutwardName", resourceCulture);
            }
        }
        
        public static string TextShapeStraightName {
            get {
                return ResourceManager.GetString("TextShapeStraightName", resourceCulture);
            }
        }
        
        public static string TextStrOpenAngleName {
            get {
                return ResourceManager.GetString("TextStrOpenAngleName", resourceCulture);
            }
        }
        
        public static string TextStrWidthName {
            get {
                return ResourceManager.GetString("TextStrWidthName", resourceCulture);
            }
        }
        
        public static string TextTypeName {
            get {
                return ResourceManager.GetString("TextTypeName", resourceCulture);
            }
        }
        
        public static string TextVertOriginBottomName {
            get {
                return ResourceManager.GetString("TextVertOriginBottomName", resourceCulture);
            }
        }
        
        public static string TextVertOriginFirstLineName {
            get {
                return ResourceManager.GetString("TextVertOriginFirstLineName", resourceCulture);
            }
        }
        
        public static string TextVertOriginMiddleName {
            get {
                return ResourceManager.GetString("TextVertOriginMiddleName", resourceCulture);
            }
        }
        
        public static string TextVertOriginName {
            get {
                return ResourceManager.GetString("TextVertOriginName", resourceCulture);
            }
        }
        
        public static string TextVertOriginTopName {
            get {
                return ResourceManager.GetString("TextVertOriginTopName", resourceCulture);
            }
        }
        
        public static string Three {
            get {
                return ResourceManager.GetString("Three", resourceCulture);
            }
        }
        
        public static string ThresholdName {
            get {
                return ResourceManager.GetString("ThresholdName", resourceCulture);
            }
        }
        
        public static string Thursday {
            get {
                return ResourceManager.GetString("Thursday", resourceCulture);
            }
        }
        
        public static string TickleADJ {
            get {
                return ResourceManager.GetString("TickleADJ", resourceCulture);
            }
        }
        
        public static string TimingInTimeOutValue {
            get {
                return ResourceManager.GetString("TimingInTimeOutValue", resourceCulture);
            }
        }
        
        public static string TooShortMarkingInterval {
            get {
                return ResourceManager.GetString("TooShortMarkingInterval", resourceCulture);
            }
        }
        
        public static string TopEdgePowerCorrectionName {
            get {
                return ResourceManager.GetString("TopEdgePowerCorrectionName", resourceCulture);
            }
        }
        
        public static string TotalFanOperationTime {
            get {
                return ResourceManager.GetString("TotalFanOperationTime", resourceCulture);
            }
        }
        
        public static string TotalHeadFanOperationTime {
            get {
                return ResourceManager.GetString("TotalHeadFanOperationTime", resourceCulture);
            }
        }
        
        public static string TotalLaserExcitedTime {
            get {
                return ResourceManager.GetString("TotalLaserExcitedTime", resourceCulture);
            }
        }
        
        public static string TotalLaserRadiatedTime {
            get {
                return ResourceManager.GetString("TotalLaserRadiatedTime", resourceCulture);
            }
        }
        
        public static string TotalRunnningTime {
            get {
                return ResourceManager.GetString("TotalRunnningTime", resourceCulture);
            }
        }
        
        public static string TotalShutterSwitchCount {
            get {
                return ResourceManager.GetString("TotalShutterSwitchCount", resourceCulture);
            }
        }
        
        public static string TotalTurnOnCount {
            get {
                return ResourceManager.GetString("TotalTurnOnCount", resourceCulture);
            }
        }
        
        public static string TriggerConditionCat {
            get {
                return ResourceManager.GetString("TriggerConditionCat", resourceCulture);
            }
        }
        
        public static string TriggerDelayTimeMax {
            get {
                return ResourceManager.GetString("TriggerDelayTimeMax", resourceCulture);
            }
        }
        
        public static string TriggerDelayTimeMin {
            get {
                return ResourceManager.GetString("TriggerDelayTimeMin", resourceCulture);
            }
        }
        
        public static string TriggerDelayTimeName {
            get {
                return ResourceManager.GetString("TriggerDelayTimeName", resourceCulture);
            }
        }
        
        public static string TriggerName {
            get {
                return ResourceManager.GetString("TriggerName", resourceCulture);
            }
        }
        
        public static string TrueTypeFontFamilyName {
            get {
                return ResourceManager.GetString("TrueTypeFontFamilyName", resourceCulture);
            }
        }
        
        public static string TrueTypeHatchingDirectionHorizontalBidirectionName {
            get {
                return ResourceManager.GetString("TrueTypeHatchingDirectionHorizontalBidirectionName", resourceCulture);
            }
        }
        
        public static string TrueTypeHatchingDirectionName {
            get {
                return ResourceManager.GetString("TrueTypeHatchingDirectionName", resourceCulture);
            }
        }
        
        public static string TrueTypeHatchingDirectionVerticalBidirectionName {
            get {
                return ResourceManager.GetString("TrueTypeHatchingDirectionVerticalBidirectionName", resourceCulture);
            }
        }
        
        public static string TrueTypeHatchingMarginName {
            get {
                return ResourceManager.GetString("TrueTypeHatchingMarginName", resourceCulture);
            }
        }
        
        public static string TrueTypeHatchingPitchName {
            get {
                return ResourceManager.GetString("TrueTypeHatchingPitchName", resourceCulture);
            }
        }
        
        public static string TrueTypeIsBoldName {
            get {
                return ResourceManager.GetString("TrueTypeIsBoldName", resourceCulture);
            }
        }
        
        public static string TrueTypeIsHatchedName {
            get {
                return ResourceManager.GetString("TrueTypeIsHatchedName", resourceCulture);
            }
        }
        
        public static string TrueTypeIsItalicName {
            get {
                return ResourceManager.GetString("TrueTypeIsItalicName", resourceCulture);
            }
        }
        
        public static string TrueTypeIsKerningEnabledName {
            get {
                return ResourceManager.GetString("TrueTypeIsKerningEnabledName", resourceCulture);
            }
        }
        
        public static string TrueTypeIsWithoutOutlineName {
            get {
                return ResourceManager.GetString("TrueTypeIsWithoutOutlineName", resourceCulture);
            }
        }
        
        public static string TrueTypeLayoutProportionalName {
            get {
                return ResourceManager.GetString("TrueTypeLayoutProportionalName", resourceCulture);
            }
        }
        
        public static string TtdFileNameMax {
            get {
                return ResourceManager.GetString("TtdFileNameMax", resourceCulture);
            }
        }
        
        public static string Tuesday {
            get {
                return ResourceManager.GetString("Tuesday", resourceCulture);
            }
        }
        
        public static string Two {
            get {
                return ResourceManager.GetString("Two", resourceCulture);
            }
        }
        
        public static string TwoDimCodeHorizontalDirectionBidirectionName {
            get {
                return ResourceManager.GetString("TwoDimCodeHorizontalDirectionBidirectionName", resourceCulture);
            }
        }
        
        public static string TwoDimCodeHorizontalDirectionLeftToRightName {
            get {
                return ResourceManager.GetString("TwoDimCodeHorizontalDirectionLeftToRightName", resourceCulture);
            }
        }
        
        public static string TwoDimCodeHorizontalDirectionRightToLeftName {
            get {
                return ResourceManager.GetString("TwoDimCodeHorizontalDirectionRightToLeftName", resourceCulture);
            }
        }
        
        public static string TwoDimCodeName {
            get {
                return ResourceManager.GetString("TwoDimCodeName", resourceCulture);
            }
        }
        
        public static string TwoDimCodePatternTypeCircleName {
            get {
                return ResourceManager.GetString("TwoDimCodePatternTypeCircleName", resourceCulture);
            }
        }
        
        public static string TwoDimCodePatternTypeFontName {
            get {
                return ResourceManager.GetString("TwoDimCodePatternTypeFontName", resourceCulture);
            }
        }
        
        public static string TwoDimCodePatternTypeHorizontalContinuousName {
            get {
                return ResourceManager.GetString("TwoDimCodePatternTypeHorizontalContinuousName", resourceCulture);
            }
        }
        
        public static string TwoDimCodePatternTypeHorizontalName {
            get {
                return ResourceManager.GetString("TwoDimCodePatternTypeHorizontalName", resourceCulture);
            }
        }
        
        public static string TwoDimCodePatternTypeRasterVerticalName {
            get {
                return ResourceManager.GetString("TwoDimCodePatternTypeRasterVerticalName", resourceCulture);
            }
        }
        
        public static string TwoDimCodePatternTypeSpotName {
            get {
                return ResourceManager.GetString("TwoDimCodePatternTypeSpotName", resourceCulture);
            }
        }
        
        public static string TwoDimCodePatternTypeVerticalName {
            get {
                return ResourceManager.GetString("TwoDimCodePatternTypeVerticalName", resourceCulture);
            }
        }
        
        public static string TwoDimCodeVerticalDirectionBidirectionName {
            get {
                return ResourceManager.GetString("TwoDimCodeVerticalDirectionBidirectionName", resourceCulture);
            }
        }
        
        public static string TwoDimCodeVerticalDirectionBottomToTopName {
            get {
                return ResourceManager.GetString("TwoDimCodeVerticalDirectionBottomToTopName", resourceCulture);
            }
        }
        
        public static string TwoDimCodeVerticalDirectionTopToBottomName {
            get {
                return ResourceManager.GetString("TwoDimCodeVerticalDirectionTopToBottomName", resourceCulture);
            }
        }
        
        public static string TwoDimModuleFillLinesMax {
            get {
                return ResourceManager.GetString("TwoDimModuleFillLinesMax", resourceCulture);
            }
        }
        
        public static string TwoDimModuleFillLinesMin {
            get {
                return ResourceManager.GetString("TwoDimModuleFillLinesMin", resourceCulture);
            }
        }
        
        public static string TwoDimModuleHeightMax {
            get {
                return ResourceManager.GetString("TwoDimModuleHeightMax", resourceCulture);
            }
        }
        
        public static string TwoDimModuleHeightMin {
            get {
                return ResourceManager.GetString("TwoDimModuleHeightMin", resourceCulture);
            }
        }
        
        public static string TwoDimModuleWidthMax {
            get {
                return ResourceManager.GetString("TwoDimModuleWidthMax", resourceCulture);
            }
        }
        
        public static string TwoDimModuleWidthMin {
            get {
                return ResourceManager.GetString("TwoDimModuleWidthMin", resourceCulture);
            }
        }
        
        public static string TwoDimSpecifiedPattern {
            get {
                return ResourceManager.GetString("TwoDimSpecifiedPattern", resourceCulture);
            }
        }
        
        public static string TwoDimSpotTimeMax {
            get {
                return ResourceManager.GetString("TwoDimSpotTimeMax", resourceCulture);
            }
        }
    }
}
