/*
 * Reads a Codabar barcode element from XML into the marking object by splitting it into six
 * category child elements and reading each one in turn. Every reader follows the same pattern: it
 * registers the expected child definitions on a ParsingElementLoader, calls ValidateElements once,
 * then sets values one definition at a time through ParseAndSetValue. General, PositionRotation
 * and LaserCorrection go to inherited readers, while Code, Module and HumanReadableText are read
 * here. A section whose element is null is skipped, so its properties keep the values they already
 * had.
 */
using System.Xml.Linq;

using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode
{
    internal class XCodabarObjectParser : XBarcodeObjectParser
    {
        /// <summary>
        /// All six categories are registered and validated together before any is parsed, so
        /// validation covers the whole element before the first value is set. Parsing then runs in
        /// a fixed order, from General first to HumanReadableText last.
        /// </summary>
        protected override void ParseCategories(XElement element)
        {
            var xElements = new ParsingElementLoader(element);
            xElements.Load(XMarkObjectDef.General);
            xElements.Load(XBarcodeObjectDef.Code);
            xElements.Load(XBarcodeObjectDef.Module);
            xElements.Load(XMarkObjectDef.PositionRotation);
            xElements.Load(XMarkObjectDef.LaserCorrection);
            xElements.Load(XBarcodeObjectDef.HumanReadableText);
            xElements.ValidateElements();

            ParseGeneral(xElements[XMarkObjectDef.General]);
            ParseCode(xElements[XBarcodeObjectDef.Code]);
            ParseModule(xElements[XBarcodeObjectDef.Module]);
            ParsePositionRotation(xElements[XMarkObjectDef.PositionRotation]);
            ParseLaserCorrection(xElements[XMarkObjectDef.LaserCorrection]);
            ParseHumanReadableText(xElements[XBarcodeObjectDef.HumanReadableText]);
        }

        /// <summary>
        /// Reads the Codabar code settings: the data, check and start/stop characters, bar height,
        /// narrow element width, and the quiet/narrow and wide/narrow ratios. Values are set in the
        /// order they are registered, starting with the data.
        /// </summary>
        private void ParseCode(XElement element)
        {
            // Without a Code element, none of the seven code values are touched.
            if (element is null)
                return;

            var xElements = new ParsingElementLoader(element);
            xElements.Load(XCodabarObjectDef.Code_CodeData);
            xElements.Load(XCodabarObjectDef.Code_CheckCharacter);
            xElements.Load(XCodabarObjectDef.Code_StartStopCharacter);
            xElements.Load(XCodabarObjectDef.Code_BarcodeHeight);
            xElements.Load(XCodabarObjectDef.Code_NarrowElementWidth);
            xElements.Load(XCodabarObjectDef.Code_QuietNarrowRatio);
            xElements.Load(XCodabarObjectDef.Code_WideNarrowRatio);
            // Validation runs once, after all seven definitions are registered and before the
            // first value is set.
            xElements.ValidateElements();

            ParseAndSetValue(xElements, XCodabarObjectDef.Code_CodeData);
            ParseAndSetValue(xElements, XCodabarObjectDef.Code_CheckCharacter);
            ParseAndSetValue(xElements, XCodabarObjectDef.Code_StartStopCharacter);
            ParseAndSetValue(xElements, XCodabarObjectDef.Code_BarcodeHeight);
            ParseAndSetValue(xElements, XCodabarObjectDef.Code_NarrowElementWidth);
            ParseAndSetValue(xElements, XCodabarObjectDef.Code_QuietNarrowRatio);
            ParseAndSetValue(xElements, XCodabarObjectDef.Code_WideNarrowRatio);
        }

        /// <summary>
        /// Invert and the marking direction are registered and validated together, but they are set
        /// in two different ways.
        /// </summary>
        private void ParseModule(XElement element)
        {
            if (element is null)
                return;

            var xElements = new ParsingElementLoader(element);
            xElements.Load(XCodabarObjectDef.Module_CodeMarkingDirection);
            xElements.Load(XCodabarObjectDef.Module_Invert);
            xElements.ValidateElements();

            // Invert is set before the section opens, so the NotUsed context applies only to the
            // marking direction.
            ParseAndSetValue(xElements, XCodabarObjectDef.Module_Invert);

            // obj and context are used only to open the section below.
            var obj = GetObj<ITFCodeObject>();
            var context = new TargetDependentContext { PlatformCompatibleMode = PlatformCompatibleMode.NotUsed };
            // The marking direction is set inside a section opened with a NotUsed
            // platform-compatible context. The using block ends the section after that single
            // value.
            using (var section = BeginParse(obj, context))
            {
                section.ParseAndSetValue(xElements, XCodabarObjectDef.Module_CodeMarkingDirection);
            }
        }

        /// <summary>
        /// Reads the twelve human-readable text settings in registration order. Two
        /// RefreshPropertyDescriptors calls split them into three groups: Enabled; then Font and
        /// AutoPositioning; then the position, size, spacing, line width and correction values.
        /// </summary>
        private void ParseHumanReadableText(XElement element)
        {
            if (element is null)
                return;

            var xElements = new ParsingElementLoader(element);
            xElements.Load(XCodabarObjectDef.HumanReadableText_Enabled);
            xElements.Load(XCodabarObjectDef.HumanReadableText_Font);
            xElements.Load(XCodabarObjectDef.HumanReadableText_AutoPositioning);
            xElements.Load(XCodabarObjectDef.HumanReadableText_RelativeXPosition);
            xElements.Load(XCodabarObjectDef.HumanReadableText_RelativeYPosition);
            xElements.Load(XCodabarObjectDef.HumanReadableText_CharacterHeight);
            xElements.Load(XCodabarObjectDef.HumanReadableText_CharacterWidth);
            xElements.Load(XCodabarObjectDef.HumanReadableText_CharacterSpacing);
            xElements.Load(XCodabarObjectDef.HumanReadableText_BoldLineWidth);
            xElements.Load(XCodabarObjectDef.HumanReadableText_LaserPowerCorrection);
            xElements.Load(XCodabarObjectDef.HumanReadableText_ScanSpeedCorrection);
            xElements.Load(XCodabarObjectDef.HumanReadableText_PulseCycleCorrection);
            xElements.ValidateElements();

            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_Enabled);
            // Runs after Enabled and before everything else, so every later value is set after
            // this refresh. Moving a value above this line changes that.
            RefreshPropertyDescriptors();
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_Font);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_AutoPositioning);
            // This second refresh follows AutoPositioning, so the relative positions and all the
            // values after them are set only once it has run.
            RefreshPropertyDescriptors();
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_RelativeXPosition);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_RelativeYPosition);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_CharacterHeight);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_CharacterWidth);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_CharacterSpacing);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_BoldLineWidth);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_LaserPowerCorrection);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_ScanSpeedCorrection);
            ParseAndSetValue(xElements, XCodabarObjectDef.HumanReadableText_PulseCycleCorrection);
        }
    }
}
