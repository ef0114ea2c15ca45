/*
 * Reads a Code 39 barcode element from XML into the marking object, one category at a time. For
 * each category, the expected child definitions are registered on a ParsingElementLoader,
 * validated with a single ValidateElements call, and then set in order through ParseAndSetValue.
 * General, PositionRotation and LaserCorrection use inherited readers, and Code, Module and
 * HumanReadableText are read here. A null category element is skipped, leaving its properties as
 * they were.
 */
using System.Xml.Linq;

using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode
{
    internal class XCode39ObjectParser : XBarcodeObjectParser
    {
        /// <summary>
        /// All six categories pass through one validation before any of them is parsed. Parsing
        /// order then stays fixed, from General to HumanReadableText.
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
        /// Reads six code values: data, check character, bar height, narrow element width, and the
        /// quiet/narrow and wide/narrow ratios. No start/stop character is registered. Values are
        /// set in the order they are loaded.
        /// </summary>
        private void ParseCode(XElement element)
        {
            // Without a Code element, none of the six code values are set.
            if (element is null)
                return;

            var xElements = new ParsingElementLoader(element);
            xElements.Load(XCode39ObjectDef.Code_CodeData);
            xElements.Load(XCode39ObjectDef.Code_CheckCharacter);
            xElements.Load(XCode39ObjectDef.Code_BarcodeHeight);
            xElements.Load(XCode39ObjectDef.Code_NarrowElementWidth);
            xElements.Load(XCode39ObjectDef.Code_QuietNarrowRatio);
            xElements.Load(XCode39ObjectDef.Code_WideNarrowRatio);
            // Checks all six registered definitions once, before the first value is applied.
            xElements.ValidateElements();

            ParseAndSetValue(xElements, XCode39ObjectDef.Code_CodeData);
            ParseAndSetValue(xElements, XCode39ObjectDef.Code_CheckCharacter);
            ParseAndSetValue(xElements, XCode39ObjectDef.Code_BarcodeHeight);
            ParseAndSetValue(xElements, XCode39ObjectDef.Code_NarrowElementWidth);
            ParseAndSetValue(xElements, XCode39ObjectDef.Code_QuietNarrowRatio);
            ParseAndSetValue(xElements, XCode39ObjectDef.Code_WideNarrowRatio);
        }

        /// <summary>
        /// Invert and the marking direction share one validation but are set through different
        /// paths.
        /// </summary>
        private void ParseModule(XElement element)
        {
            if (element is null)
                return;

            var xElements = new ParsingElementLoader(element);
            xElements.Load(XCode39ObjectDef.Module_CodeMarkingDirection);
            xElements.Load(XCode39ObjectDef.Module_Invert);
            xElements.ValidateElements();

            // Applied before the section opens, so only the marking direction is set under the
            // NotUsed context.
            ParseAndSetValue(xElements, XCode39ObjectDef.Module_Invert);

            // obj and context are only used to open the section below.
            var obj = GetObj<ITFCodeObject>();
            var context = new TargetDependentContext { PlatformCompatibleMode = PlatformCompatibleMode.NotUsed };
            // The marking direction is set inside a section opened with a NotUsed
            // platform-compatible context. The using block ends the section after that single
            // value.
            using (var section = BeginParse(obj, context))
            {
                section.ParseAndSetValue(xElements, XCode39ObjectDef.Module_CodeMarkingDirection);
            }
        }

        /// <summary>
        /// Sets the twelve human-readable text values in registration order.
        /// RefreshPropertyDescriptors is called twice, after Enabled and after AutoPositioning,
        /// which splits the values into three groups.
        /// </summary>
        private void ParseHumanReadableText(XElement element)
        {
            if (element is null)
                return;

            var xElements = new ParsingElementLoader(element);
            xElements.Load(XCode39ObjectDef.HumanReadableText_Enabled);
            xElements.Load(XCode39ObjectDef.HumanReadableText_Font);
            xElements.Load(XCode39ObjectDef.HumanReadableText_AutoPositioning);
            xElements.Load(XCode39ObjectDef.HumanReadableText_RelativeXPosition);
            xElements.Load(XCode39ObjectDef.HumanReadableText_RelativeYPosition);
            xElements.Load(XCode39ObjectDef.HumanReadableText_CharacterHeight);
            xElements.Load(XCode39ObjectDef.HumanReadableText_CharacterWidth);
            xElements.Load(XCode39ObjectDef.HumanReadableText_CharacterSpacing);
            xElements.Load(XCode39ObjectDef.HumanReadableText_BoldLineWidth);
            xElements.Load(XCode39ObjectDef.HumanReadableText_LaserPowerCorrection);
            xElements.Load(XCode39ObjectDef.HumanReadableText_ScanSpeedCorrection);
            xElements.Load(XCode39ObjectDef.HumanReadableText_PulseCycleCorrection);
            xElements.ValidateElements();

            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_Enabled);
            // Every value below this line is set after this refresh; moving one above it changes
            // that order.
            RefreshPropertyDescriptors();
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_Font);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_AutoPositioning);
            // The relative positions, sizes, spacing, line width and the three correction values
            // are all set after this second refresh.
            RefreshPropertyDescriptors();
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_RelativeXPosition);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_RelativeYPosition);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_CharacterHeight);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_CharacterWidth);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_CharacterSpacing);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_BoldLineWidth);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_LaserPowerCorrection);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_ScanSpeedCorrection);
            ParseAndSetValue(xElements, XCode39ObjectDef.HumanReadableText_PulseCycleCorrection);
        }
    }
}
