/*
 * Turns an EANCodeObject into XML through five section hooks of XBarcodeObjectBuilder, each
 * passing the result of Build for an XEanObjectDef definition to AddIfNotNull on the given
 * element. Null results add nothing, so a section can come out with fewer children than it lists.
 * It covers the same object type as XEan128ObjectBuilder, but with a shorter 2D settings list
 * built without a resolver, and with human-readable text positions only for the 2d part.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    internal class XEanObjectBuilder : XBarcodeObjectBuilder<EANCodeObject>
    {
        /// <summary>
        /// This list and its order match the EAN-128 code section except for the definitions class,
        /// so editing one without the other makes the two outputs diverge.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            element.AddIfNotNull(Build(XEanObjectDef.Code_CompositeSymbology));
            element.AddIfNotNull(Build(XEanObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XEanObjectDef.Code_CodeData2d));
            element.AddIfNotNull(Build(XEanObjectDef.Code_BarcodeHeight));
            element.AddIfNotNull(Build(XEanObjectDef.Code_NarrowElementWidth));
            element.AddIfNotNull(Build(XEanObjectDef.Code_QuietNarrowRatio));
        }

        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XEanObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XEanObjectDef.Module_Invert));
        }

        /// <summary>
        /// Only four 2D settings are written here, each with the one-argument Build. The column
        /// count, row minimizing, error correction level and vertical quiet zone, which
        /// XEan128ObjectBuilder resolves by type, are not written by this builder.
        /// </summary>
        protected override void BuildCodeSettings2d(XElement element)
        {
            element.AddIfNotNull(Build(XEanObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio));
            element.AddIfNotNull(Build(XEanObjectDef.CodeSettings2d_NumberOfRows));
            element.AddIfNotNull(Build(XEanObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio));
            element.AddIfNotNull(Build(XEanObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio));
        }

        protected override void BuildLaserCorrection2d(XElement element)
        {
            element.AddIfNotNull(Build(XEanObjectDef.LaserCorrection2d_LaserPowerCorrection));
            element.AddIfNotNull(Build(XEanObjectDef.LaserCorrection2d_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XEanObjectDef.LaserCorrection2d_PulseCycleCorrection));
            element.AddIfNotNull(Build(XEanObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection));
            element.AddIfNotNull(Build(XEanObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection));
            element.AddIfNotNull(Build(XEanObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection));
        }

        /// <summary>
        /// Positions appear only as RelativeXPosition2d and RelativeYPosition2d, so this section
        /// has fifteen entries against seventeen in XEan128ObjectBuilder; otherwise the order is
        /// the same.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_Enabled2d));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_RelativeXPosition2d));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_RelativeYPosition2d));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_Linefeed));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_LinefeedSpacing));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XEanObjectDef.HumanReadableText_PulseCycleCorrection));
        }
    }
}
