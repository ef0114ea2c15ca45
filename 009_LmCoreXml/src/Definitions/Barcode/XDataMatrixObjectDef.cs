/*
 * Holds one shared XPropertyDef per Data Matrix object setting, each built from two name strings
 * and grouped by field prefix: Code_, Module_, QuietZoneFill_ and HumanReadableText_. The fields
 * have no initializers, and the static constructor fills all of them. The runtime runs that
 * constructor once, before any field is first read, so callers only ever read finished
 * definitions. Within this class a first name can repeat across groups, but every second name is
 * distinct.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode {
	/// <summary>
	/// Static, so it has no instances. Its readonly fields cannot be reassigned once the static
	/// constructor has finished.
	/// </summary>
	public static class XDataMatrixObjectDef {
		// 識別コード
		public static readonly XPropertyDef Code_CodeData;
		public static readonly XPropertyDef Code_CharacterType;
		public static readonly XPropertyDef Code_SymbolSize;
		public static readonly XPropertyDef Code_NumberOfQuietModules;
		public static readonly XPropertyDef Code_ModuleHeight;
		public static readonly XPropertyDef Code_ModuleWidth;

		// モジュール
		public static readonly XPropertyDef Module_FillingPattern;
		/// <summary>
		/// The Module_ fields open with a ten-field block for pattern, size, direction and order.
		/// Four six-field blocks follow for the quiet zone outline, dark module, light module and
		/// border. Each of these ends with a character code, three corrections and an overwriting
		/// count.
		/// </summary>
		public static readonly XPropertyDef Module_FillingWidthPerModule;
		public static readonly XPropertyDef Module_FillingHeightPerModule;
		public static readonly XPropertyDef Module_NumberOfFillingLines;
		public static readonly XPropertyDef Module_ModuleMarkingDirectionHorizontal;
		public static readonly XPropertyDef Module_ModuleMarkingDirectionVertical;
		public static readonly XPropertyDef Module_RadiationPeriod;
		public static readonly XPropertyDef Module_CircleDiameter;
		public static readonly XPropertyDef Module_CodeMarkingDirection;
		public static readonly XPropertyDef Module_ModuleMarkingOrder;
		public static readonly XPropertyDef Module_QuietZoneOutlineMarkingOnOff;
		public static readonly XPropertyDef Module_QuietZoneOutlineCharacterCode;
		public static readonly XPropertyDef Module_QuietZoneOutlineLaserPowerCorrection;
		public static readonly XPropertyDef Module_QuietZoneOutlineScanSpeedCorrection;
		public static readonly XPropertyDef Module_QuietZoneOutlinePulseCycleCorrection;
		public static readonly XPropertyDef Module_QuietZoneOutlineNumberOfOverwritings;
		public static readonly XPropertyDef Module_DarkModuleMarkingOnOff;
		public static readonly XPropertyDef Module_DarkModuleCharacterCode;
		public static readonly XPropertyDef Module_DarkModuleLaserPowerCorrection;
		public static readonly XPropertyDef Module_DarkModuleScanSpeedCorrection;
		public static readonly XPropertyDef Module_DarkModulePulseCycleCorrection;
		public static readonly XPropertyDef Module_DarkModuleNumberOfOverwritings;
		public static readonly XPropertyDef Module_LightModuleMarkingOnOff;
		public static readonly XPropertyDef Module_LightModuleCharacterCode;
		public static readonly XPropertyDef Module_LightModuleLaserPowerCorrection;
		public static readonly XPropertyDef Module_LightModuleScanSpeedCorrection;
		public static readonly XPropertyDef Module_LightModulePulseCycleCorrection;
		public static readonly XPropertyDef Module_LightModuleNumberOfOverwritings;
		/// <summary>
		/// The border block opens with BorderCustomPattern, not with an OnOff field as the other
		/// three blocks do.
		/// </summary>
		public static readonly XPropertyDef Module_BorderCustomPattern;
		public static readonly XPropertyDef Module_BorderCharacterCode;
		public static readonly XPropertyDef Module_BorderLaserPowerCorrection;
		public static readonly XPropertyDef Module_BorderScanSpeedCorrection;
		public static readonly XPropertyDef Module_BorderPulseCycleCorrection;
		public static readonly XPropertyDef Module_BorderNumberOfOverwritings;

		// クワイエットゾーン 加工
		public static readonly XPropertyDef QuietZoneFill_FillingPattern;
		public static readonly XPropertyDef QuietZoneFill_FillingLinesPerModule;
		/// <summary>
		/// These three corrections reuse the first names LaserPowerCorrection, ScanSpeedCorrection
		/// and PulseCycleCorrection, which the HumanReadableText_ group also uses. Only the field
		/// and its second name tell them apart.
		/// </summary>
		public static readonly XPropertyDef QuietZoneFill_LaserPowerCorrection;
		public static readonly XPropertyDef QuietZoneFill_ScanSpeedCorrection;
		public static readonly XPropertyDef QuietZoneFill_PulseCycleCorrection;

		// ヒューマンリーダブル
		public static readonly XPropertyDef HumanReadableText_Enabled;
		public static readonly XPropertyDef HumanReadableText_Font;
		public static readonly XPropertyDef HumanReadableText_AutoPositioning;
		public static readonly XPropertyDef HumanReadableText_RelativeXPosition;
		public static readonly XPropertyDef HumanReadableText_RelativeYPosition;
		public static readonly XPropertyDef HumanReadableText_CharacterHeight;
		public static readonly XPropertyDef HumanReadableText_CharacterWidth;
		public static readonly XPropertyDef HumanReadableText_CharacterSpacing;
		public static readonly XPropertyDef HumanReadableText_Linefeed;
		public static readonly XPropertyDef HumanReadableText_LinefeedSpacing;
		public static readonly XPropertyDef HumanReadableText_BoldLineWidth;
		public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection;
		public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection;
		public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection;

		/// <summary>
		/// Static readonly fields can be assigned only here or in an initializer, so a new setting
		/// needs a field above and an assignment here. Every declared field is assigned exactly
		/// once. If any XPropertyDef constructor threw, the runtime would wrap it in a
		/// TypeInitializationException, and every later access to this class would fail.
		/// </summary>
		static XDataMatrixObjectDef() {
			// 識別コード
			Code_CodeData = new XPropertyDef("CodeData", "Data") { AllowEmptyValue = true };
			// Second names often use other words than the first: CharacterType pairs with Mode and
			// NumberOfQuietModules with QuietCells. Searching by one name will not find the other.
			Code_CharacterType = new XPropertyDef("CharacterType", "Mode");
			Code_SymbolSize = new XPropertyDef("SymbolSize", "SymbolSize");
			Code_NumberOfQuietModules = new XPropertyDef("NumberOfQuietModules", "QuietCells");
			// Height pairs with the V-suffixed pitch name and width with the H-suffixed one.
			// FillingWidthPerModule and FillingHeightPerModule below follow the same H/V rule with
			// ModuleSize.
			Code_ModuleHeight = new XPropertyDef("ModuleHeight", "ModulePitchV");
			Code_ModuleWidth = new XPropertyDef("ModuleWidth", "ModulePitchH");

			// モジュール
			Module_FillingPattern = new XPropertyDef("FillingPattern", "PatternType");
			Module_FillingWidthPerModule = new XPropertyDef("FillingWidthPerModule", "ModuleSizeH");
			Module_FillingHeightPerModule = new XPropertyDef("FillingHeightPerModule", "ModuleSizeV");
			Module_NumberOfFillingLines = new XPropertyDef("NumberOfFillingLines", "ModuleFillLines");
			Module_ModuleMarkingDirectionHorizontal = new XPropertyDef("ModuleMarkingDirectionHorizontal", "ModuleFillDirectionHorizontal");
			Module_ModuleMarkingDirectionVertical = new XPropertyDef("ModuleMarkingDirectionVertical", "ModuleFillDirectionVertical");
			// RadiationPeriod pairs with RadiationTime, and CircleDiameter pairs with
			// ModuleDiameter.
			Module_RadiationPeriod = new XPropertyDef("RadiationPeriod", "RadiationTime");
			Module_CircleDiameter = new XPropertyDef("CircleDiameter", "ModuleDiameter");
			// Neither second name here echoes its first: CodeMarkingDirection pairs with
			// Bidirection, and ModuleMarkingOrder pairs with SkipMarking.
			Module_CodeMarkingDirection = new XPropertyDef("CodeMarkingDirection", "Bidirection");
			Module_ModuleMarkingOrder = new XPropertyDef("ModuleMarkingOrder", "SkipMarking");
			// No outline second name contains Fill, while every QuietZoneFill_ second name does.
			// This keeps the two quiet-zone sets apart even though both start with QuietZone.
			Module_QuietZoneOutlineMarkingOnOff = new XPropertyDef("QuietZoneOutlineMarkingOnOff", "QuietZoneEnabled");
			Module_QuietZoneOutlineCharacterCode = new XPropertyDef("QuietZoneOutlineCharacterCode", "QuietZonePatternCode");
			// Throughout the class, Correction first names pair with Offset second names, and
			// NumberOfOverwritings pairs with RepeatPrintCount.
			Module_QuietZoneOutlineLaserPowerCorrection = new XPropertyDef("QuietZoneOutlineLaserPowerCorrection", "QuietZoneLaserPowerOffset");
			Module_QuietZoneOutlineScanSpeedCorrection = new XPropertyDef("QuietZoneOutlineScanSpeedCorrection", "QuietZoneScanSpeedOffset");
			Module_QuietZoneOutlinePulseCycleCorrection = new XPropertyDef("QuietZoneOutlinePulseCycleCorrection", "QuietZonePulseCycleOffset");
			Module_QuietZoneOutlineNumberOfOverwritings = new XPropertyDef("QuietZoneOutlineNumberOfOverwritings", "QuietZoneRepeatPrintCount");
			// Dark-module definitions take second names starting with MarkModule.
			Module_DarkModuleMarkingOnOff = new XPropertyDef("DarkModuleMarkingOnOff", "MarkModuleEnabled");
			Module_DarkModuleCharacterCode = new XPropertyDef("DarkModuleCharacterCode", "MarkModulePatternCode");
			Module_DarkModuleLaserPowerCorrection = new XPropertyDef("DarkModuleLaserPowerCorrection", "MarkModuleLaserPowerOffset");
			Module_DarkModuleScanSpeedCorrection = new XPropertyDef("DarkModuleScanSpeedCorrection", "MarkModuleScanSpeedOffset");
			Module_DarkModulePulseCycleCorrection = new XPropertyDef("DarkModulePulseCycleCorrection", "MarkModulePulseCycleOffset");
			Module_DarkModuleNumberOfOverwritings = new XPropertyDef("DarkModuleNumberOfOverwritings", "MarkModuleRepeatPrintCount");
			// Light-module definitions take second names starting with SpaceModule, mirroring the
			// MarkModule names one for one.
			Module_LightModuleMarkingOnOff = new XPropertyDef("LightModuleMarkingOnOff", "SpaceModuleEnabled");
			Module_LightModuleCharacterCode = new XPropertyDef("LightModuleCharacterCode", "SpaceModulePatternCode");
			Module_LightModuleLaserPowerCorrection = new XPropertyDef("LightModuleLaserPowerCorrection", "SpaceModuleLaserPowerOffset");
			Module_LightModuleScanSpeedCorrection = new XPropertyDef("LightModuleScanSpeedCorrection", "SpaceModuleScanSpeedOffset");
			Module_LightModulePulseCycleCorrection = new XPropertyDef("LightModulePulseCycleCorrection", "SpaceModulePulseCycleOffset");
			Module_LightModuleNumberOfOverwritings = new XPropertyDef("LightModuleNumberOfOverwritings", "SpaceModuleRepeatPrintCount");
			// BorderCustomPattern pairs with BorderEnabled, the same Enabled ending the OnOff
			// fields above use.
			Module_BorderCustomPattern = new XPropertyDef("BorderCustomPattern", "BorderEnabled");
			Module_BorderCharacterCode = new XPropertyDef("BorderCharacterCode", "BorderPatternCode");
			Module_BorderLaserPowerCorrection = new XPropertyDef("BorderLaserPowerCorrection", "BorderLaserPowerOffset");
			Module_BorderScanSpeedCorrection = new XPropertyDef("BorderScanSpeedCorrection", "BorderScanSpeedOffset");
			Module_BorderPulseCycleCorrection = new XPropertyDef("BorderPulseCycleCorrection", "BorderPulseCycleOffset");
			Module_BorderNumberOfOverwritings = new XPropertyDef("BorderNumberOfOverwritings", "BorderRepeatPrintCount");

			// クワイエットゾーン 加工
			QuietZoneFill_FillingPattern = new XPropertyDef("FillingPattern", "QuietZoneFillType");
			// This pairs with QuietZoneModuleFillLines, while Module_NumberOfFillingLines pairs
			// with ModuleFillLines. The two second names differ only by the QuietZone prefix.
			QuietZoneFill_FillingLinesPerModule = new XPropertyDef("FillingLinesPerModule", "QuietZoneModuleFillLines");
			// The Offset second names here carry the QuietZoneFill prefix, which separates them
			// from the HumanReadable ones at the end even though the first names match.
			QuietZoneFill_LaserPowerCorrection = new XPropertyDef("LaserPowerCorrection", "QuietZoneFillLaserPowerOffset");
			QuietZoneFill_ScanSpeedCorrection = new XPropertyDef("ScanSpeedCorrection", "QuietZoneFillScanSpeedOffset");
			QuietZoneFill_PulseCycleCorrection = new XPropertyDef("PulseCycleCorrection", "QuietZoneFillPulseCycleOffset");

			// ヒューマンリーダブル
			HumanReadableText_Enabled = new XPropertyDef("Enabled", "UseHumanReadable");
			// Font is the only pairing in this group with identical names, as SymbolSize is among
			// the Code_ ones.
			HumanReadableText_Font = new XPropertyDef("Font", "Font");
			// AutoPositioning and Linefeed below take Is-prefixed second names.
			HumanReadableText_AutoPositioning = new XPropertyDef("AutoPositioning", "IsHumanReadableAutoAdjust");
			// The relative positions map to TextOffsetX and TextOffsetY, and the character height,
			// width and spacing map to Char-prefixed names.
			HumanReadableText_RelativeXPosition = new XPropertyDef("RelativeXPosition", "TextOffsetX");
			HumanReadableText_RelativeYPosition = new XPropertyDef("RelativeYPosition", "TextOffsetY");
			HumanReadableText_CharacterHeight = new XPropertyDef("CharacterHeight", "CharHeight");
			HumanReadableText_CharacterWidth = new XPropertyDef("CharacterWidth", "CharWidth");
			HumanReadableText_CharacterSpacing = new XPropertyDef("CharacterSpacing", "CharInterval");
			HumanReadableText_Linefeed = new XPropertyDef("Linefeed", "IsInsertLineFeeds");
			HumanReadableText_LinefeedSpacing = new XPropertyDef("LinefeedSpacing", "LineInterval");
			HumanReadableText_BoldLineWidth = new XPropertyDef("BoldLineWidth", "BoldWeight");
			// The last three definitions complete the correction triple that every marked group in
			// this class carries.
			HumanReadableText_LaserPowerCorrection = new XPropertyDef("LaserPowerCorrection", "HumanReadableLaserPowerOffset");
			HumanReadableText_ScanSpeedCorrection = new XPropertyDef("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");
			HumanReadableText_PulseCycleCorrection = new XPropertyDef("PulseCycleCorrection", "HumanReadablePulseCycleOffset");
		}
	}
}
