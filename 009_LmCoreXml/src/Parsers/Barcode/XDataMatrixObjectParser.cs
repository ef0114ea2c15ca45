/*
 * Reads a Data Matrix barcode mark from XML by splitting its element into category child elements
 * and copying each category's settings onto the marking object held by the base parser. Each
 * category follows the same steps: build a ParsingElementLoader over the element, register every
 * expected child with Load, call ValidateElements, then read and assign the values one by one with
 * ParseAndSetValue. A category reader returns without effect when its element is null. Within a
 * category, RefreshPropertyDescriptors is called after selected values, such as a filling pattern
 * or an enabled flag, and before the settings that follow them. The quiet-zone fill category
 * throws unless the object already has SpaceModuleEnabled set.
 */
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;
using System.Xml.Linq;

namespace LmCore.Xml.Parsers.Barcode
{
    /// <summary>
    /// Uses the base parser's ParseGeneral and ParsePositionRotation for the shared categories, and
    /// adds readers for the Data Matrix code, module, quiet-zone fill and human-readable text
    /// categories.
    /// </summary>
    internal class XDataMatrixObjectParser : XBarcodeObjectParser
    {
        /// <summary>
        /// All six category children are registered and validated before any of them is parsed.
        /// They are then parsed in a fixed order, so a category can depend on values an earlier one
        /// has already set on the object. ParseQuietZoneFill, for example, runs after ParseModule
        /// and checks SpaceModuleEnabled.
        /// </summary>
        protected override void ParseCategories(XElement element)
        {
            ParsingElementLoader loader = new ParsingElementLoader(element);

            #region Load parsable elements.
            loader.Load(XMarkObjectDef.General);
            loader.Load(XBarcodeObjectDef.Code);
            loader.Load(XBarcodeObjectDef.Module);
            loader.Load(XBarcodeObjectDef.QuietZoneFill);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XBarcodeObjectDef.HumanReadableText);
            // A new category child must be registered with Load before this call to be part of the
            // validation.
            loader.ValidateElements();
            #endregion

            #region Do parse.
            // Each reader receives the child that the loader found for its definition. The readers
            // declared in this class return at once when that child is null.
            ParseGeneral(loader[XMarkObjectDef.General]);
            ParseCode(loader[XBarcodeObjectDef.Code]);
            ParseModule(loader[XBarcodeObjectDef.Module]);
            ParseQuietZoneFill(loader[XBarcodeObjectDef.QuietZoneFill]);
            ParsePositionRotation(loader[XMarkObjectDef.PositionRotation]);
            ParseHumanReadableText(loader[XBarcodeObjectDef.HumanReadableText]);
            #endregion
        }

        /// <summary>
        /// Reads symbol content and geometry: code data, character type, symbol size, quiet-module
        /// count and module height and width.
        /// </summary>
        private void ParseCode(XElement element)
        {
            // A missing Code category leaves the object's code settings unchanged.
            if (element == null) return;

            ParsingElementLoader loader = new ParsingElementLoader(element);

            #region Load parsable elements.
            loader.Load(XDataMatrixObjectDef.Code_CodeData);
            loader.Load(XDataMatrixObjectDef.Code_CharacterType);
            loader.Load(XDataMatrixObjectDef.Code_SymbolSize);
            loader.Load(XDataMatrixObjectDef.Code_NumberOfQuietModules);
            loader.Load(XDataMatrixObjectDef.Code_ModuleHeight);
            loader.Load(XDataMatrixObjectDef.Code_ModuleWidth);
            loader.ValidateElements();
            #endregion

            #region Do parse.
            // The character type is assigned before the code data, the reverse of their load
            // order, so it is already set on the object when the code data is read.
            ParseAndSetValue(loader, XDataMatrixObjectDef.Code_CharacterType);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Code_CodeData);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Code_SymbolSize);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Code_NumberOfQuietModules);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Code_ModuleHeight);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Code_ModuleWidth);
            #endregion
        }

        /// <summary>
        /// Reads how modules are filled and marked, plus per-part settings for the quiet-zone
        /// outline, dark modules, light modules and border. Each part has an on/off flag or
        /// pattern, a character code, laser power, scan speed and pulse cycle corrections, and an
        /// overwrite count.
        /// </summary>
        private void ParseModule(XElement element)
        {
            if (element == null) return;

            ParsingElementLoader loader = new ParsingElementLoader(element);

            #region Load parsable elements.
            loader.Load(XDataMatrixObjectDef.Module_FillingPattern);
            loader.Load(XDataMatrixObjectDef.Module_FillingWidthPerModule);
            loader.Load(XDataMatrixObjectDef.Module_FillingHeightPerModule);
            loader.Load(XDataMatrixObjectDef.Module_NumberOfFillingLines);
            loader.Load(XDataMatrixObjectDef.Module_ModuleMarkingDirectionHorizontal);
            loader.Load(XDataMatrixObjectDef.Module_ModuleMarkingDirectionVertical);
            loader.Load(XDataMatrixObjectDef.Module_RadiationPeriod);
            loader.Load(XDataMatrixObjectDef.Module_CircleDiameter);
            loader.Load(XDataMatrixObjectDef.Module_CodeMarkingDirection);
            loader.Load(XDataMatrixObjectDef.Module_ModuleMarkingOrder);
            loader.Load(XDataMatrixObjectDef.Module_QuietZoneOutlineMarkingOnOff);
            loader.Load(XDataMatrixObjectDef.Module_QuietZoneOutlineCharacterCode);
            loader.Load(XDataMatrixObjectDef.Module_QuietZoneOutlineLaserPowerCorrection);
            loader.Load(XDataMatrixObjectDef.Module_QuietZoneOutlineScanSpeedCorrection);
            loader.Load(XDataMatrixObjectDef.Module_QuietZoneOutlinePulseCycleCorrection);
            loader.Load(XDataMatrixObjectDef.Module_QuietZoneOutlineNumberOfOverwritings);
            loader.Load(XDataMatrixObjectDef.Module_DarkModuleMarkingOnOff);
            loader.Load(XDataMatrixObjectDef.Module_DarkModuleCharacterCode);
            loader.Load(XDataMatrixObjectDef.Module_DarkModuleLaserPowerCorrection);
            loader.Load(XDataMatrixObjectDef.Module_DarkModuleScanSpeedCorrection);
            loader.Load(XDataMatrixObjectDef.Module_DarkModulePulseCycleCorrection);
            loader.Load(XDataMatrixObjectDef.Module_DarkModuleNumberOfOverwritings);
            loader.Load(XDataMatrixObjectDef.Module_LightModuleMarkingOnOff);
            loader.Load(XDataMatrixObjectDef.Module_LightModuleCharacterCode);
            loader.Load(XDataMatrixObjectDef.Module_LightModuleLaserPowerCorrection);
            loader.Load(XDataMatrixObjectDef.Module_LightModuleScanSpeedCorrection);
            loader.Load(XDataMatrixObjectDef.Module_LightModulePulseCycleCorrection);
            loader.Load(XDataMatrixObjectDef.Module_LightModuleNumberOfOverwritings);
            loader.Load(XDataMatrixObjectDef.Module_BorderCustomPattern);
            loader.Load(XDataMatrixObjectDef.Module_BorderCharacterCode);
            loader.Load(XDataMatrixObjectDef.Module_BorderLaserPowerCorrection);
            loader.Load(XDataMatrixObjectDef.Module_BorderScanSpeedCorrection);
            loader.Load(XDataMatrixObjectDef.Module_BorderPulseCycleCorrection);
            loader.Load(XDataMatrixObjectDef.Module_BorderNumberOfOverwritings);
            loader.ValidateElements();
            #endregion

            #region Do parse.
            // The filling pattern is set and descriptors are refreshed before the filling width,
            // height and line count, so those reads use descriptors refreshed after the pattern
            // change.
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_FillingPattern);
            RefreshPropertyDescriptors();
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_FillingWidthPerModule);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_FillingHeightPerModule);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_NumberOfFillingLines);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_ModuleMarkingDirectionHorizontal);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_ModuleMarkingDirectionVertical);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_RadiationPeriod);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_CircleDiameter);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_CodeMarkingDirection);
            // Only the module marking order is read through a separate section. The section is
            // opened on the Data Matrix object with a context whose PlatformCompatibleMode is
            // NotUsed. The using block disposes it right after this one value, so later reads go
            // back to the parser's own ParseAndSetValue. The third argument, false, is passed
            // through to the section's ParseAndSetValue unchanged.
            using (XMarkDataParser.XMarkDataParseSection section = BeginParse(GetObj<LmCore.MarkingData.DataMatrixObject>(), new TargetDependentContext() { PlatformCompatibleMode = LmCore.MarkingData.PlatformCompatibleMode.NotUsed }))
            {
                section.ParseAndSetValue(loader, XDataMatrixObjectDef.Module_ModuleMarkingOrder, false);
            }
            // The three on/off flags and the border custom pattern are all set before the refresh
            // below. The character codes and corrections for those parts are read only afterwards.
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_QuietZoneOutlineMarkingOnOff);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_DarkModuleMarkingOnOff);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_LightModuleMarkingOnOff);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_BorderCustomPattern);
            RefreshPropertyDescriptors();
            // From here on, each part's character code, power, speed, pulse cycle and overwrite
            // count are read against the refreshed descriptors, in the order quiet-zone outline,
            // dark module, light module, border.
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_QuietZoneOutlineCharacterCode);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_QuietZoneOutlineLaserPowerCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_QuietZoneOutlineScanSpeedCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_QuietZoneOutlinePulseCycleCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_QuietZoneOutlineNumberOfOverwritings);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_DarkModuleCharacterCode);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_DarkModuleLaserPowerCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_DarkModuleScanSpeedCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_DarkModulePulseCycleCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_DarkModuleNumberOfOverwritings);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_LightModuleCharacterCode);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_LightModuleLaserPowerCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_LightModuleScanSpeedCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_LightModulePulseCycleCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_LightModuleNumberOfOverwritings);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_BorderCharacterCode);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_BorderLaserPowerCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_BorderScanSpeedCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_BorderPulseCycleCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.Module_BorderNumberOfOverwritings);
            #endregion
        }

        /// <summary>
        /// Reads the pattern, lines per module and laser corrections used to fill the quiet zone.
        /// It is valid only on an object whose SpaceModuleEnabled is already true.
        /// </summary>
        private void ParseQuietZoneFill(XElement element)
        {
            // The SpaceModuleEnabled check below applies only when a QuietZoneFill element is
            // present, so its absence is never an error.
            if (element == null) return;

            #region Security check.
            // A QuietZoneFill element on an object without SpaceModuleEnabled is rejected with an
            // InconsistentData exception built from that element, not silently ignored. None of
            // its values are set.
            if (!base.GetObj<LmCore.MarkingData.DataMatrixObject>().SpaceModuleEnabled) throw XMarkDataParseError.InconsistentData.CreateException(element);
            #endregion
            
            ParsingElementLoader loader = new ParsingElementLoader(element);

            #region Load parsable elements.
            loader.Load(XDataMatrixObjectDef.QuietZoneFill_FillingPattern);
            loader.Load(XDataMatrixObjectDef.QuietZoneFill_FillingLinesPerModule);
            loader.Load(XDataMatrixObjectDef.QuietZoneFill_LaserPowerCorrection);
            loader.Load(XDataMatrixObjectDef.QuietZoneFill_ScanSpeedCorrection);
            loader.Load(XDataMatrixObjectDef.QuietZoneFill_PulseCycleCorrection);
            loader.ValidateElements();
            #endregion

            #region Do parse.
            // As in the module category, the pattern comes first and the descriptors are refreshed
            // before the settings read after it.
            ParseAndSetValue(loader, XDataMatrixObjectDef.QuietZoneFill_FillingPattern);
            RefreshPropertyDescriptors();
            ParseAndSetValue(loader, XDataMatrixObjectDef.QuietZoneFill_FillingLinesPerModule);
            ParseAndSetValue(loader, XDataMatrixObjectDef.QuietZoneFill_LaserPowerCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.QuietZoneFill_ScanSpeedCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.QuietZoneFill_PulseCycleCorrection);
            #endregion
        }

        /// <summary>
        /// Reads the text printed alongside the symbol: the enabled flag, font, positioning,
        /// character size and spacing, line feed, bold width and laser corrections.
        /// </summary>
        private void ParseHumanReadableText(XElement element)
        {
            if (element == null) return;

            ParsingElementLoader loader = new ParsingElementLoader(element);

            #region Load parsable elements.
            loader.Load(XDataMatrixObjectDef.HumanReadableText_Enabled);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_Font);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_AutoPositioning);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_RelativeXPosition);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_RelativeYPosition);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_CharacterHeight);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_CharacterWidth);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_CharacterSpacing);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_Linefeed);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_LinefeedSpacing);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_BoldLineWidth);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_LaserPowerCorrection);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_ScanSpeedCorrection);
            loader.Load(XDataMatrixObjectDef.HumanReadableText_PulseCycleCorrection);
            loader.ValidateElements();
            #endregion

            #region Do parse.
            // Descriptors are refreshed after Enabled, so the font and positioning values are read
            // after the text has been switched on or off.
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_Enabled);
            RefreshPropertyDescriptors();
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_Font);
            // AutoPositioning is followed by a refresh before the relative X and Y positions are
            // read, so those two reads see descriptors refreshed after the positioning mode is
            // set.
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_AutoPositioning);
            RefreshPropertyDescriptors();
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_RelativeXPosition);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_RelativeYPosition);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_CharacterHeight);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_CharacterWidth);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_CharacterSpacing);
            // Linefeed is followed by a refresh before LinefeedSpacing, the one value read after
            // the line-feed setting changes. The bold width and the corrections after it are read
            // in the same refreshed state.
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_Linefeed);
            RefreshPropertyDescriptors();
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_LinefeedSpacing);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_BoldLineWidth);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_LaserPowerCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_ScanSpeedCorrection);
            ParseAndSetValue(loader, XDataMatrixObjectDef.HumanReadableText_PulseCycleCorrection);
            #endregion
        }
    }
}
