/*
 * Reads the XML description of an EAN barcode object into the object returned by
 * GetObj<EANCodeObject>(). ParseSubType is a separate step that reads only the composite symbology
 * from the Code element. It parses that value against a temporary object and returns None when the
 * value is absent. ParseCategories registers eight category elements, validates them, and passes
 * each one to a sub-parser in a fixed order. The sub-parsers in this file return at once on a null
 * element. The two 2D categories require the object's composite type to be something other than
 * None, and the human-readable text section refreshes property descriptors between groups of
 * settings.
 */
using System;

using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode
{
    /// <summary>
    /// Xml parser working with EAN code objects.
    /// </summary>
    internal class XEanObjectParser : XBarcodeObjectParser
    {
        /// <summary>
        /// Returns the composite symbology from Code/CompositeSymbology as a CompositeCodeType
        /// boxed in object. Three cases each give None: no Code element, no symbology element, or a
        /// symbology element whose text is empty. The value is parsed but never set: the temporary
        /// object, created with type None and throwError: true, only serves as the parse section's
        /// target and is dropped afterwards.
        /// </summary>
        protected override object ParseSubType(System.Xml.Linq.XElement element)
        {
            // None is both the fallback result and the type given to the temporary object
            // below.
            var componentCodeType = EANCodeObject.CompositeCodeType.None;

            // get the code element
            var codeE = ParsingElementResolver.FindElement(element, XBarcodeObjectDef.Code);
            if (codeE == null)
                return componentCodeType;

            // get the subtype element
            var subTypeE = ParsingElementResolver.FindElement(codeE, XEanObjectDef.Code_CompositeSymbology);
            // An element that is present but empty counts as missing, so it also yields None.
            if (subTypeE == null || string.IsNullOrEmpty(subTypeE.Value))
                return componentCodeType;

            // create a temp object
            var tempObj = BarcodeObjectHelper.CreateNewObject(
                BarcodeKind.Jan, componentCodeType, Context!.FuncLimChecker, throwError: true);

            // No target-dependent context is passed here, unlike the code-marking-direction
            // section in ParseModule. The using block closes the section as soon as the value has
            // been read.
            var parseSec = BeginParse(tempObj, null);
            using (parseSec)
            {
                // then parse code category and return the composite subtype
                var value = parseSec.Parse(subTypeE, XEanObjectDef.Code_CompositeSymbology);
                return (EANCodeObject.CompositeCodeType)value;
            }
        }

        /// <summary>
        /// Categories are applied in a fixed order: General, Code and Module first, then placement,
        /// laser correction, the two 2D categories and the text settings. The 2D sub-parsers check
        /// the object's composite type, which none of the calls before them sets.
        /// </summary>
        protected override void ParseCategories(System.Xml.Linq.XElement element)
        {
            // load
            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.General);
            loader.Load(XBarcodeObjectDef.Code);
            loader.Load(XBarcodeObjectDef.Module);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XMarkObjectDef.LaserCorrection);
            loader.Load(XBarcodeObjectDef.CodeSettings2d);
            loader.Load(XBarcodeObjectDef.LaserCorrection2d);
            loader.Load(XBarcodeObjectDef.HumanReadableText);
            // Validation covers all eight registered categories before any sub-parser runs, so if
            // it throws, this method has not yet applied anything to the object.
            loader.ValidateElements();

            // General
            ParseGeneral(loader[XMarkObjectDef.General]);

            // Code
            ParseCode(loader[XBarcodeObjectDef.Code]);

            // Module
            ParseModule(loader[XBarcodeObjectDef.Module]);

            // Position & Rotation
            ParsePositionRotation(loader[XMarkObjectDef.PositionRotation]);

            // Laser Correction
            ParseLaserCorrection(loader[XMarkObjectDef.LaserCorrection]);

            // Code Settings for 2D
            ParseCodeSettings2d(loader[XBarcodeObjectDef.CodeSettings2d]);

            // Laser Correction for 2D
            ParseLaserCorrection2d(loader[XBarcodeObjectDef.LaserCorrection2d]);

            // Human Readable Text
            ParseHumanReadableText(loader[XBarcodeObjectDef.HumanReadableText]);
        }
        #region Sub-Parser


        /// <summary>
        /// Parses code element
        /// </summary>
        /// <param name="element">No-null element to parse</param>
        private void ParseCode(System.Xml.Linq.XElement? element)
        {
            // A null element means the Code category was absent, so no code value is changed.
            if (element == null)
                return;

            // load
            var loader = new ParsingElementLoader(element);
            // CompositeSymbology is registered with the loader alongside the other items but is
            // never set in this method; ParseSubType reads it separately.
            loader.Load(XEanObjectDef.Code_CompositeSymbology);
            loader.Load(XEanObjectDef.Code_CodeData);
            loader.Load(XEanObjectDef.Code_CodeData2d);
            loader.Load(XEanObjectDef.Code_BarcodeHeight);
            loader.Load(XEanObjectDef.Code_NarrowElementWidth);
            loader.Load(XEanObjectDef.Code_QuietNarrowRatio);
            loader.ValidateElements();

            // Code Data
            ParseAndSetValue(loader, XEanObjectDef.Code_CodeData);

            // Code Data 2d
            ParseAndSetValue(loader, XEanObjectDef.Code_CodeData2d);

            // Barcode Height
            ParseAndSetValue(loader, XEanObjectDef.Code_BarcodeHeight);

            // Narrow Element Width
            ParseAndSetValue(loader, XEanObjectDef.Code_NarrowElementWidth);

            // Quiet/Narrow Ratio
            ParseAndSetValue(loader, XEanObjectDef.Code_QuietNarrowRatio);
        }

        /// <summary>
        /// Parses module element
        /// </summary>
        /// <param name="element">No-null element to parse</param>
        private void ParseModule(System.Xml.Linq.XElement? element)
        {
            if (element == null)
                return;

            // load
            var loader = new ParsingElementLoader(element);
            // Both Module items are registered before validation. Invert is set with the ordinary
            // ParseAndSetValue call, while CodeMarkingDirection is set in its own section below.
            loader.Load(XEanObjectDef.Module_CodeMarkingDirection);
            loader.Load(XEanObjectDef.Module_Invert);
            loader.ValidateElements();

            // Invert
            ParseAndSetValue(loader, XEanObjectDef.Module_Invert);

            // Code Marking Direction
            // Module subcategory (CMD item) for compatibility with end-point v1
            var module = GetObj<EANCodeObject>();
            // The NotUsed platform-compatible mode applies only inside the section opened below,
            // that is, only to CodeMarkingDirection.
            var ctx = new TargetDependentContext
            {
                PlatformCompatibleMode = PlatformCompatibleMode.NotUsed
            };
            using (var parseSec = BeginParse(module, ctx))
            {
                // Sets the item on the EANCodeObject fetched above with ignoreReadOnly: false.
                // Leaving the using block closes the section before the method returns.
                parseSec.ParseAndSetValue(loader, XEanObjectDef.Module_CodeMarkingDirection,
                    ignoreReadOnly: false);
            }
        }

        /// <summary>
        /// Parses CodeSettings2d element
        /// </summary>
        /// <param name="element">Null-able element to parse</param>
        private void ParseCodeSettings2d(System.Xml.Linq.XElement? element)
        {
            // A missing element is skipped. A present element is accepted only when the object's
            // composite type is not None; otherwise an InconsistentData exception is raised for
            // this element. ParseCode never sets the composite symbology, so this check sees the
            // object's type as it was before this method ran.
            if (element == null)
                return;

            // check preconditions
            if (GetObj<EANCodeObject>().Type == EANCodeObject.CompositeCodeType.None)
                throw XMarkDataParseError.InconsistentData.CreateException(element);

            // load
            var loader = new ParsingElementLoader(element);
            loader.Load(XEanObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);
            loader.Load(XEanObjectDef.CodeSettings2d_NumberOfRows);
            loader.Load(
                XEanObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);
            loader.Load(XEanObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
            loader.ValidateElements();

            // RowHeightToModuleWidthRatio
            ParseAndSetValue(loader, XEanObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);

            // NumberOfRows
            ParseAndSetValue(loader, XEanObjectDef.CodeSettings2d_NumberOfRows);

            // HorizontalQuietZoneToModuleWidthRatio
            ParseAndSetValue(loader,
                XEanObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);

            // SeparatorHeightToModuleWidthRatio
            ParseAndSetValue(loader, XEanObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
        }

        /// <summary>
        /// Parses LaserCorrection2d element.
        /// </summary>
        /// <param name="element">Null-able element to parse</param>
        private void ParseLaserCorrection2d(System.Xml.Linq.XElement? element)
        {
            // Follows the same rule as CodeSettings2d: a LaserCorrection2d element on an object
            // whose composite type is None raises InconsistentData, and a missing element is
            // skipped.
            if (element == null)
                return;

            // check preconditions
            if (GetObj<EANCodeObject>().Type == EANCodeObject.CompositeCodeType.None)
                throw XMarkDataParseError.InconsistentData.CreateException(element);

            // load
            var loader = new ParsingElementLoader(element);
            loader.Load(XEanObjectDef.LaserCorrection2d_LaserPowerCorrection);
            loader.Load(XEanObjectDef.LaserCorrection2d_ScanSpeedCorrection);
            loader.Load(XEanObjectDef.LaserCorrection2d_PulseCycleCorrection);
            loader.Load(
                XEanObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection);
            loader.Load(XEanObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection);
            loader.Load(XEanObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection);
            loader.ValidateElements();

            // LaserPowerCorrection
            ParseAndSetValue(loader, XEanObjectDef.LaserCorrection2d_LaserPowerCorrection);

            // ScanSpeedCorrection
            ParseAndSetValue(loader, XEanObjectDef.LaserCorrection2d_ScanSpeedCorrection);

            // PulseCycleCorrection
            ParseAndSetValue(loader, XEanObjectDef.LaserCorrection2d_PulseCycleCorrection);

            // SeparatorLaserPowerCorrection
            ParseAndSetValue(loader, XEanObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection);

            // SeparatorScanSpeedCorrection
            ParseAndSetValue(loader, XEanObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection);

            // SeparatorPulseCycleCorrection
            ParseAndSetValue(loader, XEanObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection);
        }

        /// <summary>
        /// Parses HumanReadableText element
        /// </summary>
        /// <param name="element">Null-able element to parse</param>
        private void ParseHumanReadableText(System.Xml.Linq.XElement? element)
        {
            // A missing text category leaves every human-readable text setting unchanged.
            if (element == null)
                return;

            // load
            var loader = new ParsingElementLoader(element);
            loader.Load(XEanObjectDef.HumanReadableText_Enabled);
            loader.Load(XEanObjectDef.HumanReadableText_Enabled2d);
            loader.Load(XEanObjectDef.HumanReadableText_Font);
            loader.Load(XEanObjectDef.HumanReadableText_AutoPositioning);
            loader.Load(XEanObjectDef.HumanReadableText_RelativeXPosition2d);
            loader.Load(XEanObjectDef.HumanReadableText_RelativeYPosition2d);
            loader.Load(XEanObjectDef.HumanReadableText_CharacterHeight);
            loader.Load(XEanObjectDef.HumanReadableText_CharacterWidth);
            loader.Load(XEanObjectDef.HumanReadableText_CharacterSpacing);
            loader.Load(XEanObjectDef.HumanReadableText_Linefeed);
            loader.Load(XEanObjectDef.HumanReadableText_LinefeedSpacing);
            loader.Load(XEanObjectDef.HumanReadableText_BoldLineWidth);
            loader.Load(XEanObjectDef.HumanReadableText_LaserPowerCorrection);
            loader.Load(XEanObjectDef.HumanReadableText_ScanSpeedCorrection);
            loader.Load(XEanObjectDef.HumanReadableText_PulseCycleCorrection);
            loader.ValidateElements();

            // Enabled
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_Enabled);

            // Enabled2d
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_Enabled2d);

            // Descriptors are refreshed after Enabled and Enabled2d are set and before Font. The
            // settings below are therefore handled with descriptors re-read after those two values
            // changed. Moving an item across this call changes which descriptor state it is parsed
            // against.
            RefreshPropertyDescriptors();

            // Font
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_Font);

            // AutoPositioning
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_AutoPositioning);

            // The second refresh comes after AutoPositioning, so the relative X and Y positions
            // below are parsed against descriptors that already reflect the AutoPositioning value.
            RefreshPropertyDescriptors();

            // RelativeXPosition
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_RelativeXPosition2d);

            // RelativeYPosition
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_RelativeYPosition2d);

            // CharacterHeight
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_CharacterHeight);

            // CharacterWidth
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_CharacterWidth);

            // CharacterSpacing
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_CharacterSpacing);

            // Linefeed
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_Linefeed);

            // The third refresh comes after Linefeed, so LinefeedSpacing and every later item see
            // the Linefeed value already set.
            RefreshPropertyDescriptors();

            // LinefeedSpacing
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_LinefeedSpacing);

            // BoldLineWidth
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_BoldLineWidth);

            // LaserPowerCorrection
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_LaserPowerCorrection);

            // ScanSpeedCorrection
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_ScanSpeedCorrection);

            // PulseCycleCorrection
            ParseAndSetValue(loader, XEanObjectDef.HumanReadableText_PulseCycleCorrection);
        }
        #endregion
    }
}
