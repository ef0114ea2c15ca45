/*
 * Reads the XML settings of a Code 93 barcode mark object into the object held by the parser.
 * ParseCategories registers six category children with a ParsingElementLoader, calls
 * ValidateElements, then passes each category to its own parser. The code, module and
 * human-readable-text categories are handled here; general, position/rotation and laser correction
 * use inherited parsers. Each category parser here follows the same pattern: return on a null
 * element, register the child definitions, validate, then parse and set the values in a fixed
 * order. Some steps depend on that order, because later values are applied against property
 * descriptors refreshed after earlier values are set.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;
using System.Xml.Linq;

namespace LmCore.Xml.Parsers.Barcode
{
    /// <summary>
    /// Adds the Code 93 parts of the category parsing to XBarcodeObjectParser and reuses its shared
    /// parsers for the common mark categories.
    /// </summary>
    internal class XCode93ObjectParser : XBarcodeObjectParser
    {
        /// <summary>
        /// Entry point for the object's categories: every category definition is registered before
        /// validation, and the parsing calls follow the same order as the registrations.
        /// </summary>
        protected override void ParseCategories(XElement element)
        {
            //--------------------------------------------------------------
            // Parses the barcode setting.
            //--------------------------------------------------------------
            var loader = new ParsingElementLoader(element);

            //--------------------------------------------------------------
            // Load and validate the parsing elements in the XML.
            //--------------------------------------------------------------
            loader.Load(XMarkObjectDef.General);
            loader.Load(XBarcodeObjectDef.Code);
            loader.Load(XBarcodeObjectDef.Module);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XMarkObjectDef.LaserCorrection);
            loader.Load(XBarcodeObjectDef.HumanReadableText);
            // Validation runs only after all six definitions are registered, so it is checked
            // against the full set of expected category names.
            loader.ValidateElements();

            //--------------------------------------------------------------
            // Parse in the elements.
            //--------------------------------------------------------------
            ParseGeneral(loader[XMarkObjectDef.General]);
            // The three category parsers defined below return at once on a null element, so an
            // absent code, module or text category leaves those values unchanged.
            ParseCode(loader[XBarcodeObjectDef.Code]);
            ParseModule(loader[XBarcodeObjectDef.Module]);
            ParsePositionRotation(loader[XMarkObjectDef.PositionRotation]);
            ParseLaserCorrection(loader[XMarkObjectDef.LaserCorrection]);
            ParseHumanReadableText(loader[XBarcodeObjectDef.HumanReadableText]);
        }

        /// <summary>
        /// Sets the data, bar height, narrow element width and quiet-zone-to-narrow ratio of the
        /// barcode. Each value is read from the same loader that registered its definition.
        /// </summary>
        private void ParseCode(XElement element)
        {
            //--------------------------------------------------------------
            // Parses the barcode setting.
            //--------------------------------------------------------------
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);

            //--------------------------------------------------------------
            // Load and validate the parsing elements in the XML.
            //--------------------------------------------------------------
            loader.Load(XCode93ObjectDef.Code_CodeData);
            // The data string is registered and parsed first, before the dimensional values.
            loader.Load(XCode93ObjectDef.Code_BarcodeHeight);
            loader.Load(XCode93ObjectDef.Code_NarrowElementWidth);
            loader.Load(XCode93ObjectDef.Code_QuietNarrowRatio);
            loader.ValidateElements();

            //--------------------------------------------------------------
            // Parse in the elements.
            //--------------------------------------------------------------
            ParseAndSetValue(loader, XCode93ObjectDef.Code_CodeData);
            ParseAndSetValue(loader, XCode93ObjectDef.Code_BarcodeHeight);
            ParseAndSetValue(loader, XCode93ObjectDef.Code_NarrowElementWidth);
            ParseAndSetValue(loader, XCode93ObjectDef.Code_QuietNarrowRatio);
        }

        /// <summary>
        /// Module settings: Invert is parsed with the parser's normal handling, and the marking
        /// direction is parsed separately inside a parse section.
        /// </summary>
        private void ParseModule(XElement element)
        {
            //--------------------------------------------------------------
            // Parses the module setting.
            //--------------------------------------------------------------
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);

            //--------------------------------------------------------------
            // Load and validate the parsing elements in the XML.
            //--------------------------------------------------------------
            loader.Load(XCode93ObjectDef.Module_CodeMarkingDirection);
            loader.Load(XCode93ObjectDef.Module_Invert);
            loader.ValidateElements();

            //--------------------------------------------------------------
            // Parse in the elements.
            //--------------------------------------------------------------
            ParseAndSetValue(loader, XCode93ObjectDef.Module_Invert);

            // Set a default parse context (NotUsed PCM mode). The value(s) to
            // be parsed in this scope do not depend on the platform PCM mode.
            var obj = this.GetObj<Code93Object>();
            // The context fixes the platform compatible mode to NotUsed, so the direction value is
            // read the same way whatever mode the target platform uses.
            var context = new TargetDependentContext
            {
                PlatformCompatibleMode = PlatformCompatibleMode.NotUsed
            };

            // The using block closes the section once the direction is set, so the custom context
            // applies to that single value and not to later parsing.
            using (var section = BeginParse(obj, context))
            {
                section.ParseAndSetValue(loader, XCode93ObjectDef.Module_CodeMarkingDirection, false);
            }
        }

        /// <summary>
        /// Human-readable-text settings, where the order of the parse calls matters because of the
        /// two descriptor refreshes.
        /// </summary>
        private void ParseHumanReadableText(XElement element)
        {
            //--------------------------------------------------------------
            // Parses the HRTB setting.
            //--------------------------------------------------------------
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);

            //--------------------------------------------------------------
            // Load and validate the parsing elements in the XML.
            //--------------------------------------------------------------
            loader.Load(XCode93ObjectDef.HumanReadableText_Enabled);
            loader.Load(XCode93ObjectDef.HumanReadableText_Font);
            loader.Load(XCode93ObjectDef.HumanReadableText_AutoPositioning);
            loader.Load(XCode93ObjectDef.HumanReadableText_RelativeXPosition);
            loader.Load(XCode93ObjectDef.HumanReadableText_RelativeYPosition);
            loader.Load(XCode93ObjectDef.HumanReadableText_CharacterHeight);
            loader.Load(XCode93ObjectDef.HumanReadableText_CharacterWidth);
            loader.Load(XCode93ObjectDef.HumanReadableText_CharacterSpacing);
            loader.Load(XCode93ObjectDef.HumanReadableText_BoldLineWidth);
            loader.Load(XCode93ObjectDef.HumanReadableText_LaserPowerCorrection);
            loader.Load(XCode93ObjectDef.HumanReadableText_ScanSpeedCorrection);
            loader.Load(XCode93ObjectDef.HumanReadableText_PulseCycleCorrection);
            loader.ValidateElements();

            //--------------------------------------------------------------
            // Parse in the elements.
            //--------------------------------------------------------------
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_Enabled);

            // NOTE: the D1332 font cannot be set if the HRT is disabled but
            // setting the font will not enable the HRT.
            RefreshPropertyDescriptors();
            // The font must stay after Enabled and the refresh above it. Otherwise it would be set
            // against descriptors that do not yet reflect the parsed Enabled value.
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_Font);

            // Auto positioning comes before the relative positions, and the descriptors are
            // refreshed right after it. This way the X and Y position properties are set against
            // descriptors that reflect the parsed auto-positioning value.
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_AutoPositioning);
            RefreshPropertyDescriptors();

            // From here on, size, spacing, line width and the three correction values are set.
            // They come after both refreshes, so each uses the descriptors produced by the earlier
            // Enabled and AutoPositioning values.
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_RelativeXPosition);
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_RelativeYPosition);
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_CharacterHeight);
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_CharacterWidth);
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_CharacterSpacing);
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_BoldLineWidth);
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_LaserPowerCorrection);
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_ScanSpeedCorrection);
            // Pulse cycle correction is the last value parsed. A new setting that depends on an
            // earlier one should be added after that setting and after a descriptor refresh.
            ParseAndSetValue(loader, XCode93ObjectDef.HumanReadableText_PulseCycleCorrection);
        }
    }
}
