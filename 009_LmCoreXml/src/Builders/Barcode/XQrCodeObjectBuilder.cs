/*
 * Fills the code, module, quiet-zone fill and human-readable-text sections of a QR code's XML by
 * overriding four section hooks of the generic barcode builder for QRCodeObject. Each hook
 * receives its section's XElement and, for every XQrCodeObjectDef entry in a fixed order, calls a
 * base Build overload and passes the result to AddIfNotNull. Only the code section builds through
 * a resolver made from the barcode's Kind and passes a per-entry flag. The other three sections
 * use the one-argument Build. The base class decides when each hook runs and which element it
 * receives.
 */
using LmCore.MarkingData;
using System.Xml.Linq;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders.Barcode; 

/// <summary>
/// タグの構築の仕方は XML DataObject に委譲
/// <br/>
/// バーコードデータの構築の仕方（コードデータやバーコードのモジュール）をここに定義
/// </summary>
internal class XQrCodeObjectBuilder : XBarcodeObjectBuilder<QRCodeObject> {

	/// <summary>
	/// One resolver is created from BarcodeObj.Kind and reused for all nine entries. The second
	/// Build argument is true for six of them: code data, error correction level, version, number
	/// of quiet modules, module height and module width. It is false for the standard, model and QR
	/// mode entries, so a new entry must choose this flag deliberately.
	/// </summary>
	protected override void BuildCode(XElement element) {
		var resolver = new XQrCodeCodeDefResolver(BarcodeObj.Kind);
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_CodeData, true));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_Standard, false));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_Model, false));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_ModeQr, false));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_ErrorCorrectionLevel, true));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_Version, true));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_NumberOfQuietModules, true));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_ModuleHeight, true));
		element.AddIfNotNull(Build(resolver, XQrCodeObjectDef.Code_ModuleWidth, true));
	}

	/// <summary>
	/// Module settings go through the Build overload that takes no resolver. They come in groups by
	/// module role: filling, marking directions, radiation period and circle diameter, code marking
	/// direction and order, then quiet-zone outline, dark, light, alignment and finder patterns.
	/// The order of the calls sets the order in which results reach the element.
	/// </summary>
	protected override void BuildModule(XElement element) {
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FillingPattern));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FillingWidthPerModule));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FillingHeightPerModule));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_NumberOfFillingLines));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_ModuleMarkingDirectionHorizontal));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_ModuleMarkingDirectionVertical));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_RadiationPeriod));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_CircleDiameter));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_CodeMarkingDirection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_ModuleMarkingOrder));
		// The five groups from here to the end share one field sequence. Each starts with an
		// on/off or custom-pattern entry, then character code, then laser power, scan speed and
		// pulse cycle corrections, then number of overwritings, and a change to one group can be
		// checked against the others.
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_QuietZoneOutlineMarkingOnOff));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_QuietZoneOutlineCharacterCode));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_QuietZoneOutlineLaserPowerCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_QuietZoneOutlineScanSpeedCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_QuietZoneOutlinePulseCycleCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_QuietZoneOutlineNumberOfOverwritings));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_DarkModuleMarkingOnOff));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_DarkModuleCharacterCode));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_DarkModuleLaserPowerCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_DarkModuleScanSpeedCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_DarkModulePulseCycleCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_DarkModuleNumberOfOverwritings));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_LightModuleMarkingOnOff));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_LightModuleCharacterCode));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_LightModuleLaserPowerCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_LightModuleScanSpeedCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_LightModulePulseCycleCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_LightModuleNumberOfOverwritings));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_AlignmentPatternCustomPattern));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_AlignmentPatternCharacterCode));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_AlignmentPatternLaserPowerCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_AlignmentPatternScanSpeedCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_AlignmentPatternPulseCycleCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_AlignmentPatternNumberOfOverwritings));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FinderPatternCustomPattern));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FinderPatternCharacterCode));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FinderPatternLaserPowerCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FinderPatternScanSpeedCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FinderPatternPulseCycleCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.Module_FinderPatternNumberOfOverwritings));
	}

	/// <summary>
	/// The fill pattern and lines per module come before three corrections, and these follow the
	/// same laser power, scan speed and pulse cycle order used in the module section.
	/// </summary>
	protected override void BuildQuietZoneFill(XElement element) {
		element.AddIfNotNull(Build(XQrCodeObjectDef.QuietZoneFill_FillingPattern));
		element.AddIfNotNull(Build(XQrCodeObjectDef.QuietZoneFill_FillingLinesPerModule));
		element.AddIfNotNull(Build(XQrCodeObjectDef.QuietZoneFill_LaserPowerCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.QuietZoneFill_ScanSpeedCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.QuietZoneFill_PulseCycleCorrection));
	}

	/// <summary>
	/// Entries run from the enabled switch and font, through auto positioning and relative X/Y
	/// position, character size, spacing and line feed, to bold line width and the three
	/// corrections.
	/// </summary>
	protected override void BuildHumanReadableText(XElement element) {
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_Enabled));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_Font));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_AutoPositioning));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_RelativeXPosition));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_RelativeYPosition));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_CharacterHeight));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_CharacterWidth));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_CharacterSpacing));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_Linefeed));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_LinefeedSpacing));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_BoldLineWidth));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_LaserPowerCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_ScanSpeedCorrection));
		element.AddIfNotNull(Build(XQrCodeObjectDef.HumanReadableText_PulseCycleCorrection));

	}

}
