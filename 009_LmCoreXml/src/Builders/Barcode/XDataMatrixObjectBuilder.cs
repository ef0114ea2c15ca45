/*
 * Serializes a DataMatrixObject into XML through the XBarcodeObjectBuilder hooks for the code,
 * module, quiet-zone fill and human-readable-text sections. Every hook builds its entries straight
 * from XDataMatrixObjectDef with the inherited Build and passes each one to AddIfNotNull on the
 * element it receives. No type-dependent resolver is involved. The call order inside a hook fixes
 * the order of the appended entries, so a new entry belongs at the point where it should appear.
 * Unlike the DataBar builder, it does not override the 2D settings or laser-correction hooks.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    /// <summary>
    /// Holds no fields; every value reaches the output through the inherited Build calls.
    /// </summary>
    class XDataMatrixObjectBuilder : XBarcodeObjectBuilder<DataMatrixObject>
    {
        #region XBarcodeObjectBuilder Implementation

        /// <summary>
        /// Code section: the data and its character type, symbol size and quiet-module count, then
        /// module height ahead of module width.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Code_CharacterType));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Code_SymbolSize));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Code_NumberOfQuietModules));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Code_ModuleHeight));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Code_ModuleWidth));            
        }
        
        /// <summary>
        /// Module section, in fixed groups. First come the filling pattern, its per-module width
        /// and height, and its line count. Then the horizontal and vertical marking directions,
        /// radiation period and circle diameter. Then the code-level direction and marking order,
        /// followed by four region blocks.
        /// </summary>
        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_FillingPattern));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_FillingWidthPerModule));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_FillingHeightPerModule));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_NumberOfFillingLines));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_ModuleMarkingDirectionHorizontal));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_ModuleMarkingDirectionVertical));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_RadiationPeriod));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_CircleDiameter));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_ModuleMarkingOrder));
            // The quiet-zone outline, dark-module and light-module blocks each repeat the same six
            // entries: on/off switch, character code, power, speed and pulse-cycle corrections,
            // and overwrite count. Keep the blocks parallel when adding a field to one of them.
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_QuietZoneOutlineMarkingOnOff));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_QuietZoneOutlineCharacterCode));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_QuietZoneOutlineLaserPowerCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_QuietZoneOutlineScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_QuietZoneOutlinePulseCycleCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_QuietZoneOutlineNumberOfOverwritings));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_DarkModuleMarkingOnOff));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_DarkModuleCharacterCode));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_DarkModuleLaserPowerCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_DarkModuleScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_DarkModulePulseCycleCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_DarkModuleNumberOfOverwritings));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_LightModuleMarkingOnOff));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_LightModuleCharacterCode));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_LightModuleLaserPowerCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_LightModuleScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_LightModulePulseCycleCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_LightModuleNumberOfOverwritings));
            // The border block uses the same six-entry pattern, but it starts with a
            // custom-pattern entry in place of an on/off switch.
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_BorderCustomPattern));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_BorderCharacterCode));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_BorderLaserPowerCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_BorderScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_BorderPulseCycleCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.Module_BorderNumberOfOverwritings));
        }

        /// <summary>
        /// Quiet-zone fill: pattern and lines per module, followed by its own three laser
        /// corrections, which are separate from the corrections in the module blocks.
        /// </summary>
        protected override void BuildQuietZoneFill(XElement element)
        {
            element.AddIfNotNull(Build(XDataMatrixObjectDef.QuietZoneFill_FillingPattern));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.QuietZoneFill_FillingLinesPerModule));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.QuietZoneFill_LaserPowerCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.QuietZoneFill_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.QuietZoneFill_PulseCycleCorrection));
        }

        /// <summary>
        /// Text section with one Enabled flag and one X/Y position pair. There is no 2D switch or
        /// 2D position, unlike the DataBar builder; font, size, spacing, line-feed, bold width and
        /// corrections follow in the same order as there.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_Linefeed));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_LinefeedSpacing));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataMatrixObjectDef.HumanReadableText_PulseCycleCorrection));
        }
        #endregion
    }
}
