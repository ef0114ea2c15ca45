/*
 * Declares the property definitions of a GS1 DataBar barcode object as static read-only
 * XPropertyDef fields. Name prefixes group them into the one-dimensional code, module, laser
 * correction, 2d composite settings and human-readable text. Most definitions pair two strings,
 * but two take an earlier definition in place of the second string. C# runs static field
 * initializers in textual order, so that earlier field must stay above the fields that use it.
 * Several first strings recur under different prefixes with different second strings, and only the
 * field name tells such definitions apart.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode;

public static class XDataBarObjectDef
{
    public static readonly XPropertyDef Code_Gs1DataBarType                    = new("Gs1DataBarType", "Type");
    /// <summary>
    /// This definition and CodeData2d are the only ones here that allow an empty value. All other
    /// fields leave AllowEmptyValue at its default.
    /// </summary>
    public static readonly XPropertyDef Code_CodeData                          = new("CodeData", "Data") { AllowEmptyValue = true };
    public static readonly XPropertyDef Code_CodeData2d                        = new("CodeData2d", "CompositeData") { AllowEmptyValue = true };
    public static readonly XPropertyDef Code_ModuleWidth                       = new("ModuleWidth", "ElementWidth");
    public static readonly XPropertyDef Code_SegmentsPerRow                    = new("SegmentsPerRow", "Segments");
    public static readonly XPropertyDef Code_BarcodeHeightToModuleWidthRatio   = new("BarcodeHeightToModuleWidthRatio", "HeightRatio");
    /// <summary>
    /// CodeSettings2d_SeparatorHeightToModuleWidthRatio reuses the first string
    /// SeparatorHeightToModuleWidthRatio with a different second string,
    /// CompositeSeparationPatternHeight.
    /// </summary>
    public static readonly XPropertyDef Code_SeparatorHeightToModuleWidthRatio = new("SeparatorHeightToModuleWidthRatio", "SeparationPatternHeight");
    /// <summary>
    /// Passes the Code_BarcodeHeightToModuleWidthRatio definition itself, not a string, as the
    /// second argument, and the next line does the same. Static initializers run top to bottom. If
    /// Code_BarcodeHeightToModuleWidthRatio were moved below these two lines, it would still be
    /// null when they run, and XPropertyDef would receive null.
    /// </summary>
    public static readonly XPropertyDef Code_BarcodeRowHeightToModuleWidthRatio = new("BarcodeRowHeightToModuleWidthRatio", Code_BarcodeHeightToModuleWidthRatio);
    public static readonly XPropertyDef Code_LowerBarcodeHeightToModuleWidthRatio = new("LowerBarcodeHeightToModuleWidthRatio", Code_BarcodeHeightToModuleWidthRatio);

    public static readonly XPropertyDef Module_CodeMarkingDirection            = new("CodeMarkingDirection", "Bidirection");
    public static readonly XPropertyDef Module_Invert                          = new("Invert", "Invert");
    public static readonly XPropertyDef Module_LeftGuardWidthToModuleWidthRatio = new("LeftGuardWidthToModuleWidthRatio", "LeftGuard");
    public static readonly XPropertyDef Module_RightGuardWidthToModuleWidthRatio = new("RightGuardWidthToModuleWidthRatio", "RightGuard");

    /// <summary>
    /// These three share their first strings with the LaserCorrection2d_ separator entries below.
    /// Their second strings differ only by the Composite prefix, as
    /// SeparationPatternLaserPowerOffset against CompositeSeparationPatternLaserPowerOffset.
    /// </summary>
    public static readonly XPropertyDef LaserCorrection_SeparatorLaserPowerCorrection      = new("SeparatorLaserPowerCorrection", "SeparationPatternLaserPowerOffset");
    public static readonly XPropertyDef LaserCorrection_SeparatorScanSpeedCorrection       = new("SeparatorScanSpeedCorrection", "SeparationPatternScanSpeedOffset");
    public static readonly XPropertyDef LaserCorrection_SeparatorPulseCycleCorrection      = new("SeparatorPulseCycleCorrection", "SeparationPatternPulseCycleOffset");

    /// <summary>
    /// Every second string in the 2d groups begins with Composite, which sets them apart from the
    /// one-dimensional settings above.
    /// </summary>
    public static readonly XPropertyDef CodeSettings2d_RowHeightToModuleWidthRatio                = new("RowHeightToModuleWidthRatio", "CompositeRowHeightRatio");
    public static readonly XPropertyDef CodeSettings2d_NumberOfRows                               = new("NumberOfRows", "CompositeRows");
    public static readonly XPropertyDef CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio      = new("HorizontalQuietZoneToModuleWidthRatio", "CompositeHorizontalQuietNarrowRatio");
    public static readonly XPropertyDef CodeSettings2d_SeparatorHeightToModuleWidthRatio          = new("SeparatorHeightToModuleWidthRatio", "CompositeSeparationPatternHeight");

    /// <summary>
    /// These first strings match those of the HumanReadableText_ corrections, such as
    /// LaserPowerCorrection. Only the prefix separates the composite laser corrections from the
    /// text ones.
    /// </summary>
    public static readonly XPropertyDef LaserCorrection2d_LaserPowerCorrection                     = new("LaserPowerCorrection", "CompositeLaserPowerOffset");
    public static readonly XPropertyDef LaserCorrection2d_ScanSpeedCorrection                      = new("ScanSpeedCorrection", "CompositeScanSpeedOffset");
    public static readonly XPropertyDef LaserCorrection2d_PulseCycleCorrection                     = new("PulseCycleCorrection", "CompositePulseCycleOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorLaserPowerCorrection            = new("SeparatorLaserPowerCorrection", "CompositeSeparationPatternLaserPowerOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorScanSpeedCorrection             = new("SeparatorScanSpeedCorrection", "CompositeSeparationPatternScanSpeedOffset");
    public static readonly XPropertyDef LaserCorrection2d_SeparatorPulseCycleCorrection            = new("SeparatorPulseCycleCorrection", "CompositeSeparationPatternPulseCycleOffset");

    public static readonly XPropertyDef HumanReadableText_Enabled                  = new("Enabled", "UseHumanReadable");
    /// <summary>
    /// The 2d text settings add 2d to the first string and Composite to the second, as Enabled2d
    /// with CompositeUseHumanReadable.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_Enabled2d                = new("Enabled2d", "CompositeUseHumanReadable");
    public static readonly XPropertyDef HumanReadableText_Font                     = new("Font", "Font");
    public static readonly XPropertyDef HumanReadableText_AutoPositioning          = new("AutoPositioning", "IsHumanReadableAutoAdjust");
    public static readonly XPropertyDef HumanReadableText_RelativeXPosition        = new("RelativeXPosition", "TextOffsetX");
    public static readonly XPropertyDef HumanReadableText_RelativeYPosition        = new("RelativeYPosition", "TextOffsetY");
    public static readonly XPropertyDef HumanReadableText_RelativeXPosition2d      = new("RelativeXPosition2d", "CompositeTextOffsetX");
    public static readonly XPropertyDef HumanReadableText_RelativeYPosition2d      = new("RelativeYPosition2d", "CompositeTextOffsetY");
    public static readonly XPropertyDef HumanReadableText_CharacterHeight          = new("CharacterHeight", "CharHeight");
    public static readonly XPropertyDef HumanReadableText_CharacterWidth           = new("CharacterWidth", "CharWidth");
    public static readonly XPropertyDef HumanReadableText_CharacterSpacing         = new("CharacterSpacing", "CharInterval");
    /// <summary>
    /// Linefeed and LinefeedSpacing, like the 2d text entries, have no counterpart in
    /// XCode93ObjectDef.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_Linefeed                 = new("Linefeed", "IsInsertLineFeeds");
    public static readonly XPropertyDef HumanReadableText_LinefeedSpacing          = new("LinefeedSpacing", "LineInterval");
    public static readonly XPropertyDef HumanReadableText_BoldLineWidth            = new("BoldLineWidth", "BoldWeight");
    public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection     = new("LaserPowerCorrection", "HumanReadableLaserPowerOffset");
    public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection      = new("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");
    public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection     = new("PulseCycleCorrection", "HumanReadablePulseCycleOffset");
}
