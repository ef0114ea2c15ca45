/*
 * Reads an XML description of a GS1 DataBar barcode mark and fills a GS1DataBarObject through the
 * shared barcode parser. ParseSubType picks the DataBar type from the Code category and falls back
 * to Expanded when the Code element or its type child is missing or empty. ParseCategories
 * registers eight category elements, validates them in one call, and then passes each one to its
 * own method in a fixed order. Every category method follows the same steps: register the child
 * definitions with a ParsingElementLoader, validate, and parse each value onto the object returned
 * by GetObj. The two 2d categories are accepted only when that object reports itself as composite.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode;

/// <summary>
/// Adds DataBar handling to the barcode parser through two overrides, ParseSubType and
/// ParseCategories, plus one private method per category.
/// </summary>
internal class XDataBarObjectParser : XBarcodeObjectParser
{
    /// <summary>
    /// Returns the DataBar type as a boxed enum value. It looks up the Code element first and then
    /// its type child, so an absent Code, an absent type element or an empty one such as an empty
    /// type tag all give the Expanded default.
    /// </summary>
    protected override object ParseSubType(XElement element)
    {
        // default value
        var gs1DataBarType = GS1DataBarObject.GS1DataBarType.Expanded;
        // A missing Code category is not an error here; it only means the default type is used.
        var codeElement = ParsingElementResolver.FindElement(element, XBarcodeObjectDef.Code);
        if (codeElement == null) return gs1DataBarType;
        var typeDef = XDataBarObjectDef.Code_Gs1DataBarType;
        var typeElement = ParsingElementResolver.FindElement(codeElement, typeDef);
        // IsNullOrEmpty catches an element that is present but empty, so ParseEnum is called only
        // on text it can try to convert.
        if (typeElement == null || string.IsNullOrEmpty(typeElement.Value)) return gs1DataBarType;
        return (GS1DataBarObject.GS1DataBarType)ParseEnum(typeElement, typeof(GS1DataBarObject), typeDef);
    }

    /// <summary>
    /// Every category is registered before the one ValidateElements call, and only then is any
    /// category parsed. The indexer can give null for a category that is absent, so each Parse
    /// method begins with a null check. Code is parsed before CodeSettings2d and LaserCorrection2d,
    /// and the later methods read state from the object that earlier steps have set.
    /// </summary>
    protected override void ParseCategories(XElement element)
    {
        var parser = new ParsingElementLoader(element);
        parser.Load(XMarkObjectDef.General);
        parser.Load(XBarcodeObjectDef.Code);
        parser.Load(XBarcodeObjectDef.Module);
        parser.Load(XMarkObjectDef.PositionRotation);
        parser.Load(XMarkObjectDef.LaserCorrection);
        parser.Load(XBarcodeObjectDef.CodeSettings2d);
        parser.Load(XBarcodeObjectDef.LaserCorrection2d);
        parser.Load(XBarcodeObjectDef.HumanReadableText);
        parser.ValidateElements();
        // General, PositionRotation and probably the shared code and module handling come from the
        // base class. Only the DataBar-specific categories are parsed by the private methods
        // below.
        ParseGeneral(parser[XMarkObjectDef.General]);
        ParseCode(parser[XBarcodeObjectDef.Code]);
        ParseModule(parser[XBarcodeObjectDef.Module]);
        ParsePositionRotation(parser[XMarkObjectDef.PositionRotation]);
        ParseLaserCorrection1d(parser[XMarkObjectDef.LaserCorrection]);
        ParseCodeSettings2d(parser[XBarcodeObjectDef.CodeSettings2d]);
        ParseLaserCorrection2d(parser[XBarcodeObjectDef.LaserCorrection2d]);
        ParseHumanReadableText(parser[XBarcodeObjectDef.HumanReadableText]);
    }

    /// <summary>
    /// Nine child definitions are registered, but only eight values are set here. The type element
    /// is loaded so the loader knows of it, while its value is read by ParseSubType.
    /// </summary>
    private void ParseCode(XElement element)
    {
        if (element == null) return;
        var parser = new ParsingElementLoader(element);
        parser.Load(XDataBarObjectDef.Code_Gs1DataBarType);
        parser.Load(XDataBarObjectDef.Code_CodeData);
        parser.Load(XDataBarObjectDef.Code_CodeData2d);
        parser.Load(XDataBarObjectDef.Code_ModuleWidth);
        parser.Load(XDataBarObjectDef.Code_SegmentsPerRow);
        parser.Load(XDataBarObjectDef.Code_BarcodeHeightToModuleWidthRatio);
        parser.Load(XDataBarObjectDef.Code_LowerBarcodeHeightToModuleWidthRatio);
        parser.Load(XDataBarObjectDef.Code_BarcodeRowHeightToModuleWidthRatio);
        parser.Load(XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
        parser.ValidateElements();
        // The resolver is built from the object's current Type, so the same XML element can
        // resolve to different definitions depending on the DataBar type already on the object.
        var defResolver = new XDataBarCodeDefResolver(GetObj<GS1DataBarObject>().Type);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_CodeData);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_CodeData2d);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_ModuleWidth);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_SegmentsPerRow);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_BarcodeHeightToModuleWidthRatio);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_LowerBarcodeHeightToModuleWidthRatio);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_BarcodeRowHeightToModuleWidthRatio);
        ParseAndSetValue(parser, defResolver, XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
    }

    /// <summary>
    /// Invert and the two guard-width ratios are set directly. The marking direction is parsed
    /// last, inside a separate parse scope.
    /// </summary>
    private void ParseModule(XElement element)
    {
        if (element == null) return;
        var parser = new ParsingElementLoader(element);
        parser.Load(XDataBarObjectDef.Module_CodeMarkingDirection);
        parser.Load(XDataBarObjectDef.Module_Invert);
        parser.Load(XDataBarObjectDef.Module_LeftGuardWidthToModuleWidthRatio);
        parser.Load(XDataBarObjectDef.Module_RightGuardWidthToModuleWidthRatio);
        parser.ValidateElements();
        ParseAndSetValue(parser, XDataBarObjectDef.Module_Invert);
        ParseAndSetValue(parser, XDataBarObjectDef.Module_LeftGuardWidthToModuleWidthRatio);
        ParseAndSetValue(parser, XDataBarObjectDef.Module_RightGuardWidthToModuleWidthRatio);
        var obj = GetObj<GS1DataBarObject>();
        // The scope's context turns PlatformCompatibleMode off for the marking direction only. The
        // other module values above are parsed outside this context.
        var targetContext = new TargetDependentContext { PlatformCompatibleMode = PlatformCompatibleMode.NotUsed };
        // The using declaration keeps the scope open until the method returns, so it covers the
        // single ParseAndSetValue call on the scope object.
        using var _ = BeginParse(obj, targetContext);
        _.ParseAndSetValue(parser, XDataBarObjectDef.Module_CodeMarkingDirection, false);
    }

    /// <summary>
    /// Handles the 1D laser correction category. The three general mark corrections come from
    /// XMarkObjectDef and the three separator corrections from XDataBarObjectDef, and both groups
    /// are registered and validated together before any value is set.
    /// </summary>
    private void ParseLaserCorrection1d(XElement element)
    {
        if (element == null) return;
        var parser = new ParsingElementLoader(element);
        parser.Load(XMarkObjectDef.LaserCorrection_LaserPowerCorrection);
        parser.Load(XMarkObjectDef.LaserCorrection_ScanSpeedCorrection);
        parser.Load(XMarkObjectDef.LaserCorrection_PulseCycleCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection_SeparatorLaserPowerCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection_SeparatorScanSpeedCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection_SeparatorPulseCycleCorrection);
        parser.ValidateElements();
        ParseAndSetValue(parser, XMarkObjectDef.LaserCorrection_LaserPowerCorrection);
        ParseAndSetValue(parser, XMarkObjectDef.LaserCorrection_ScanSpeedCorrection);
        ParseAndSetValue(parser, XMarkObjectDef.LaserCorrection_PulseCycleCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection_SeparatorLaserPowerCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection_SeparatorScanSpeedCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection_SeparatorPulseCycleCorrection);
    }

    /// <summary>
    /// Parses the 2D settings: row height ratio, number of rows, horizontal quiet zone ratio and
    /// separator height ratio. When the category is absent, the method returns quietly.
    /// </summary>
    private void ParseCodeSettings2d(XElement element)
    {
        if (element == null) return;
        // When the element is present but the object is not composite, an InconsistentData
        // exception is thrown for that element. An XML that gives 2d settings for a non-composite
        // code is therefore rejected, not ignored.
        if (!GetObj<GS1DataBarObject>().IsComposite)
            throw XMarkDataParseError.InconsistentData.CreateException(element);
        var parser = new ParsingElementLoader(element);
        parser.Load(XDataBarObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);
        parser.Load(XDataBarObjectDef.CodeSettings2d_NumberOfRows);
        parser.Load(XDataBarObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);
        parser.Load(XDataBarObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
        parser.ValidateElements();
        ParseAndSetValue(parser, XDataBarObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);
        ParseAndSetValue(parser, XDataBarObjectDef.CodeSettings2d_NumberOfRows);
        ParseAndSetValue(parser, XDataBarObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);
        ParseAndSetValue(parser, XDataBarObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
    }

    /// <summary>
    /// Mirrors ParseCodeSettings2d for the 2D laser corrections: the same null skip, the same
    /// composite check, then six power, speed and pulse-cycle values for the code and its
    /// separator.
    /// </summary>
    private void ParseLaserCorrection2d(XElement element)
    {
        if (element == null) return;
        // This check raises the same InconsistentData error as in ParseCodeSettings2d when the
        // object is not composite.
        if (!GetObj<GS1DataBarObject>().IsComposite)
            throw XMarkDataParseError.InconsistentData.CreateException(element);
        var parser = new ParsingElementLoader(element);
        parser.Load(XDataBarObjectDef.LaserCorrection2d_LaserPowerCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection2d_ScanSpeedCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection2d_PulseCycleCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection);
        parser.Load(XDataBarObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection);
        parser.ValidateElements();
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection2d_LaserPowerCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection2d_ScanSpeedCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection2d_PulseCycleCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection);
    }

    /// <summary>
    /// Parses the human-readable text settings in three stages split by RefreshPropertyDescriptors:
    /// first the two enable flags, then font, auto-positioning and linefeed, then positions,
    /// character metrics, spacing, bold width and laser corrections.
    /// </summary>
    private void ParseHumanReadableText(XElement element)
    {
        if (element == null) return;
        var parser = new ParsingElementLoader(element);
        parser.Load(XDataBarObjectDef.HumanReadableText_Enabled);
        parser.Load(XDataBarObjectDef.HumanReadableText_Enabled2d);
        parser.Load(XDataBarObjectDef.HumanReadableText_Font);
        parser.Load(XDataBarObjectDef.HumanReadableText_AutoPositioning);
        parser.Load(XDataBarObjectDef.HumanReadableText_RelativeXPosition);
        parser.Load(XDataBarObjectDef.HumanReadableText_RelativeYPosition);
        parser.Load(XDataBarObjectDef.HumanReadableText_RelativeXPosition2d);
        parser.Load(XDataBarObjectDef.HumanReadableText_RelativeYPosition2d);
        parser.Load(XDataBarObjectDef.HumanReadableText_CharacterHeight);
        parser.Load(XDataBarObjectDef.HumanReadableText_CharacterWidth);
        parser.Load(XDataBarObjectDef.HumanReadableText_CharacterSpacing);
        parser.Load(XDataBarObjectDef.HumanReadableText_Linefeed);
        parser.Load(XDataBarObjectDef.HumanReadableText_LinefeedSpacing);
        parser.Load(XDataBarObjectDef.HumanReadableText_BoldLineWidth);
        parser.Load(XDataBarObjectDef.HumanReadableText_LaserPowerCorrection);
        parser.Load(XDataBarObjectDef.HumanReadableText_ScanSpeedCorrection);
        parser.Load(XDataBarObjectDef.HumanReadableText_PulseCycleCorrection);
        // All seventeen definitions are validated together before parsing. This happens even
        // though the parse order below differs from the load order.
        parser.ValidateElements();
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_Enabled);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_Enabled2d);
        // The refresh comes after both enable flags are set and before anything else is parsed, so
        // later values are parsed against descriptors that reflect the enabled state.
        RefreshPropertyDescriptors();
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_Font);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_AutoPositioning);
        // Linefeed is loaded near the end but parsed in this middle stage. Moving it after the
        // next refresh would change which descriptor state the later values see.
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_Linefeed);
        // The refresh comes after font, auto-positioning and linefeed and before the position and
        // size values, which are parsed against the refreshed descriptors.
        RefreshPropertyDescriptors();
        // The 1D and 2d relative positions are parsed in the same stage, with X before Y for each.
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_RelativeXPosition);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_RelativeYPosition);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_RelativeXPosition2d);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_RelativeYPosition2d);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_CharacterHeight);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_CharacterWidth);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_CharacterSpacing);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_LinefeedSpacing);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_BoldLineWidth);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_LaserPowerCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_ScanSpeedCorrection);
        ParseAndSetValue(parser, XDataBarObjectDef.HumanReadableText_PulseCycleCorrection);
    }
}
