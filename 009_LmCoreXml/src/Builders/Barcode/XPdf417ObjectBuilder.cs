/*
 * Turns a PDF417Object into XML by overriding three section hooks of XBarcodeObjectBuilder. Each
 * hook passes Build results for XPdf417ObjectDef definitions to AddIfNotNull on the supplied
 * element, which skips nulls and keeps the call order. Rows, columns and error correction sit in
 * the code section itself, so no separate 2D settings or 2D laser correction hook is overridden.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    internal class XPdf417ObjectBuilder : XBarcodeObjectBuilder<PDF417Object>
    {
        /// <summary>
        /// The row, column, quiet-zone and error-correction settings that the EAN-128 builder
        /// places under 2D settings are written here, next to the data and compaction mode.
        /// ModuleWidth stands where the linear builders have BarcodeHeight and NarrowElementWidth.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_CompactionMode));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_ModuleWidth));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_RowHeightToModuleWidthRatio));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_NumberOfColumns));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_MinimizeNumberOfRows));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_NumberOfRows));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_HorizontalQuietZoneToModuleWidthRatio));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_VerticalQuietZoneToModuleWidthRatio));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Code_ErrorCorrectionLevel));
        }

        /// <summary>
        /// These are the same direction and invert entries, in the same order, as the other three
        /// builders.
        /// </summary>
        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XPdf417ObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XPdf417ObjectDef.Module_Invert));
        }

        /// <summary>
        /// This section has fourteen entries: the ITF list plus Linefeed and LinefeedSpacing,
        /// placed before BoldLineWidth, with a single position pair and no 2d variants.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_Linefeed));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_LinefeedSpacing));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XPdf417ObjectDef.HumanReadableText_PulseCycleCorrection));
        }
    }
}
