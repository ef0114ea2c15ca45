/*
 * Declares the property definitions of a Code 93 barcode object as static read-only XPropertyDef
 * fields. Each field is built from a pair of strings. The prefixes Code_, Module_ and
 * HumanReadableText_ group the fields, and the first string repeats the part of the field name
 * after the prefix. No field refers to another, so declaration order carries no meaning here. The
 * Module_ and HumanReadableText_ pairs match those in XDataBarObjectDef string for string.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode;

public static class XCode93ObjectDef
{
    /// <summary>
    /// Only this definition sets AllowEmptyValue to true, so empty data is allowed here. Every
    /// other field keeps XPropertyDef's default.
    /// </summary>
    public static readonly XPropertyDef Code_CodeData                       = new("CodeData", "Data") { AllowEmptyValue = true };
    public static readonly XPropertyDef Code_BarcodeHeight                  = new("BarcodeHeight", "Height");
    public static readonly XPropertyDef Code_NarrowElementWidth             = new("NarrowElementWidth", "NarrowElementWidth");
    public static readonly XPropertyDef Code_QuietNarrowRatio               = new("QuietNarrowRatio", "QuietNarrowRatio");

    public static readonly XPropertyDef Module_CodeMarkingDirection         = new("CodeMarkingDirection", "Bidirection");
    public static readonly XPropertyDef Module_Invert                        = new("Invert", "Invert");

    /// <summary>
    /// In this group the two strings often differ, as Enabled with UseHumanReadable or
    /// CharacterSpacing with CharInterval, so neither string can be derived from the other.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_Enabled                  = new("Enabled", "UseHumanReadable");
    public static readonly XPropertyDef HumanReadableText_Font                     = new("Font", "Font");
    public static readonly XPropertyDef HumanReadableText_AutoPositioning          = new("AutoPositioning", "IsHumanReadableAutoAdjust");
    public static readonly XPropertyDef HumanReadableText_RelativeXPosition        = new("RelativeXPosition", "TextOffsetX");
    public static readonly XPropertyDef HumanReadableText_RelativeYPosition        = new("RelativeYPosition", "TextOffsetY");
    public static readonly XPropertyDef HumanReadableText_CharacterHeight          = new("CharacterHeight", "CharHeight");
    public static readonly XPropertyDef HumanReadableText_CharacterWidth           = new("CharacterWidth", "CharWidth");
    public static readonly XPropertyDef HumanReadableText_CharacterSpacing         = new("CharacterSpacing", "CharInterval");
    public static readonly XPropertyDef HumanReadableText_BoldLineWidth            = new("BoldLineWidth", "BoldWeight");
    public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection     = new("LaserPowerCorrection", "HumanReadableLaserPowerOffset");
    public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection      = new("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");
    public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection     = new("PulseCycleCorrection", "HumanReadablePulseCycleOffset");
}
