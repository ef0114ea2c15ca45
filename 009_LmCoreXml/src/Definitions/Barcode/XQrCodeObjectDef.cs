/*
 * Holds the name pairs for QR code settings as static read-only XPropertyDef fields. The field
 * prefixes group them into code specification, module drawing, per-region lot items, quiet-zone
 * filling and human-readable text. Each definition pairs a first name with a second name, and the
 * two often differ, so neither can be derived from the other. Because these are shared static
 * fields, changing a string here changes it for every user of that field.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode
{
    /// <summary>
    /// The class has no methods; its only contents are 68 definitions, and only Code_CodeData sets
    /// an extra flag.
    /// </summary>
    public static class XQrCodeObjectDef
    {
        // コードの基本仕様
        //CodeDataに対して、String.Emptyが指定されることもあったためAllowEmptyValueとしています
        public static readonly XPropertyDef Code_CodeData = new XPropertyDef("CodeData", "Data") { AllowEmptyValue = true };

        /// <summary>
        /// No definition from here on sets AllowEmptyValue, so Code_CodeData is the only one in
        /// this class that allows an empty value.
        /// </summary>
        public static readonly XPropertyDef Code_Standard = new XPropertyDef("Standard", "Standard");

        public static readonly XPropertyDef Code_Model = new XPropertyDef("Model", "Model");

        /// <summary>
        /// Code_ModeQr is the only definition here whose second name is string.Empty rather than a
        /// word.
        /// </summary>
        public static readonly XPropertyDef Code_ModeQr = new XPropertyDef("Mode", string.Empty);

        /// <summary>
        /// Standard, Model and Version use the same string for both names, but ErrorCorrectionLevel
        /// shortens its second name to ErrorCorrection.
        /// </summary>
        public static readonly XPropertyDef Code_ErrorCorrectionLevel = new XPropertyDef("ErrorCorrectionLevel", "ErrorCorrection");

        public static readonly XPropertyDef Code_Version = new XPropertyDef("Version", "Version");

        /// <summary>
        /// The quiet zone size is counted in modules on the first side and paired with QuietCells
        /// on the second.
        /// </summary>
        public static readonly XPropertyDef Code_NumberOfQuietModules = new XPropertyDef("NumberOfQuietModules", "QuietCells");

        /// <summary>
        /// Height pairs with a V-suffixed second name and width with an H-suffixed one. The filling
        /// sizes below follow the same rule: ModuleSizeH for width and ModuleSizeV for height.
        /// </summary>
        public static readonly XPropertyDef Code_ModuleHeight = new XPropertyDef("ModuleHeight", "ModulePitchV");

        public static readonly XPropertyDef Code_ModuleWidth = new XPropertyDef("ModuleWidth", "ModulePitchH");

        // Moduleを描画する
        public static readonly XPropertyDef Module_FillingPattern = new XPropertyDef("FillingPattern", "PatternType");

        public static readonly XPropertyDef Module_FillingWidthPerModule = new XPropertyDef("FillingWidthPerModule", "ModuleSizeH");

        public static readonly XPropertyDef Module_FillingHeightPerModule = new XPropertyDef("FillingHeightPerModule", "ModuleSizeV");

        /// <summary>
        /// NumberOfFillingLines pairs with ModuleFillLines; the quiet-zone group has its own
        /// QuietZoneModuleFillLines, so the two line counts stay separate.
        /// </summary>
        public static readonly XPropertyDef Module_NumberOfFillingLines = new XPropertyDef("NumberOfFillingLines", "ModuleFillLines");

        /// <summary>
        /// Horizontal and vertical marking directions are two independent definitions rather than
        /// one combined value.
        /// </summary>
        public static readonly XPropertyDef Module_ModuleMarkingDirectionHorizontal = new XPropertyDef("ModuleMarkingDirectionHorizontal", "ModuleFillDirectionHorizontal");

        public static readonly XPropertyDef Module_ModuleMarkingDirectionVertical = new XPropertyDef("ModuleMarkingDirectionVertical", "ModuleFillDirectionVertical");

        /// <summary>
        /// RadiationPeriod pairs with RadiationTime, and CircleDiameter below pairs with
        /// ModuleDiameter.
        /// </summary>
        public static readonly XPropertyDef Module_RadiationPeriod = new XPropertyDef("RadiationPeriod", "RadiationTime");

        public static readonly XPropertyDef Module_CircleDiameter = new XPropertyDef("CircleDiameter", "ModuleDiameter");

        // Lot設定項目
        public static readonly XPropertyDef Module_CodeMarkingDirection = new XPropertyDef("CodeMarkingDirection", "Bidirection");

        /// <summary>
        /// CodeMarkingDirection pairs with Bidirection and ModuleMarkingOrder with SkipMarking, so
        /// the second names do not repeat the first.
        /// </summary>
        public static readonly XPropertyDef Module_ModuleMarkingOrder = new XPropertyDef("ModuleMarkingOrder", "SkipMarking");

        /// <summary>
        /// Five regions follow: the quiet zone outline, dark module, light module, alignment
        /// pattern and finder pattern. Each has the same six definitions in the same order: a
        /// switch, a character code, laser power, scan speed and pulse cycle corrections, and a
        /// number of overwritings. Second names swap Correction for Offset and NumberOfOverwritings
        /// for RepeatPrintCount. The quiet zone outline uses the prefix Margin instead of its own
        /// name.
        /// </summary>
        public static readonly XPropertyDef Module_QuietZoneOutlineMarkingOnOff = new XPropertyDef("QuietZoneOutlineMarkingOnOff", "MarginEnabled");

        public static readonly XPropertyDef Module_QuietZoneOutlineCharacterCode = new XPropertyDef("QuietZoneOutlineCharacterCode", "MarginPatternCode");

        public static readonly XPropertyDef Module_QuietZoneOutlineLaserPowerCorrection = new XPropertyDef("QuietZoneOutlineLaserPowerCorrection", "MarginLaserPowerOffset");

        public static readonly XPropertyDef Module_QuietZoneOutlineScanSpeedCorrection = new XPropertyDef("QuietZoneOutlineScanSpeedCorrection", "MarginScanSpeedOffset");

        public static readonly XPropertyDef Module_QuietZoneOutlinePulseCycleCorrection = new XPropertyDef("QuietZoneOutlinePulseCycleCorrection", "MarginPulseCycleOffset");

        public static readonly XPropertyDef Module_QuietZoneOutlineNumberOfOverwritings = new XPropertyDef("QuietZoneOutlineNumberOfOverwritings", "MarginRepeatPrintCount");

        /// <summary>
        /// The dark module set repeats the six-item pattern with the DarkModule prefix on both
        /// sides.
        /// </summary>
        public static readonly XPropertyDef Module_DarkModuleMarkingOnOff = new XPropertyDef("DarkModuleMarkingOnOff", "DarkModuleEnabled");

        public static readonly XPropertyDef Module_DarkModuleCharacterCode = new XPropertyDef("DarkModuleCharacterCode", "DarkModulePatternCode");

        public static readonly XPropertyDef Module_DarkModuleLaserPowerCorrection = new XPropertyDef("DarkModuleLaserPowerCorrection", "DarkModuleLaserPowerOffset");

        public static readonly XPropertyDef Module_DarkModuleScanSpeedCorrection = new XPropertyDef("DarkModuleScanSpeedCorrection", "DarkModuleScanSpeedOffset");

        public static readonly XPropertyDef Module_DarkModulePulseCycleCorrection = new XPropertyDef("DarkModulePulseCycleCorrection", "DarkModulePulseCycleOffset");

        public static readonly XPropertyDef Module_DarkModuleNumberOfOverwritings = new XPropertyDef("DarkModuleNumberOfOverwritings", "DarkModuleRepeatPrintCount");

        /// <summary>
        /// The light module set repeats the same six items with the LightModule prefix.
        /// </summary>
        public static readonly XPropertyDef Module_LightModuleMarkingOnOff = new XPropertyDef("LightModuleMarkingOnOff", "LightModuleEnabled");

        public static readonly XPropertyDef Module_LightModuleCharacterCode = new XPropertyDef("LightModuleCharacterCode", "LightModulePatternCode");

        public static readonly XPropertyDef Module_LightModuleLaserPowerCorrection = new XPropertyDef("LightModuleLaserPowerCorrection", "LightModuleLaserPowerOffset");

        public static readonly XPropertyDef Module_LightModuleScanSpeedCorrection = new XPropertyDef("LightModuleScanSpeedCorrection", "LightModuleScanSpeedOffset");

        public static readonly XPropertyDef Module_LightModulePulseCycleCorrection = new XPropertyDef("LightModulePulseCycleCorrection", "LightModulePulseCycleOffset");

        public static readonly XPropertyDef Module_LightModuleNumberOfOverwritings = new XPropertyDef("LightModuleNumberOfOverwritings", "LightModuleRepeatPrintCount");

        /// <summary>
        /// For alignment and finder patterns the switch's first name ends in CustomPattern, while
        /// the second name still ends in Enabled like the other regions.
        /// </summary>
        public static readonly XPropertyDef Module_AlignmentPatternCustomPattern = new XPropertyDef("AlignmentPatternCustomPattern", "AlignmentEnabled");

        public static readonly XPropertyDef Module_AlignmentPatternCharacterCode = new XPropertyDef("AlignmentPatternCharacterCode", "AlignmentPatternCode");

        public static readonly XPropertyDef Module_AlignmentPatternLaserPowerCorrection = new XPropertyDef("AlignmentPatternLaserPowerCorrection", "AlignmentLaserPowerOffset");

        public static readonly XPropertyDef Module_AlignmentPatternScanSpeedCorrection = new XPropertyDef("AlignmentPatternScanSpeedCorrection", "AlignmentScanSpeedOffset");

        public static readonly XPropertyDef Module_AlignmentPatternPulseCycleCorrection = new XPropertyDef("AlignmentPatternPulseCycleCorrection", "AlignmentPulseCycleOffset");

        public static readonly XPropertyDef Module_AlignmentPatternNumberOfOverwritings = new XPropertyDef("AlignmentPatternNumberOfOverwritings", "AlignmentRepeatPrintCount");

        /// <summary>
        /// The finder pattern set repeats the alignment layout with the Finder prefix on its second
        /// names.
        /// </summary>
        public static readonly XPropertyDef Module_FinderPatternCustomPattern = new XPropertyDef("FinderPatternCustomPattern", "FinderEnabled");

        public static readonly XPropertyDef Module_FinderPatternCharacterCode = new XPropertyDef("FinderPatternCharacterCode", "FinderPatternCode");

        public static readonly XPropertyDef Module_FinderPatternLaserPowerCorrection = new XPropertyDef("FinderPatternLaserPowerCorrection", "FinderLaserPowerOffset");

        public static readonly XPropertyDef Module_FinderPatternScanSpeedCorrection = new XPropertyDef("FinderPatternScanSpeedCorrection", "FinderScanSpeedOffset");

        public static readonly XPropertyDef Module_FinderPatternPulseCycleCorrection = new XPropertyDef("FinderPatternPulseCycleCorrection", "FinderPulseCycleOffset");

        public static readonly XPropertyDef Module_FinderPatternNumberOfOverwritings = new XPropertyDef("FinderPatternNumberOfOverwritings", "FinderRepeatPrintCount");

        // QuietZoneの塗りつぶし設定
        public static readonly XPropertyDef QuietZoneFill_FillingPattern = new XPropertyDef("FillingPattern", "QuietZoneFillType");

        /// <summary>
        /// QuietZoneFill_FillingPattern above reuses the first name FillingPattern from
        /// Module_FillingPattern. The field prefix and the different second names,
        /// QuietZoneFillType and PatternType, keep them apart. This group has no switch and no
        /// overwriting count.
        /// </summary>
        public static readonly XPropertyDef QuietZoneFill_FillingLinesPerModule = new XPropertyDef("FillingLinesPerModule", "QuietZoneModuleFillLines");

        /// <summary>
        /// These three correction first names recur in the HumanReadableText group; only the second
        /// names differ, prefixed QuietZoneFill or HumanReadable.
        /// </summary>
        public static readonly XPropertyDef QuietZoneFill_LaserPowerCorrection = new XPropertyDef("LaserPowerCorrection", "QuietZoneFillLaserPowerOffset");

        public static readonly XPropertyDef QuietZoneFill_ScanSpeedCorrection = new XPropertyDef("ScanSpeedCorrection", "QuietZoneFillScanSpeedOffset");

        public static readonly XPropertyDef QuietZoneFill_PulseCycleCorrection = new XPropertyDef("PulseCycleCorrection", "QuietZoneFillPulseCycleOffset");

        // HumanReadableText設定
        public static readonly XPropertyDef HumanReadableText_Enabled = new XPropertyDef("Enabled", "UseHumanReadable");

        /// <summary>
        /// Font is the fourth definition whose two names are identical.
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_Font = new XPropertyDef("Font", "Font");

        /// <summary>
        /// AutoPositioning, Linefeed and Enabled map to second names phrased as yes/no properties:
        /// IsHumanReadableAutoAdjust, IsInsertLineFeeds and UseHumanReadable.
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_AutoPositioning = new XPropertyDef("AutoPositioning", "IsHumanReadableAutoAdjust");

        /// <summary>
        /// The relative X and Y positions pair with TextOffsetX and TextOffsetY.
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_RelativeXPosition = new XPropertyDef("RelativeXPosition", "TextOffsetX");

        public static readonly XPropertyDef HumanReadableText_RelativeYPosition = new XPropertyDef("RelativeYPosition", "TextOffsetY");

        /// <summary>
        /// Character height, width and spacing pair with the shorter CharHeight, CharWidth and
        /// CharInterval.
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_CharacterHeight = new XPropertyDef("CharacterHeight", "CharHeight");

        public static readonly XPropertyDef HumanReadableText_CharacterWidth = new XPropertyDef("CharacterWidth", "CharWidth");

        public static readonly XPropertyDef HumanReadableText_CharacterSpacing = new XPropertyDef("CharacterSpacing", "CharInterval");

        public static readonly XPropertyDef HumanReadableText_Linefeed = new XPropertyDef("Linefeed", "IsInsertLineFeeds");

        /// <summary>
        /// LinefeedSpacing pairs with LineInterval, matching CharInterval for character spacing.
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_LinefeedSpacing = new XPropertyDef("LinefeedSpacing", "LineInterval");

        public static readonly XPropertyDef HumanReadableText_BoldLineWidth = new XPropertyDef("BoldLineWidth", "BoldWeight");

        /// <summary>
        /// These last three repeat the first names of the QuietZoneFill corrections, so they are
        /// told apart only by the field name and the HumanReadable-prefixed second name.
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection = new XPropertyDef("LaserPowerCorrection", "HumanReadableLaserPowerOffset");

        public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection = new XPropertyDef("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");

        public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection = new XPropertyDef("PulseCycleCorrection", "HumanReadablePulseCycleOffset");
    }
}
