/*
 * Defines one shared XPropertyDef per EAN-128 setting, each built from two strings: a first string
 * equal to the field name minus its group prefix, and a second string that often differs, for
 * example BarcodeHeight with Height. The prefixes Code, Module, CodeSettings2d, LaserCorrection2d
 * and HumanReadableText group the fields. The first string is not unique across groups:
 * LaserPowerCorrection appears under both LaserCorrection2d and HumanReadableText, and only the
 * field or the second string tells them apart. All fields are static readonly and are created once
 * before the class is first used, so callers have no call order to keep.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode;

public static class XEan128ObjectDef
{
    public static readonly XPropertyDef Code_CompositeSymbology = new("CompositeSymbology", "Type");
    /// <summary>
    /// In this class only CodeData and CodeData2d set AllowEmptyValue to true, and the object
    /// initializer does so when the field is created; every other definition keeps the XPropertyDef
    /// default.
    /// </summary>
    public static readonly XPropertyDef Code_CodeData = new("CodeData", "Data") { AllowEmptyValue = true };
    /// <summary>
    /// A 2d suffix on the first string goes with a Composite prefix on the second, here CodeData2d
    /// with CompositeData; the same pattern holds for Enabled2d and the 2d text positions.
    /// </summary>
    public static readonly XPropertyDef Code_CodeData2d = new("CodeData2d", "CompositeData") { AllowEmptyValue = true };
    public static readonly XPropertyDef Code_BarcodeHeight = new("BarcodeHeight", "Height");
    public static readonly XPropertyDef Code_NarrowElementWidth = new("NarrowElementWidth", "NarrowElementWidth");
    public static readonly XPropertyDef Code_QuietNarrowRatio = new("QuietNarrowRatio", "QuietNarrowRatio");

    /// <summary>
    /// The first and second strings do not share wording here: CodeMarkingDirection is paired with
    /// Bidirection.
    /// </summary>
    public static readonly XPropertyDef Module_CodeMarkingDirection = new("CodeMarkingDirection", "Bidirection");
    public static readonly XPropertyDef Module_Invert = new("Invert", "Invert");

    
    /// <summary>
    /// Every CodeSettings2d second string starts with Composite except NumberOfRows, and the group
    /// has eight entries, four more than XEanObjectDef: NumberOfColumns, MinimizeNumberOfRows,
    /// ErrorCorrectionLevel and the vertical quiet zone ratio.
    /// </summary>
    public static readonly XPropertyDef CodeSettings2d_RowHeightToModuleWidthRatio = new("RowHeightToModuleWidthRatio", "CompositeRowHeightRatio");
    /// <summary>
    /// The second argument is string.Empty here, whereas the NumberOfRows definition in
    /// XEanObjectDef passes CompositeRows, so code that reads the second string has to handle an
    /// empty value for this field.
    /// </summary>
    public static readonly XPropertyDef CodeSettings2d_NumberOfRows = new("NumberOfRows", string.Empty);
    public static readonly XPropertyDef CodeSettings2d_NumberOfColumns = new("NumberOfColumns", "CompositeColumns");
    public static readonly XPropertyDef CodeSettings2d_MinimizeNumberOfRows = new("MinimizeNumberOfRows", "CompositeMinimizeRow");
    public static readonly XPropertyDef CodeSettings2d_ErrorCorrectionLevel = new("ErrorCorrectionLevel", "CompositeErrorCorectionLevel");
    public static readonly XPropertyDef CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio = new("HorizontalQuietZoneToModuleWidthRatio", "CompositeHorizontalQuietNarrowRatio");
    public static readonly XPropertyDef CodeSettings2d_VerticalQuietZoneToModuleWidthRatio = new("VerticalQuietZoneToModuleWidthRatio", "CompositeVerticalQuietNarrowRatio");
    public static readonly XPropertyDef CodeSettings2d_SeparatorHeightToModuleWidthRatio = new("SeparatorHeightToModuleWidthRatio", "CompositeSeparationPatternHeightRatio");

    
    /// <summary>
    /// Each first string ending in Correction pairs with a second string ending in Offset, for
    /// example ScanSpeedCorrection with CompositeScanSpeedOffset; the Separator variants add
    /// SeparationPattern after Composite.
    /// </summary>
    public static readonly XPropertyDef LaserCorrection2d_LaserPowerCorrection = new("LaserPowerCorrection", "CompositeLaserPowerOffset");
    public static readonly XPropertyDef LaserCorrection2d_ScanSpeedCorrection = new("ScanSpeedCorrection", "CompositeScanSpeedOffset");
    public static readonly XPropertyDef LaserCorrection2d_PulseCycleCorrection = new("PulseCycleCorrection", "CompositePulseCycleOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorLaserPowerCorrection = new("SeparatorLaserPowerCorrection", "CompositeSeparationPatternLaserPowerOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorScanSpeedCorrection = new("SeparatorScanSpeedCorrection", "CompositeSeparationPatternScanSpeedOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorPulseCycleCorrection = new("SeparatorPulseCycleCorrection", "CompositeSeparationPatternPulseCycleOffset");

    
    /// <summary>
    /// Enabled and Enabled2d are separate definitions, with UseHumanReadable and
    /// CompositeUseHumanReadable as their second strings, so the linear and composite parts each
    /// have their own text switch.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_Enabled = new("Enabled", "UseHumanReadable");
    public static readonly XPropertyDef HumanReadableText_Enabled2d = new("Enabled2d", "CompositeUseHumanReadable");
    public static readonly XPropertyDef HumanReadableText_Font = new("Font", "Font");
    public static readonly XPropertyDef HumanReadableText_AutoPositioning = new("AutoPositioning", "IsHumanReadableAutoAdjust");
    public static readonly XPropertyDef HumanReadableText_RelativeXPosition = new("RelativeXPosition", "TextOffsetX");
    public static readonly XPropertyDef HumanReadableText_RelativeYPosition = new("RelativeYPosition", "TextOffsetY");
    /// <summary>
    /// This class has both the plain and the 2d relative text positions, while XEanObjectDef has
    /// only the 2d pair.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_RelativeXPosition2d = new("RelativeXPosition2d", "CompositeTextOffsetX");
    public static readonly XPropertyDef HumanReadableText_RelativeYPosition2d = new("RelativeYPosition2d", "CompositeTextOffsetY");
    public static readonly XPropertyDef HumanReadableText_CharacterHeight = new("CharacterHeight", "CharHeight");
    public static readonly XPropertyDef HumanReadableText_CharacterWidth = new("CharacterWidth", "CharWidth");
    public static readonly XPropertyDef HumanReadableText_CharacterSpacing = new("CharacterSpacing", "CharInterval");
    public static readonly XPropertyDef HumanReadableText_Linefeed = new("Linefeed", "IsInsertLineFeeds");
    public static readonly XPropertyDef HumanReadableText_LinefeedSpacing = new("LinefeedSpacing", "LineInterval");
    public static readonly XPropertyDef HumanReadableText_BoldLineWidth = new("BoldLineWidth", "BoldWeight");
    /// <summary>
    /// Shares the first string LaserPowerCorrection with LaserCorrection2d_LaserPowerCorrection;
    /// the second strings differ, with HumanReadable against Composite in front of
    /// LaserPowerOffset.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection = new("LaserPowerCorrection", "HumanReadableLaserPowerOffset");
    public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection = new("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");
    public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection = new("PulseCycleCorrection", "HumanReadablePulseCycleOffset");
}
