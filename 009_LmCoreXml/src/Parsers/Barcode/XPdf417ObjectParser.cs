/*
 * Reads a PDF417 barcode mark from its XML element into the object this parser builds.
 * ParseCategories registers each expected category child with a ParsingElementLoader, validates
 * them, and passes each one to its parse method. General, PositionRotation and LaserCorrection go
 * to inherited methods. Code, Module and HumanReadableText go to the methods here, which follow
 * the same pattern: return when the element is null, register the field definitions, validate,
 * then call ParseAndSetValue for each field in a fixed order, with RefreshPropertyDescriptors
 * calls placed between groups of fields.
 */
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;
using System.Xml.Linq;

namespace LmCore.Xml.Parsers.Barcode
{
    /// <summary>
    /// Overrides only the category dispatch and adds the three PDF417-specific category readers.
    /// </summary>
    internal class XPdf417ObjectParser : XBarcodeObjectParser
    {
        protected override void ParseCategories(XElement element)
        {
            ParsingElementLoader loader = new ParsingElementLoader(element);

            loader.Load(XMarkObjectDef.General);

            loader.Load(XBarcodeObjectDef.Code);

            loader.Load(XBarcodeObjectDef.Module);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XMarkObjectDef.LaserCorrection);
            loader.Load(XBarcodeObjectDef.HumanReadableText);

            // Validation runs once every category is registered and before any value is parsed, so
            // it sees the whole set of loaded definitions.
            loader.ValidateElements();

            // Each category reaches its parse method through the loader's indexer; the local
            // readers return at once on null, which leaves that category's values as they were.
            ParseGeneral(loader[XMarkObjectDef.General]);
            ParseCode(loader[XBarcodeObjectDef.Code]);
            ParseModule(loader[XBarcodeObjectDef.Module]);
            ParsePositionRotation(loader[XMarkObjectDef.PositionRotation]);
            ParseLaserCorrection(loader[XMarkObjectDef.LaserCorrection]);
            ParseHumanReadableText(loader[XBarcodeObjectDef.HumanReadableText]);
        }

        /// <summary>
        /// Reads the code category: the data, compaction, module width, row and column layout,
        /// quiet zones and error correction level.
        /// </summary>
        private void ParseCode(XElement element)
        {
            // A missing Code element is not an error here; nothing in this category is set.
            if (element == null)
            {
                return;
            }

            ParsingElementLoader loader = new ParsingElementLoader(element);

            loader.Load(XPdf417ObjectDef.Code_CodeData);
            loader.Load(XPdf417ObjectDef.Code_CompactionMode);
            loader.Load(XPdf417ObjectDef.Code_ModuleWidth);
            loader.Load(XPdf417ObjectDef.Code_RowHeightToModuleWidthRatio);
            loader.Load(XPdf417ObjectDef.Code_NumberOfColumns);
            loader.Load(XPdf417ObjectDef.Code_MinimizeNumberOfRows);
            loader.Load(XPdf417ObjectDef.Code_NumberOfRows);
            loader.Load(XPdf417ObjectDef.Code_HorizontalQuietZoneToModuleWidthRatio);
            loader.Load(XPdf417ObjectDef.Code_VerticalQuietZoneToModuleWidthRatio);
            loader.Load(XPdf417ObjectDef.Code_ErrorCorrectionLevel);

            loader.ValidateElements();

            // Values are set in this order, not in the Load order above: compaction mode is set
            // before the code data even though it is registered second.
            ParseAndSetValue(loader, XPdf417ObjectDef.Code_CompactionMode);

            ParseAndSetValue(loader, XPdf417ObjectDef.Code_CodeData);
            ParseAndSetValue(loader, XPdf417ObjectDef.Code_ModuleWidth);
            ParseAndSetValue(loader, XPdf417ObjectDef.Code_RowHeightToModuleWidthRatio);

            ParseAndSetValue(loader, XPdf417ObjectDef.Code_NumberOfColumns);
            ParseAndSetValue(loader, XPdf417ObjectDef.Code_MinimizeNumberOfRows);

            // The refresh comes after the column count and the minimize-rows flag and before the
            // row count, so the row count and the remaining values are set with descriptors
            // refreshed for those two settings.
            RefreshPropertyDescriptors();

            ParseAndSetValue(loader, XPdf417ObjectDef.Code_NumberOfRows);
            ParseAndSetValue(loader, XPdf417ObjectDef.Code_HorizontalQuietZoneToModuleWidthRatio);
            ParseAndSetValue(loader, XPdf417ObjectDef.Code_VerticalQuietZoneToModuleWidthRatio);
            ParseAndSetValue(loader, XPdf417ObjectDef.Code_ErrorCorrectionLevel);
        }

        /// <summary>
        /// Reads the module category, which holds only the marking direction and the invert flag,
        /// parsed in registration order.
        /// </summary>
        private void ParseModule(XElement element)
        {
            if (element == null)
            {
                return;
            }

            ParsingElementLoader loader = new ParsingElementLoader(element);

            loader.Load(XPdf417ObjectDef.Module_CodeMarkingDirection);
            loader.Load(XPdf417ObjectDef.Module_Invert);

            loader.ValidateElements();

            ParseAndSetValue(loader, XPdf417ObjectDef.Module_CodeMarkingDirection);
            ParseAndSetValue(loader, XPdf417ObjectDef.Module_Invert);
        }

        /// <summary>
        /// Reads the human-readable text category in three stages separated by descriptor
        /// refreshes.
        /// </summary>
        private void ParseHumanReadableText(XElement element)
        {
            if (element == null)
            {
                return;
            }

            ParsingElementLoader loader = new ParsingElementLoader(element);

            loader.Load(XPdf417ObjectDef.HumanReadableText_Enabled);
            loader.Load(XPdf417ObjectDef.HumanReadableText_Font);
            loader.Load(XPdf417ObjectDef.HumanReadableText_AutoPositioning);
            loader.Load(XPdf417ObjectDef.HumanReadableText_RelativeXPosition);
            loader.Load(XPdf417ObjectDef.HumanReadableText_RelativeYPosition);
            loader.Load(XPdf417ObjectDef.HumanReadableText_CharacterHeight);
            loader.Load(XPdf417ObjectDef.HumanReadableText_CharacterWidth);
            loader.Load(XPdf417ObjectDef.HumanReadableText_CharacterSpacing);
            loader.Load(XPdf417ObjectDef.HumanReadableText_Linefeed);
            loader.Load(XPdf417ObjectDef.HumanReadableText_LinefeedSpacing);
            loader.Load(XPdf417ObjectDef.HumanReadableText_BoldLineWidth);
            loader.Load(XPdf417ObjectDef.HumanReadableText_LaserPowerCorrection);
            loader.Load(XPdf417ObjectDef.HumanReadableText_ScanSpeedCorrection);
            loader.Load(XPdf417ObjectDef.HumanReadableText_PulseCycleCorrection);

            loader.ValidateElements();

            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_Enabled);
            // The first refresh follows only the enabled flag, so every other text setting is set
            // after the descriptors reflect whether the text is on.
            RefreshPropertyDescriptors();

            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_Font);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_AutoPositioning);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_Linefeed);
            // The second refresh follows the font, auto-positioning and linefeed choices; the
            // positions, character sizes, spacings, bold width and the three correction values are
            // all set after it.
            RefreshPropertyDescriptors();

            // Linefeed spacing is parsed in this last group even though the linefeed switch is in
            // the group before the refresh.
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_RelativeXPosition);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_RelativeYPosition);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_CharacterHeight);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_CharacterWidth);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_CharacterSpacing);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_LinefeedSpacing);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_BoldLineWidth);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_LaserPowerCorrection);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_ScanSpeedCorrection);
            ParseAndSetValue(loader, XPdf417ObjectDef.HumanReadableText_PulseCycleCorrection);
        }
    }
}
