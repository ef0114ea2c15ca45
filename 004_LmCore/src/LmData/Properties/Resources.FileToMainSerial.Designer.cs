namespace LmData.Properties {
    
    
    public partial class Resources {
        
        public static string FileCat {
            get {
                return ResourceManager.GetString("FileCat", resourceCulture);
            }
        }
        
        public static string FileClassName {
            get {
                return ResourceManager.GetString("FileClassName", resourceCulture);
            }
        }
        
        public static string FileDim2DName {
            get {
                return ResourceManager.GetString("FileDim2DName", resourceCulture);
            }
        }
        
        public static string FileDim3DName {
            get {
                return ResourceManager.GetString("FileDim3DName", resourceCulture);
            }
        }
        
        public static string FileIDName {
            get {
                return ResourceManager.GetString("FileIDName", resourceCulture);
            }
        }
        
        public static string Filename {
            get {
                return ResourceManager.GetString("Filename", resourceCulture);
            }
        }
        
        public static string FileNameMax {
            get {
                return ResourceManager.GetString("FileNameMax", resourceCulture);
            }
        }
        
        public static string FileNo {
            get {
                return ResourceManager.GetString("FileNo", resourceCulture);
            }
        }
        
        public static string FileSelectName {
            get {
                return ResourceManager.GetString("FileSelectName", resourceCulture);
            }
        }
        
        public static string FileSize {
            get {
                return ResourceManager.GetString("FileSize", resourceCulture);
            }
        }
        
        public static string FileToMarkName {
            get {
                return ResourceManager.GetString("FileToMarkName", resourceCulture);
            }
        }
        
        public static string FileType {
            get {
                return ResourceManager.GetString("FileType", resourceCulture);
            }
        }
        
        public static string FillDirHorizName {
            get {
                return ResourceManager.GetString("FillDirHorizName", resourceCulture);
            }
        }
        
        public static string FillDirVertName {
            get {
                return ResourceManager.GetString("FillDirVertName", resourceCulture);
            }
        }
        
        public static string FilterType_FileUsedByFontFileName {
            get {
                return ResourceManager.GetString("FilterType_FileUsedByFontFileName", resourceCulture);
            }
        }
        
        public static string FilterType_FileUsedByLogoFileName {
            get {
                return ResourceManager.GetString("FilterType_FileUsedByLogoFileName", resourceCulture);
            }
        }
        
        public static string FilterType_FileUsedByMarkingFileName {
            get {
                return ResourceManager.GetString("FilterType_FileUsedByMarkingFileName", resourceCulture);
            }
        }
        
        public static string FilterType_FileUsedByMarkingFileNo {
            get {
                return ResourceManager.GetString("FilterType_FileUsedByMarkingFileNo", resourceCulture);
            }
        }
        
        public static string FilterType_FontFileName {
            get {
                return ResourceManager.GetString("FilterType_FontFileName", resourceCulture);
            }
        }
        
        public static string FilterType_LogoFileName {
            get {
                return ResourceManager.GetString("FilterType_LogoFileName", resourceCulture);
            }
        }
        
        public static string FilterType_MarkingFileName {
            get {
                return ResourceManager.GetString("FilterType_MarkingFileName", resourceCulture);
            }
        }
        
        public static string FilterType_MarkingFileNo {
            get {
                return ResourceManager.GetString("FilterType_MarkingFileNo", resourceCulture);
            }
        }
        
        public static string FilterType_TrueTypeFileName {
            get {
                return ResourceManager.GetString("FilterType_TrueTypeFileName", resourceCulture);
            }
        }
        
        public static string FineAdjustmentName {
            get {
                return ResourceManager.GetString("FineAdjustmentName", resourceCulture);
            }
        }
        
        public static string FirstResourceFileNo {
            get {
                return ResourceManager.GetString("FirstResourceFileNo", resourceCulture);
            }
        }
        
        public static string FirstThuWeekName {
            get {
                return ResourceManager.GetString("FirstThuWeekName", resourceCulture);
            }
        }
        
        public static string FirstValueMax {
            get {
                return ResourceManager.GetString("FirstValueMax", resourceCulture);
            }
        }
        
        public static string FirstValueMin {
            get {
                return ResourceManager.GetString("FirstValueMin", resourceCulture);
            }
        }
        
        public static string FirstValueName {
            get {
                return ResourceManager.GetString("FirstValueName", resourceCulture);
            }
        }
        
        public static string FirstWeekName {
            get {
                return ResourceManager.GetString("FirstWeekName", resourceCulture);
            }
        }
        
        public static string FlipHorizontalName {
            get {
                return ResourceManager.GetString("FlipHorizontalName", resourceCulture);
            }
        }
        
        public static string FlipVerticalName {
            get {
                return ResourceManager.GetString("FlipVerticalName", resourceCulture);
            }
        }
        
        public static string FlyingCat {
            get {
                return ResourceManager.GetString("FlyingCat", resourceCulture);
            }
        }
        
        public static string FlyingDirectionName {
            get {
                return ResourceManager.GetString("FlyingDirectionName", resourceCulture);
            }
        }
        
        public static string FlyingDirectionToMinusXName {
            get {
                return ResourceManager.GetString("FlyingDirectionToMinusXName", resourceCulture);
            }
        }
        
        public static string FlyingDirectionToMinusYName {
            get {
                return ResourceManager.GetString("FlyingDirectionToMinusYName", resourceCulture);
            }
        }
        
        public static string FlyingDirectionToPlusXName {
            get {
                return ResourceManager.GetString("FlyingDirectionToPlusXName", resourceCulture);
            }
        }
        
        public static string FlyingDirectionToPlusYName {
            get {
                return ResourceManager.GetString("FlyingDirectionToPlusYName", resourceCulture);
            }
        }
        
        public static string FlyingModeFlyingName {
            get {
                return ResourceManager.GetString("FlyingModeFlyingName", resourceCulture);
            }
        }
        
        public static string FlyingModeName {
            get {
                return ResourceManager.GetString("FlyingModeName", resourceCulture);
            }
        }
        
        public static string FlyingModeStillName {
            get {
                return ResourceManager.GetString("FlyingModeStillName", resourceCulture);
            }
        }
        
        public static string FlyingSetName {
            get {
                return ResourceManager.GetString("FlyingSetName", resourceCulture);
            }
        }
        
        public static string FlyingTriggerEqualIntervalName {
            get {
                return ResourceManager.GetString("FlyingTriggerEqualIntervalName", resourceCulture);
            }
        }
        
        public static string FlyingTriggerName {
            get {
                return ResourceManager.GetString("FlyingTriggerName", resourceCulture);
            }
        }
        
        public static string FlyingTriggerQueuingName {
            get {
                return ResourceManager.GetString("FlyingTriggerQueuingName", resourceCulture);
            }
        }
        
        public static string FlyingTriggerTriggerName {
            get {
                return ResourceManager.GetString("FlyingTriggerTriggerName", resourceCulture);
            }
        }
        
        public static string FontName {
            get {
                return ResourceManager.GetString("FontName", resourceCulture);
            }
        }
        
        public static string ForceChangingRemoteStatus {
            get {
                return ResourceManager.GetString("ForceChangingRemoteStatus", resourceCulture);
            }
        }
        
        public static string ForCodeReaderName {
            get {
                return ResourceManager.GetString("ForCodeReaderName", resourceCulture);
            }
        }
        
        public static string ForCommandControlName {
            get {
                return ResourceManager.GetString("ForCommandControlName", resourceCulture);
            }
        }
        
        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }
        
        public static string FuncCat {
            get {
                return ResourceManager.GetString("FuncCat", resourceCulture);
            }
        }
        
        public static string FuncCharAlignmentLeft {
            get {
                return ResourceManager.GetString("FuncCharAlignmentLeft", resourceCulture);
            }
        }
        
        public static string FuncCharAlignmentNoSpace {
            get {
                return ResourceManager.GetString("FuncCharAlignmentNoSpace", resourceCulture);
            }
        }
        
        public static string FuncCharAlignmentRight {
            get {
                return ResourceManager.GetString("FuncCharAlignmentRight", resourceCulture);
            }
        }
        
        public static string FuncCharAlignmentZeroFill {
            get {
                return ResourceManager.GetString("FuncCharAlignmentZeroFill", resourceCulture);
            }
        }
        
        public static string FuncCntSetName {
            get {
                return ResourceManager.GetString("FuncCntSetName", resourceCulture);
            }
        }
        
        public static string FuncDateSetName {
            get {
                return ResourceManager.GetString("FuncDateSetName", resourceCulture);
            }
        }
        
        public static string FuncLotSetName {
            get {
                return ResourceManager.GetString("FuncLotSetName", resourceCulture);
            }
        }
        
        public static string FuncRankSetName {
            get {
                return ResourceManager.GetString("FuncRankSetName", resourceCulture);
            }
        }
        
        public static string FuncSettingName {
            get {
                return ResourceManager.GetString("FuncSettingName", resourceCulture);
            }
        }
        
        public static string Function3DName {
            get {
                return ResourceManager.GetString("Function3DName", resourceCulture);
            }
        }
        
        public static string FunctionBrokenLineName {
            get {
                return ResourceManager.GetString("FunctionBrokenLineName", resourceCulture);
            }
        }
        
        public static string FunctionExternOffsetName {
            get {
                return ResourceManager.GetString("FunctionExternOffsetName", resourceCulture);
            }
        }
        
        public static string FunctionIrradiationName {
            get {
                return ResourceManager.GetString("FunctionIrradiationName", resourceCulture);
            }
        }
        
        public static string FunctionLoopBackName {
            get {
                return ResourceManager.GetString("FunctionLoopBackName", resourceCulture);
            }
        }
        
        public static string FunctionOverlapName {
            get {
                return ResourceManager.GetString("FunctionOverlapName", resourceCulture);
            }
        }
        
        public static string FunctionOverWriteName {
            get {
                return ResourceManager.GetString("FunctionOverWriteName", resourceCulture);
            }
        }
        
        public static string FunctionRankName {
            get {
                return ResourceManager.GetString("FunctionRankName", resourceCulture);
            }
        }
        
        public static string FunctionSandRName {
            get {
                return ResourceManager.GetString("FunctionSandRName", resourceCulture);
            }
        }
        
        public static string FunctionSerialName {
            get {
                return ResourceManager.GetString("FunctionSerialName", resourceCulture);
            }
        }
        
        public static string FunctionSettingName {
            get {
                return ResourceManager.GetString("FunctionSettingName", resourceCulture);
            }
        }
        
        public static string Gal_Alignment {
            get {
                return ResourceManager.GetString("Gal_Alignment", resourceCulture);
            }
        }
        
        public static string GenSetName {
            get {
                return ResourceManager.GetString("GenSetName", resourceCulture);
            }
        }
        
        public static string GridIntervalMax {
            get {
                return ResourceManager.GetString("GridIntervalMax", resourceCulture);
            }
        }
        
        public static string GridIntervalMin {
            get {
                return ResourceManager.GetString("GridIntervalMin", resourceCulture);
            }
        }
        
        public static string GridIntervalName {
            get {
                return ResourceManager.GetString("GridIntervalName", resourceCulture);
            }
        }
        
        public static string GridLineCat {
            get {
                return ResourceManager.GetString("GridLineCat", resourceCulture);
            }
        }
        
        public static string GridLineColorName {
            get {
                return ResourceManager.GetString("GridLineColorName", resourceCulture);
            }
        }
        
        public static string GridLineStyleName {
            get {
                return ResourceManager.GetString("GridLineStyleName", resourceCulture);
            }
        }
        
        public static string Guide_Align_Setting {
            get {
                return ResourceManager.GetString("Guide_Align_Setting", resourceCulture);
            }
        }
        
        public static string Guide_Config {
            get {
                return ResourceManager.GetString("Guide_Config", resourceCulture);
            }
        }
        
        public static string Guide_Scale_Setting {
            get {
                return ResourceManager.GetString("Guide_Scale_Setting", resourceCulture);
            }
        }
        
        public static string GuidePointerName {
            get {
                return ResourceManager.GetString("GuidePointerName", resourceCulture);
            }
        }
        
        public static string GuideScanSpeedName {
            get {
                return ResourceManager.GetString("GuideScanSpeedName", resourceCulture);
            }
        }
        
        public static string GuideViewCat {
            get {
                return ResourceManager.GetString("GuideViewCat", resourceCulture);
            }
        }
        
        public static string GuideViewControledByTerminalName {
            get {
                return ResourceManager.GetString("GuideViewControledByTerminalName", resourceCulture);
            }
        }
        
        public static string GuideViewModeName {
            get {
                return ResourceManager.GetString("GuideViewModeName", resourceCulture);
            }
        }
        
        public static string GuideViewName {
            get {
                return ResourceManager.GetString("GuideViewName", resourceCulture);
            }
        }
        
        public static string HatchingCat {
            get {
                return ResourceManager.GetString("HatchingCat", resourceCulture);
            }
        }
        
        public static string HeadLotName {
            get {
                return ResourceManager.GetString("HeadLotName", resourceCulture);
            }
        }
        
        public static string HeadModelName {
            get {
                return ResourceManager.GetString("HeadModelName", resourceCulture);
            }
        }
        
        public static string HeadSerialName {
            get {
                return ResourceManager.GetString("HeadSerialName", resourceCulture);
            }
        }
        
        public static string HeadVersionName {
            get {
                return ResourceManager.GetString("HeadVersionName", resourceCulture);
            }
        }
        
        public static string HIGH_TICKER {
            get {
                return ResourceManager.GetString("HIGH_TICKER", resourceCulture);
            }
        }
        
        public static string HighPrfTest {
            get {
                return ResourceManager.GetString("HighPrfTest", resourceCulture);
            }
        }
        
        public static string HumanReadableName {
            get {
                return ResourceManager.GetString("HumanReadableName", resourceCulture);
            }
        }
        
        public static string ImageProcessorCodeReaderCat {
            get {
                return ResourceManager.GetString("ImageProcessorCodeReaderCat", resourceCulture);
            }
        }
        
        public static string ImageProcessorCodeReaderName {
            get {
                return ResourceManager.GetString("ImageProcessorCodeReaderName", resourceCulture);
            }
        }
        
        public static string ImageProcessorCombinationSettingName {
            get {
                return ResourceManager.GetString("ImageProcessorCombinationSettingName", resourceCulture);
            }
        }
        
        public static string ImageProcessorPortAName {
            get {
                return ResourceManager.GetString("ImageProcessorPortAName", resourceCulture);
            }
        }
        
        public static string ImageProcessorPortBName {
            get {
                return ResourceManager.GetString("ImageProcessorPortBName", resourceCulture);
            }
        }
        
        public static string ImageProcessorPortCName {
            get {
                return ResourceManager.GetString("ImageProcessorPortCName", resourceCulture);
            }
        }
        
        public static string ImageProcessorPosCorrectionCat {
            get {
                return ResourceManager.GetString("ImageProcessorPosCorrectionCat", resourceCulture);
            }
        }
        
        public static string ImageProcessorPosCorrectionName {
            get {
                return ResourceManager.GetString("ImageProcessorPosCorrectionName", resourceCulture);
            }
        }
        
        public static string ImageProcessorTypeName {
            get {
                return ResourceManager.GetString("ImageProcessorTypeName", resourceCulture);
            }
        }
        
        public static string ImageProcessorVarietyName {
            get {
                return ResourceManager.GetString("ImageProcessorVarietyName", resourceCulture);
            }
        }
        
        public static string ImageProsessorMax {
            get {
                return ResourceManager.GetString("ImageProsessorMax", resourceCulture);
            }
        }
        
        public static string ImageProsessorMin {
            get {
                return ResourceManager.GetString("ImageProsessorMin", resourceCulture);
            }
        }
        
        public static string ImagingTimeName {
            get {
                return ResourceManager.GetString("ImagingTimeName", resourceCulture);
            }
        }
        
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        public static string InformationName {
            get {
                return ResourceManager.GetString("InformationName", resourceCulture);
            }
        }
        
        public static string InputModeDiffusionName {
            get {
                return ResourceManager.GetString("InputModeDiffusionName", resourceCulture);
            }
        }
        
        public static string InputModeDitheringName {
            get {
                return ResourceManager.GetString("InputModeDitheringName", resourceCulture);
            }
        }
        
        public static string InputModeFillName {
            get {
                return ResourceManager.GetString("InputModeFillName", resourceCulture);
            }
        }
        
        public static string InputModeName {
            get {
                return ResourceManager.GetString("InputModeName", resourceCulture);
            }
        }
        
        public static string InputModeOutlineName {
            get {
                return ResourceManager.GetString("InputModeOutlineName", resourceCulture);
            }
        }
        
        public static string InputRadixName {
            get {
                return ResourceManager.GetString("InputRadixName", resourceCulture);
            }
        }
        
        public static string InterLockInCountName {
            get {
                return ResourceManager.GetString("InterLockInCountName", resourceCulture);
            }
        }
        
        public static string IntervalFlyingSetName {
            get {
                return ResourceManager.GetString("IntervalFlyingSetName", resourceCulture);
            }
        }
        
        public static string IoConnector {
            get {
                return ResourceManager.GetString("IoConnector", resourceCulture);
            }
        }
        
        public static string IOSettingName {
            get {
                return ResourceManager.GetString("IOSettingName", resourceCulture);
            }
        }
        
        public static string IQRBarcodeModeName {
            get {
                return ResourceManager.GetString("IQRBarcodeModeName", resourceCulture);
            }
        }
        
        public static string IrradiationCat {
            get {
                return ResourceManager.GetString("IrradiationCat", resourceCulture);
            }
        }
        
        public static string IsApplyOffsetWhenCopiedName {
            get {
                return ResourceManager.GetString("IsApplyOffsetWhenCopiedName", resourceCulture);
            }
        }
        
        public static string IsEditing {
            get {
                return ResourceManager.GetString("IsEditing", resourceCulture);
            }
        }
        
        public static string IsMarkableName {
            get {
                return ResourceManager.GetString("IsMarkableName", resourceCulture);
            }
        }
        
        public static string IsMarking {
            get {
                return ResourceManager.GetString("IsMarking", resourceCulture);
            }
        }
        
        public static string IsSearchWithEthernetName {
            get {
                return ResourceManager.GetString("IsSearchWithEthernetName", resourceCulture);
            }
        }

        public static string IsTestDialogOpen {
            get {
                return ResourceManager.GetString("IsTestDialogOpen", resourceCulture);
            }
        }
        
        public static string IsWorkImageName {
            get {
                return ResourceManager.GetString("IsWorkImageName", resourceCulture);
            }
        }
        
        public static string Jan1stWeekName {
            get {
                return ResourceManager.GetString("Jan1stWeekName", resourceCulture);
            }
        }
        
        public static string JumpAdjustName {
            get {
                return ResourceManager.GetString("JumpAdjustName", resourceCulture);
            }
        }
        
        public static string Laser_Power_Lmt {
            get {
                return ResourceManager.GetString("Laser_Power_Lmt", resourceCulture);
            }
        }
        
        public static string Laser_Tickle {
            get {
                return ResourceManager.GetString("Laser_Tickle", resourceCulture);
            }
        }
        
        public static string LaserAdjMode {
            get {
                return ResourceManager.GetString("LaserAdjMode", resourceCulture);
            }
        }
        
        public static string LaserCat {
            get {
                return ResourceManager.GetString("LaserCat", resourceCulture);
            }
        }
        
        public static string LaserIrradiation {
            get {
                return ResourceManager.GetString("LaserIrradiation", resourceCulture);
            }
        }
        
        public static string LaserIrradiationTimeMax {
            get {
                return ResourceManager.GetString("LaserIrradiationTimeMax", resourceCulture);
            }
        }
        
        public static string LaserIrradiationTimeMin {
            get {
                return ResourceManager.GetString("LaserIrradiationTimeMin", resourceCulture);
            }
        }
        
        public static string LaserIrradiationTimeName {
            get {
                return ResourceManager.GetString("LaserIrradiationTimeName", resourceCulture);
            }
        }
        
        public static string LaserPowerAdjustValueMax {
            get {
                return ResourceManager.GetString("LaserPowerAdjustValueMax", resourceCulture);
            }
        }
        
        public static string LaserPowerAdjustValueMin {
            get {
                return ResourceManager.GetString("LaserPowerAdjustValueMin", resourceCulture);
            }
        }
        
        public static string LaserPowerAdjustValueName {
            get {
                return ResourceManager.GetString("LaserPowerAdjustValueName", resourceCulture);
            }
        }
        
        public static string LaserPowerName {
            get {
                return ResourceManager.GetString("LaserPowerName", resourceCulture);
            }
        }
        
        public static string LaserPowerOffsetName {
            get {
                return ResourceManager.GetString("LaserPowerOffsetName", resourceCulture);
            }
        }
        
        public static string LaserPulseCntMax {
            get {
                return ResourceManager.GetString("LaserPulseCntMax", resourceCulture);
            }
        }
        
        public static string LaserPulseCntMin {
            get {
                return ResourceManager.GetString("LaserPulseCntMin", resourceCulture);
            }
        }
        
        public static string LaserPulseCntName {
            get {
                return ResourceManager.GetString("LaserPulseCntName", resourceCulture);
            }
        }
        
        public static string LaserPumpControledByTerminalName {
            get {
                return ResourceManager.GetString("LaserPumpControledByTerminalName", resourceCulture);
            }
        }
        
        public static string LaserStop1 {
            get {
                return ResourceManager.GetString("LaserStop1", resourceCulture);
            }
        }
        
        public static string LaserStop2 {
            get {
                return ResourceManager.GetString("LaserStop2", resourceCulture);
            }
        }
        
        public static string LaserStop2Action {
            get {
                return ResourceManager.GetString("LaserStop2Action", resourceCulture);
            }
        }
        
        public static string LastMarkingName {
            get {
                return ResourceManager.GetString("LastMarkingName", resourceCulture);
            }
        }
        
        public static string LastResourceFileNo {
            get {
                return ResourceManager.GetString("LastResourceFileNo", resourceCulture);
            }
        }
        
        public static string LastValueMax {
            get {
                return ResourceManager.GetString("LastValueMax", resourceCulture);
            }
        }
        
        public static string LastValueMin {
            get {
                return ResourceManager.GetString("LastValueMin", resourceCulture);
            }
        }
        
        public static string LastValueName {
            get {
                return ResourceManager.GetString("LastValueName", resourceCulture);
            }
        }
        
        public static string LayersName {
            get {
                return ResourceManager.GetString("LayersName", resourceCulture);
            }
        }
        
        public static string LayoutCat {
            get {
                return ResourceManager.GetString("LayoutCat", resourceCulture);
            }
        }
        
        public static string LayoutLogoCat {
            get {
                return ResourceManager.GetString("LayoutLogoCat", resourceCulture);
            }
        }
        
        public static string LeftBottomCornerPowerCorrectionName {
            get {
                return ResourceManager.GetString("LeftBottomCornerPowerCorrectionName", resourceCulture);
            }
        }
        
        public static string LeftEdgePowerCorrectionName {
            get {
                return ResourceManager.GetString("LeftEdgePowerCorrectionName", resourceCulture);
            }
        }
        
        public static string LeftTopCornerPowerCorrectionName {
            get {
                return ResourceManager.GetString("LeftTopCornerPowerCorrectionName", resourceCulture);
            }
        }
        
        public static string LimitDateMax {
            get {
                return ResourceManager.GetString("LimitDateMax", resourceCulture);
            }
        }
        
        public static string LimitDateMin {
            get {
                return ResourceManager.GetString("LimitDateMin", resourceCulture);
            }
        }
        
        public static string LimitDateName {
            get {
                return ResourceManager.GetString("LimitDateName", resourceCulture);
            }
        }
        
        public static string LimitIncTodayName {
            get {
                return ResourceManager.GetString("LimitIncTodayName", resourceCulture);
            }
        }
        
        public static string LinearityTest {
            get {
                return ResourceManager.GetString("LinearityTest", resourceCulture);
            }
        }
        
        public static string LineLengthMax {
            get {
                return ResourceManager.GetString("LineLengthMax", resourceCulture);
            }
        }
        
        public static string LineLengthMin {
            get {
                return ResourceManager.GetString("LineLengthMin", resourceCulture);
            }
        }
        
        public static string LineSpeedName {
            get {
                return ResourceManager.GetString("LineSpeedName", resourceCulture);
            }
        }
        
        public static string LineWidthName {
            get {
                return ResourceManager.GetString("LineWidthName", resourceCulture);
            }
        }
        
        public static string LocalControl {
            get {
                return ResourceManager.GetString("LocalControl", resourceCulture);
            }
        }
        
        public static string LogoAspectRatioName {
            get {
                return ResourceManager.GetString("LogoAspectRatioName", resourceCulture);
            }
        }
        
        public static string LogoBasePositionName {
            get {
                return ResourceManager.GetString("LogoBasePositionName", resourceCulture);
            }
        }
        
        public static string LogoFileTypeName {
            get {
                return ResourceManager.GetString("LogoFileTypeName", resourceCulture);
            }
        }
        
        public static string LogoFillDirectionName {
            get {
                return ResourceManager.GetString("LogoFillDirectionName", resourceCulture);
            }
        }
        
        public static string LogoFillPitchMax {
            get {
                return ResourceManager.GetString("LogoFillPitchMax", resourceCulture);
            }
        }
        
        public static string LogoFillPitchMin {
            get {
                return ResourceManager.GetString("LogoFillPitchMin", resourceCulture);
            }
        }
        
        public static string LogoFillPitchName {
            get {
                return ResourceManager.GetString("LogoFillPitchName", resourceCulture);
            }
        }
        
        public static string LogoFontName {
            get {
                return ResourceManager.GetString("LogoFontName", resourceCulture);
            }
        }
        
        public static string LogoHeightName {
            get {
                return ResourceManager.GetString("LogoHeightName", resourceCulture);
            }
        }
        
        public static string LogoResolutionMax {
            get {
                return ResourceManager.GetString("LogoResolutionMax", resourceCulture);
            }
        }
        
        public static string LogoResolutionMin {
            get {
                return ResourceManager.GetString("LogoResolutionMin", resourceCulture);
            }
        }
        
        public static string LogoScaleXMax {
            get {
                return ResourceManager.GetString("LogoScaleXMax", resourceCulture);
            }
        }
        
        public static string LogoScaleXMin {
            get {
                return ResourceManager.GetString("LogoScaleXMin", resourceCulture);
            }
        }
        
        public static string LogoScaleXName {
            get {
                return ResourceManager.GetString("LogoScaleXName", resourceCulture);
            }
        }
        
        public static string LogoScaleYMax {
            get {
                return ResourceManager.GetString("LogoScaleYMax", resourceCulture);
            }
        }
        
        public static string LogoScaleYMin {
            get {
                return ResourceManager.GetString("LogoScaleYMin", resourceCulture);
            }
        }
        
        public static string LogoScaleYName {
            get {
                return ResourceManager.GetString("LogoScaleYName", resourceCulture);
            }
        }
        
        public static string LogoThresholdMax {
            get {
                return ResourceManager.GetString("LogoThresholdMax", resourceCulture);
            }
        }
        
        public static string LogoThresholdMin {
            get {
                return ResourceManager.GetString("LogoThresholdMin", resourceCulture);
            }
        }
        
        public static string LogoWidthName {
            get {
                return ResourceManager.GetString("LogoWidthName", resourceCulture);
            }
        }
        
        public static string LoopBackEndName {
            get {
                return ResourceManager.GetString("LoopBackEndName", resourceCulture);
            }
        }
        
        public static string LoopBackMax {
            get {
                return ResourceManager.GetString("LoopBackMax", resourceCulture);
            }
        }
        
        public static string LoopBackMin {
            get {
                return ResourceManager.GetString("LoopBackMin", resourceCulture);
            }
        }
        
        public static string LoopBackStName {
            get {
                return ResourceManager.GetString("LoopBackStName", resourceCulture);
            }
        }
        
        public static string LotCat {
            get {
                return ResourceManager.GetString("LotCat", resourceCulture);
            }
        }
        
        public static string LotEndPeriodName {
            get {
                return ResourceManager.GetString("LotEndPeriodName", resourceCulture);
            }
        }
        
        public static string LotMarkCharName {
            get {
                return ResourceManager.GetString("LotMarkCharName", resourceCulture);
            }
        }
        
        public static string LotNo {
            get {
                return ResourceManager.GetString("LotNo", resourceCulture);
            }
        }
        
        public static string LotPeriodDayMax {
            get {
                return ResourceManager.GetString("LotPeriodDayMax", resourceCulture);
            }
        }
        
        public static string LotPeriodDayMin {
            get {
                return ResourceManager.GetString("LotPeriodDayMin", resourceCulture);
            }
        }
        
        public static string LotPeriodHourMax {
            get {
                return ResourceManager.GetString("LotPeriodHourMax", resourceCulture);
            }
        }
        
        public static string LotPeriodHourMin {
            get {
                return ResourceManager.GetString("LotPeriodHourMin", resourceCulture);
            }
        }
        
        public static string LotPeriodMinMax {
            get {
                return ResourceManager.GetString("LotPeriodMinMax", resourceCulture);
            }
        }
        
        public static string LotPeriodMinMin {
            get {
                return ResourceManager.GetString("LotPeriodMinMin", resourceCulture);
            }
        }
        
        public static string LotPeriodMonthMax {
            get {
                return ResourceManager.GetString("LotPeriodMonthMax", resourceCulture);
            }
        }
        
        public static string LotPeriodMonthMin {
            get {
                return ResourceManager.GetString("LotPeriodMonthMin", resourceCulture);
            }
        }
        
        public static string LotPeriodName {
            get {
                return ResourceManager.GetString("LotPeriodName", resourceCulture);
            }
        }
        
        public static string LotPeriodSettingName {
            get {
                return ResourceManager.GetString("LotPeriodSettingName", resourceCulture);
            }
        }
        
        public static string LotPeriodWeekMax {
            get {
                return ResourceManager.GetString("LotPeriodWeekMax", resourceCulture);
            }
        }
        
        public static string LotPeriodWeekMin {
            get {
                return ResourceManager.GetString("LotPeriodWeekMin", resourceCulture);
            }
        }
        
        public static string LotPeriodYearMax {
            get {
                return ResourceManager.GetString("LotPeriodYearMax", resourceCulture);
            }
        }
        
        public static string LotPeriodYearMin {
            get {
                return ResourceManager.GetString("LotPeriodYearMin", resourceCulture);
            }
        }
        
        public static string LotStPeriodName {
            get {
                return ResourceManager.GetString("LotStPeriodName", resourceCulture);
            }
        }
        
        public static string LotUnitDayofWeekName {
            get {
                return ResourceManager.GetString("LotUnitDayofWeekName", resourceCulture);
            }
        }
        
        public static string LotUnitDName {
            get {
                return ResourceManager.GetString("LotUnitDName", resourceCulture);
            }
        }
        
        public static string LotUnitHName {
            get {
                return ResourceManager.GetString("LotUnitHName", resourceCulture);
            }
        }
        
        public static string LotUnitHrMinName {
            get {
                return ResourceManager.GetString("LotUnitHrMinName", resourceCulture);
            }
        }
        
        public static string LotUnitMDName {
            get {
                return ResourceManager.GetString("LotUnitMDName", resourceCulture);
            }
        }
        
        public static string LotUnitMinName {
            get {
                return ResourceManager.GetString("LotUnitMinName", resourceCulture);
            }
        }
        
        public static string LotUnitMonName {
            get {
                return ResourceManager.GetString("LotUnitMonName", resourceCulture);
            }
        }
        
        public static string LotUnitName {
            get {
                return ResourceManager.GetString("LotUnitName", resourceCulture);
            }
        }
        
        public static string LotUnitWName {
            get {
                return ResourceManager.GetString("LotUnitWName", resourceCulture);
            }
        }
        
        public static string LotUnitYMName {
            get {
                return ResourceManager.GetString("LotUnitYMName", resourceCulture);
            }
        }
        
        public static string LotUnitYName {
            get {
                return ResourceManager.GetString("LotUnitYName", resourceCulture);
            }
        }
        
        public static string LOW_TICKER {
            get {
                return ResourceManager.GetString("LOW_TICKER", resourceCulture);
            }
        }
        
        public static string LPCommandName {
            get {
                return ResourceManager.GetString("LPCommandName", resourceCulture);
            }
        }
        
        public static string LPCommandPortName {
            get {
                return ResourceManager.GetString("LPCommandPortName", resourceCulture);
            }
        }
        
        public static string LsrBaseSetName {
            get {
                return ResourceManager.GetString("LsrBaseSetName", resourceCulture);
            }
        }

        public static string Machine_Offset {
            get {
                return ResourceManager.GetString("Machine_Offset", resourceCulture);
            }
        }
        
        public static string MainLotName {
            get {
                return ResourceManager.GetString("MainLotName", resourceCulture);
            }
        }
        
        public static string MainModelName {
            get {
                return ResourceManager.GetString("MainModelName", resourceCulture);
            }
        }
        
        public static string MainSerialName {
            get {
                return ResourceManager.GetString("MainSerialName", resourceCulture);
            }
        }
    }
}
