/*
 * Defines one shared XPropertyDef per ITF setting, pairing a first string equal to the field name
 * minus its prefix with a second string. Unlike the EAN classes, it has no 2d, composite or
 * LaserCorrection2d entries. It adds CheckCharacter and WideNarrowRatio, and it has no line-feed
 * text settings. Fields are static readonly and built once before first use.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode;

public static class XItfObjectDef
{
    /// <summary>
    /// CodeData is the only definition in this class that sets AllowEmptyValue to true.
    /// </summary>
    public static readonly XPropertyDef Code_CodeData = new("CodeData", "Data"){AllowEmptyValue = true};
    /// <summary>
    /// CheckCharacter is paired with UseCheckChar; neither EAN class defines a check-character
    /// entry.
    /// </summary>
    public static readonly XPropertyDef Code_CheckCharacter = new("CheckCharacter", "UseCheckChar");
    public static readonly XPropertyDef Code_BarcodeHeight = new("BarcodeHeight", "Height");
    public static readonly XPropertyDef Code_NarrowElementWidth = new("NarrowElementWidth", "NarrowElementWidth");
    public static readonly XPropertyDef Code_QuietNarrowRatio = new("QuietNarrowRatio", "QuietNarrowRatio");
    /// <summary>
    /// WideNarrowRatio appears only in this class, next to the QuietNarrowRatio that the EAN
    /// classes share.
    /// </summary>
    public static readonly XPropertyDef Code_WideNarrowRatio = new("WideNarrowRatio", "WideNarrowRatio");

    public static readonly XPropertyDef Module_CodeMarkingDirection = new("CodeMarkingDirection", "Bidirection");
    public static readonly XPropertyDef Module_Invert = new("Invert", "Invert");

    /// <summary>
    /// There is a single Enabled switch here, with no Enabled2d, since this class defines no
    /// composite part.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_Enabled = new("Enabled", "UseHumanReadable");
    public static readonly XPropertyDef HumanReadableText_Font = new("Font", "Font");
    public static readonly XPropertyDef HumanReadableText_AutoPositioning = new("AutoPositioning", "IsHumanReadableAutoAdjust");
    public static readonly XPropertyDef HumanReadableText_RelativeXPosition = new("RelativeXPosition", "TextOffsetX");
    public static readonly XPropertyDef HumanReadableText_RelativeYPosition = new("RelativeYPosition", "TextOffsetY");
    public static readonly XPropertyDef HumanReadableText_CharacterHeight = new("CharacterHeight", "CharHeight");
    public static readonly XPropertyDef HumanReadableText_CharacterWidth = new("CharacterWidth", "CharWidth");
    public static readonly XPropertyDef HumanReadableText_CharacterSpacing = new("CharacterSpacing", "CharInterval");
    public static readonly XPropertyDef HumanReadableText_BoldLineWidth = new("BoldLineWidth", "BoldWeight");
    /// <summary>
    /// The three correction fields use the same string pairs as the HumanReadableText corrections
    /// in both EAN classes.
    /// </summary>
    public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection = new("LaserPowerCorrection", "HumanReadableLaserPowerOffset");
    public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection = new("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");
    public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection = new("PulseCycleCorrection", "HumanReadablePulseCycleOffset");
}
