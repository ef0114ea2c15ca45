/*
 * Reads the XML description of a GS1128 barcode (an EANCodeObject) and applies its values to the
 * object being built. ParseSubType runs first and checks the composite symbology under the Code
 * category to choose the object's subtype. ParseCategories then loads the eight categories,
 * validates them and parses each one through its own method in a fixed order. Each method loads
 * its expected child definitions, validates them, then calls ParseAndSetValue once per definition.
 * Where a value just set can change how later properties behave, the method refreshes the property
 * descriptors in between.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;
using System;
using System.Xml.Linq;

namespace LmCore.Xml.Parsers.Barcode
{
    /// <summary>
    /// Parser for GS1128 barcode objects; it adds composite-symbology handling and the 2D
    /// categories to the shared barcode parsing in XBarcodeObjectParser.
    /// </summary>
    internal class XEan128ObjectParser : XBarcodeObjectParser
    {
        /// <summary>
        /// Returns the composite code type boxed as object; whenever the Code element or its
        /// symbology value is missing or empty, it falls back to the enum's default value.
        /// </summary>
        protected override object ParseSubType(XElement element)
        {
            // Also serves as the subtype of the scratch object created below, so that object
            // starts with the enum's zero value.
            EANCodeObject.CompositeCodeType subType = default;

            XElement codeElem = element.FindElement(XBarcodeObjectDef.Code);
            if (codeElem == null)
            {
                return subType;
            }
            var compositeSymbologyDef = XEan128ObjectDef.Code_CompositeSymbology;
            XElement compositeSymbologyElem = codeElem.FindElement(compositeSymbologyDef);
            if (compositeSymbologyElem == null || string.IsNullOrEmpty(compositeSymbologyElem.Value))
            {
                return subType;
            }

            // A scratch GS1128 object with the default subtype gives the parse section a target,
            // so the symbology text is converted through its own definition instead of by hand.
            var obj = BarcodeObjectHelper.CreateNewObject(BarcodeKind.GS1128, subType, Context.FuncLimChecker, throwError: true);
            using (var section = BeginParse(obj))
            {
                // The section returns an untyped value; the cast to CompositeCodeType relies on
                // the symbology definition producing that enum.
                return (EANCodeObject.CompositeCodeType)section.Parse(compositeSymbologyElem, compositeSymbologyDef);
            }
        }
        /// <summary>
        /// Every category is registered with the loader before ValidateElements runs, so validation
        /// covers the whole element before any value is set.
        /// </summary>
        protected override void ParseCategories(XElement element)
        {
            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.General);
            loader.Load(XBarcodeObjectDef.Code);
            loader.Load(XBarcodeObjectDef.Module);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XMarkObjectDef.LaserCorrection);
            loader.Load(XBarcodeObjectDef.CodeSettings2d);
            loader.Load(XBarcodeObjectDef.LaserCorrection2d);
            loader.Load(XBarcodeObjectDef.HumanReadableText);
            loader.ValidateElements();

            // The order matters: CodeSettings2d and LaserCorrection2d read the object's composite
            // Type, so they run after General, Code and Module.
            this.ParseGeneral(loader[XMarkObjectDef.General]);
            this.ParseCode(loader[XBarcodeObjectDef.Code]);
            this.ParseModule(loader[XBarcodeObjectDef.Module]);
            this.ParsePositionRotation(loader[XMarkObjectDef.PositionRotation]);
            this.ParseLaserCorrection(loader[XMarkObjectDef.LaserCorrection]);
            this.ParseCodeSettings2d(loader[XBarcodeObjectDef.CodeSettings2d]);
            this.ParseLaserCorrection2d(loader[XBarcodeObjectDef.LaserCorrection2d]);
            this.ParseHumanReadableText(loader[XBarcodeObjectDef.HumanReadableText]);
        }
        /// <summary>
        /// Parses the Code category; an absent category (null element) leaves the object unchanged.
        /// </summary>
        private void ParseCode(XElement element)
        {
            if (element == null) { return; }

            var loader = new ParsingElementLoader(element);
            // CompositeSymbology is loaded so it is part of validation, but its value is not set
            // here; it is read through ParseSubType.
            loader.Load(XEan128ObjectDef.Code_CompositeSymbology);
            loader.Load(XEan128ObjectDef.Code_CodeData);
            loader.Load(XEan128ObjectDef.Code_CodeData2d);
            loader.Load(XEan128ObjectDef.Code_BarcodeHeight);
            loader.Load(XEan128ObjectDef.Code_NarrowElementWidth);
            loader.Load(XEan128ObjectDef.Code_QuietNarrowRatio);
            loader.ValidateElements();

            this.ParseAndSetValue(loader, XEan128ObjectDef.Code_CodeData);
            this.ParseAndSetValue(loader, XEan128ObjectDef.Code_CodeData2d);
            this.ParseAndSetValue(loader, XEan128ObjectDef.Code_BarcodeHeight);
            this.ParseAndSetValue(loader, XEan128ObjectDef.Code_NarrowElementWidth);
            this.ParseAndSetValue(loader, XEan128ObjectDef.Code_QuietNarrowRatio);
        }
        /// <summary>
        /// Parses the Module category; Invert goes through the normal section, while marking
        /// direction uses the separate section described below.
        /// </summary>
        private void ParseModule(XElement element)
        {
            if (element == null) { return; }

            var loader = new ParsingElementLoader(element);
            loader.Load(XEan128ObjectDef.Module_CodeMarkingDirection);
            loader.Load(XEan128ObjectDef.Module_Invert);
            loader.ValidateElements();

            // Invert is set before the marking-direction section opens, so it uses the parser's
            // ordinary context.
            this.ParseAndSetValue(loader, XEan128ObjectDef.Module_Invert);

            // Marking direction is parsed in its own section with PlatformCompatibleMode.NotUsed
            // and ignoreReadOnly: true. That lets it be set even where the normal section would
            // treat the property as read-only.
            var bObj = this.GetObj<EANCodeObject>();
            var context = new TargetDependentContext() { PlatformCompatibleMode = PlatformCompatibleMode.NotUsed };
            using (var section = this.BeginParse(bObj, context))
            {
                section.ParseAndSetValue(loader, XEan128ObjectDef.Module_CodeMarkingDirection, ignoreReadOnly: true);
            }
        }
        /// <summary>
        /// Parses the 2D code settings, which only apply when the object has a composite part.
        /// </summary>
        private void ParseCodeSettings2d(XElement element)
        {
            if (element == null) { return; }

            var compositeCodeType = this.GetObj<EANCodeObject>().Type;
            // A CodeSettings2d element on an object whose Type is None contradicts the subtype, so
            // parsing stops with InconsistentData pointing at this element.
            if (compositeCodeType == EANCodeObject.CompositeCodeType.None)
            {
                throw XMarkDataParseError.InconsistentData.CreateException(element);
            }

            var loader = new ParsingElementLoader(element);
            loader.Load(XEan128ObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);
            loader.Load(XEan128ObjectDef.CodeSettings2d_NumberOfRows);
            loader.Load(XEan128ObjectDef.CodeSettings2d_NumberOfColumns);
            loader.Load(XEan128ObjectDef.CodeSettings2d_MinimizeNumberOfRows);
            loader.Load(XEan128ObjectDef.CodeSettings2d_ErrorCorrectionLevel);
            loader.Load(XEan128ObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);
            loader.Load(XEan128ObjectDef.CodeSettings2d_VerticalQuietZoneToModuleWidthRatio);
            loader.Load(XEan128ObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
            loader.ValidateElements();

            // The resolver is built from the composite type and passed to every call below, so
            // each setting is resolved against that type.
            var resolver = new XEan128CodeSettings2dDefResolver(compositeCodeType);
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_MinimizeNumberOfRows);
            // MinimizeNumberOfRows is set first and descriptors are refreshed, so the row, column
            // and ratio values below are parsed against descriptors that reflect it; moving them
            // above this call would use the stale state.
            this.RefreshPropertyDescriptors();
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_NumberOfRows);
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_NumberOfColumns);
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_ErrorCorrectionLevel);
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_VerticalQuietZoneToModuleWidthRatio);
            this.ParseAndSetValue(loader, resolver, XEan128ObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
        }
        /// <summary>
        /// Parses the 2D laser corrections, including separate values for the separator; the same
        /// composite-type rule as CodeSettings2d applies.
        /// </summary>
        private void ParseLaserCorrection2d(XElement element)
        {
            if (element == null) { return; }

            // Corrections for a 2D part are inconsistent when Type is None, so this throws
            // InconsistentData for the element.
            if (this.GetObj<EANCodeObject>().Type == EANCodeObject.CompositeCodeType.None)
            {
                throw XMarkDataParseError.InconsistentData.CreateException(element);
            }

            var loader = new ParsingElementLoader(element);
            loader.Load(XEan128ObjectDef.LaserCorrection2d_LaserPowerCorrection);
            loader.Load(XEan128ObjectDef.LaserCorrection2d_ScanSpeedCorrection);
            loader.Load(XEan128ObjectDef.LaserCorrection2d_PulseCycleCorrection);
            loader.Load(XEan128ObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection);
            loader.Load(XEan128ObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection);
            loader.Load(XEan128ObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection);
            loader.ValidateElements();

            this.ParseAndSetValue(loader, XEan128ObjectDef.LaserCorrection2d_LaserPowerCorrection);
            this.ParseAndSetValue(loader, XEan128ObjectDef.LaserCorrection2d_ScanSpeedCorrection);
            this.ParseAndSetValue(loader, XEan128ObjectDef.LaserCorrection2d_PulseCycleCorrection);
            this.ParseAndSetValue(loader, XEan128ObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection);
            this.ParseAndSetValue(loader, XEan128ObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection);
            this.ParseAndSetValue(loader, XEan128ObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection);
        }
        /// <summary>
        /// Parses the human-readable text settings; the descriptor refreshes split the values into
        /// groups, each depending on switches set in the group before it.
        /// </summary>
        private void ParseHumanReadableText(XElement element)
        {
            if (element == null) { return; }

            var loader = new ParsingElementLoader(element);
            loader.Load(XEan128ObjectDef.HumanReadableText_Enabled);
            loader.Load(XEan128ObjectDef.HumanReadableText_Enabled2d);
            loader.Load(XEan128ObjectDef.HumanReadableText_Font);
            loader.Load(XEan128ObjectDef.HumanReadableText_AutoPositioning);
            loader.Load(XEan128ObjectDef.HumanReadableText_RelativeXPosition);
            loader.Load(XEan128ObjectDef.HumanReadableText_RelativeYPosition);
            loader.Load(XEan128ObjectDef.HumanReadableText_RelativeXPosition2d);
            loader.Load(XEan128ObjectDef.HumanReadableText_RelativeYPosition2d);
            loader.Load(XEan128ObjectDef.HumanReadableText_CharacterHeight);
            loader.Load(XEan128ObjectDef.HumanReadableText_CharacterWidth);
            loader.Load(XEan128ObjectDef.HumanReadableText_CharacterSpacing);
            loader.Load(XEan128ObjectDef.HumanReadableText_Linefeed);
            loader.Load(XEan128ObjectDef.HumanReadableText_LinefeedSpacing);
            loader.Load(XEan128ObjectDef.HumanReadableText_BoldLineWidth);
            loader.Load(XEan128ObjectDef.HumanReadableText_LaserPowerCorrection);
            loader.Load(XEan128ObjectDef.HumanReadableText_ScanSpeedCorrection);
            loader.Load(XEan128ObjectDef.HumanReadableText_PulseCycleCorrection);
            loader.ValidateElements();

            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_Enabled);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_Enabled2d);
            // Refreshed after both Enabled flags so font and positioning are parsed against
            // descriptors that reflect whether text is on.
            this.RefreshPropertyDescriptors();
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_Font);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_AutoPositioning);
            // AutoPositioning can change how the relative X and Y positions behave, so descriptors
            // are refreshed before those positions are set.
            this.RefreshPropertyDescriptors();
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_RelativeXPosition);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_RelativeYPosition);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_RelativeXPosition2d);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_RelativeYPosition2d);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_CharacterHeight);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_CharacterWidth);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_CharacterSpacing);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_Linefeed);
            // LinefeedSpacing comes after this refresh so it is parsed with the Linefeed value
            // already applied.
            this.RefreshPropertyDescriptors();
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_LinefeedSpacing);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_BoldLineWidth);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_LaserPowerCorrection);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_ScanSpeedCorrection);
            this.ParseAndSetValue(loader, XEan128ObjectDef.HumanReadableText_PulseCycleCorrection);
        }
    }
}
