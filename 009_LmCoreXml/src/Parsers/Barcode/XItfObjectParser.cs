/*
 * Reads the XML description of an ITF barcode object into the object returned by
 * GetObj<ITFCodeObject>(). ParseCategories registers six category elements, validates them, and
 * passes each one to a sub-parser. The three sub-parsers in this file return at once on a null
 * element. This parser overrides no subtype step and has no 2D categories, so it makes no
 * composite-type checks. In the human-readable text section, property descriptors are refreshed
 * twice between groups of settings.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode
{
    /// <summary>
    /// Xml parser working with ITF code objects.
    /// </summary>
    internal class XItfObjectParser : XBarcodeObjectParser
    {
        /// <summary>
        /// Values are set in this order: General, Code, Module, Position &amp; Rotation, Laser
        /// Correction, Human Readable Text. The load order registers LaserCorrection before
        /// PositionRotation, so only the calls below decide the order in which values are applied.
        /// </summary>
        protected override void ParseCategories(System.Xml.Linq.XElement element)
        {
            // load
            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.General);
            loader.Load(XBarcodeObjectDef.Code);
            loader.Load(XBarcodeObjectDef.Module);
            loader.Load(XMarkObjectDef.LaserCorrection);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XBarcodeObjectDef.HumanReadableText);
            // Every sub-parser call comes after validation, so if validation throws, no category
            // has been applied yet.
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
            // A null element means the Code category was absent, and no code value changes.
            if (element == null)
                return;

            // load
            var loader = new ParsingElementLoader(element);
            // All six code items, including CheckCharacter and WideNarrowRatio, are registered and
            // then set in the same order they are loaded.
            loader.Load(XItfObjectDef.Code_CodeData);
            loader.Load(XItfObjectDef.Code_CheckCharacter);
            loader.Load(XItfObjectDef.Code_BarcodeHeight);
            loader.Load(XItfObjectDef.Code_NarrowElementWidth);
            loader.Load(XItfObjectDef.Code_QuietNarrowRatio);
            loader.Load(XItfObjectDef.Code_WideNarrowRatio);
            loader.ValidateElements();

            // Code Data
            ParseAndSetValue(loader, XItfObjectDef.Code_CodeData);

            // Check Character
            ParseAndSetValue(loader, XItfObjectDef.Code_CheckCharacter);

            // Barcode Height
            ParseAndSetValue(loader, XItfObjectDef.Code_BarcodeHeight);

            // Narrow Element Width
            ParseAndSetValue(loader, XItfObjectDef.Code_NarrowElementWidth);

            // Quiet/Narrow Ratio
            ParseAndSetValue(loader, XItfObjectDef.Code_QuietNarrowRatio);

            // Wide/Narrow Ratio
            ParseAndSetValue(loader, XItfObjectDef.Code_WideNarrowRatio);
        }

        /// <summary>
        /// Parses module element
        /// </summary>
        /// <param name="element">No-null element to parse</param>
        private void ParseModule(System.Xml.Linq.XElement? element)
        {
            // A missing Module category leaves both Invert and CodeMarkingDirection unchanged.
            if (element == null)
                return;

            // load
            var loader = new ParsingElementLoader(element);
            // Both items are registered for validation. Invert goes through the ordinary
            // ParseAndSetValue call, while CodeMarkingDirection is set in a separate section
            // below.
            loader.Load(XItfObjectDef.Module_CodeMarkingDirection);
            loader.Load(XItfObjectDef.Module_Invert);
            loader.ValidateElements();

            // Invert
            ParseAndSetValue(loader, XItfObjectDef.Module_Invert);

            // Code Marking Direction
            // Module subcategory (CMD item) for compatibility with end-point v1
            var module = GetObj<ITFCodeObject>();
            // The NotUsed platform-compatible mode applies only inside the section opened below,
            // so it affects CodeMarkingDirection alone.
            var ctx = new TargetDependentContext
            {
                PlatformCompatibleMode = PlatformCompatibleMode.NotUsed
            };
            using (var parseSec = BeginParse(module, ctx))
            {
                // Sets the item on the ITFCodeObject fetched above with ignoreReadOnly: false. The
                // using block closes the section when it ends.
                parseSec.ParseAndSetValue(loader, XItfObjectDef.Module_CodeMarkingDirection,
                    ignoreReadOnly: false);
            }
        }

        /// <summary>
        /// Parses HumanReadableText element
        /// </summary>
        /// <param name="element">Null-able element to parse</param>
        private void ParseHumanReadableText(System.Xml.Linq.XElement? element)
        {
            // A missing text category leaves all human-readable text settings unchanged.
            if (element == null)
                return;

            // load
            var loader = new ParsingElementLoader(element);
            loader.Load(XItfObjectDef.HumanReadableText_Enabled);
            loader.Load(XItfObjectDef.HumanReadableText_Font);
            loader.Load(XItfObjectDef.HumanReadableText_AutoPositioning);
            loader.Load(XItfObjectDef.HumanReadableText_RelativeXPosition);
            loader.Load(XItfObjectDef.HumanReadableText_RelativeYPosition);
            loader.Load(XItfObjectDef.HumanReadableText_CharacterHeight);
            loader.Load(XItfObjectDef.HumanReadableText_CharacterWidth);
            loader.Load(XItfObjectDef.HumanReadableText_CharacterSpacing);
            loader.Load(XItfObjectDef.HumanReadableText_BoldLineWidth);
            loader.Load(XItfObjectDef.HumanReadableText_LaserPowerCorrection);
            loader.Load(XItfObjectDef.HumanReadableText_ScanSpeedCorrection);
            loader.Load(XItfObjectDef.HumanReadableText_PulseCycleCorrection);
            loader.ValidateElements();

            // Enabled
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_Enabled);

            // Descriptors are refreshed after Enabled and before Font, so the settings below are
            // handled with descriptors re-read once Enabled is set. Moving an item across this
            // call changes which descriptor state it sees.
            RefreshPropertyDescriptors();

            // Font
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_Font);

            // AutoPositioning
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_AutoPositioning);

            // The second refresh comes after AutoPositioning, so the relative X and Y positions
            // and every later item are parsed with AutoPositioning already applied.
            RefreshPropertyDescriptors();

            // RelativeXPosition
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_RelativeXPosition);

            // RelativeYPosition
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_RelativeYPosition);

            // CharacterHeight
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_CharacterHeight);

            // CharacterWidth
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_CharacterWidth);

            // CharacterSpacing
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_CharacterSpacing);

            // BoldLineWidth
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_BoldLineWidth);

            // LaserPowerCorrection
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_LaserPowerCorrection);

            // ScanSpeedCorrection
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_ScanSpeedCorrection);

            // PulseCycleCorrection
            ParseAndSetValue(loader, XItfObjectDef.HumanReadableText_PulseCycleCorrection);
        }
        #endregion
    }
}
