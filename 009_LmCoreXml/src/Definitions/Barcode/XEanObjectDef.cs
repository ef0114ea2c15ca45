/*
 * Defines one shared XPropertyDef per EAN setting, pairing a first string equal to the field name
 * minus its prefix with a second string. Its Code, Module and LaserCorrection2d fields, and the
 * HumanReadableText fields it has, use the same string pairs as XEan128ObjectDef. It has a smaller
 * set, though: NumberOfRows is paired with CompositeRows rather than an empty string. The column,
 * row-minimizing, error-correction and vertical quiet zone settings are absent, and so are the
 * plain relative text positions. Fields are static readonly and built once before first use.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode;

public static class XEanObjectDef
{
    public static readonly XPropertyDef Code_CompositeSymbology = new("CompositeSymbology", "Type");
    /// <summary>
    /// CodeData and CodeData2d are the only definitions here that set AllowEmptyValue to true; the
    /// rest keep the XPropertyDef default.
    /// </summary>
    public static readonly XPropertyDef Code_CodeData = new("CodeData", "Data"){AllowEmptyValue = true};
    public static readonly XPropertyDef Code_CodeData2d = new("CodeData2d", "CompositeData"){AllowEmptyValue = true};
    public static readonly XPropertyDef Code_BarcodeHeight = new("BarcodeHeight", "Height");
    public static readonly XPropertyDef Code_NarrowElementWidth = new("NarrowElementWidth", "NarrowElementWidth");
    public static readonly XPropertyDef Code_QuietNarrowRatio = new("QuietNarrowRatio", "QuietNarrowRatio");

    /// <summary>
    /// CodeMarkingDirection is paired with Bidirection, one of the few entries whose two strings
    /// share no wording.
    /// </summary>
    public static readonly XPropertyDef Module_CodeMarkingDirection = new("CodeMarkingDirection", "Bidirection");
    public static readonly XPropertyDef Module_Invert = new("Invert", "Invert");

    /// <summary>
    /// This CodeSettings2d group has four entries, each with a second string beginning with
    /// Composite.
    /// </summary>
    public static readonly XPropertyDef CodeSettings2d_RowHeightToModuleWidthRatio = new("RowHeightToModuleWidthRatio", "CompositeRowHeightRatio");
    /// <summary>
    /// Unlike the matching field in XEan128ObjectDef, the second argument here is the non-empty
    /// CompositeRows.
    /// </summary>
    public static readonly XPropertyDef CodeSettings2d_NumberOfRows = new("NumberOfRows", "CompositeRows");
    public static readonly XPropertyDef CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio = new("HorizontalQuietZoneToModuleWidthRatio", "CompositeHorizontalQuietNarrowRatio");
    public static readonly XPropertyDef CodeSettings2d_SeparatorHeightToModuleWidthRatio = new("SeparatorHeightToModuleWidthRatio", "CompositeSeparationPatternHeightRatio");

    
    /// <summary>
    /// Each Correction first string maps to a Composite second string ending in Offset, and the
    /// Separator entries insert SeparationPattern, for example SeparatorPulseCycleCorrection with
    /// CompositeSeparationPatternPulseCycleOffset.
    /// </summary>
    public static readonly XPropertyDef LaserCorrection2d_LaserPowerCorrection = new("LaserPowerCorrection", "CompositeLaserPowerOffset");
    public static readonly XPropertyDef LaserCorrection2d_ScanSpeedCorrection = new("ScanSpeedCorrection", "CompositeScanSpeedOffset");
    public static readonly XPropertyDef LaserCorrection2d_PulseCycleCorrection = new("PulseCycleCorrection", "CompositePulseCycleOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorLaserPowerCorrection = new("SeparatorLaserPowerCorrection", "CompositeSeparationPatternLaserPowerOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorScanSpeedCorrection = new("SeparatorScanSpeedCorrection", "CompositeSeparationPatternScanSpeedOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorPulseCycleCorrection = new("SeparatorPulseCycleCorrection", "CompositeSeparationPatternPulseCycleOffset");

    
    public static readonly XPropertyDef HumanReadableText_Enabled = new("Enabled", "UseHumanReadable");
    public static readonly XPropertyDef HumanReadableText_Enabled2d = new("Enabled2d", "CompositeUseHumanReadable");
    public static readonly XPropertyDef HumanReadableText_Font = new("Font", "Font");
    public static readonly XPropertyDef HumanReadableText_AutoPositioning = new("AutoPositioning", "IsHumanReadableAutoAdjust");
    /// <summary>
    /// Only the 2d text offsets are defined here, paired with CompositeTextOffsetX and
    /// CompositeTextOffsetY; there is no plain RelativeXPosition or RelativeYPosition field.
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
    /// The first string LaserPowerCorrection repeats from LaserCorrection2d_LaserPowerCorrection;
    /// the HumanReadable prefix on the second string keeps the two apart.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection = new("LaserPowerCorrection", "HumanReadableLaserPowerOffset");
    public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection = new("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");
    public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection = new("PulseCycleCorrection", "HumanReadablePulseCycleOffset");
}
