/*
 * Turns an EANCodeObject into XML for the EAN-128 variant by overriding five section hooks of
 * XBarcodeObjectBuilder, each of which fills the XElement it is given. Every hook calls Build once
 * per XEan128ObjectDef definition and passes the result to AddIfNotNull, so a definition that
 * yields null adds nothing and the rest reach the element in the listed order. XEanObjectBuilder
 * handles the same EANCodeObject type, but here the 2D code settings go through a resolver picked
 * from the object's Type and cover eight settings instead of four.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    internal class XEan128ObjectBuilder : XBarcodeObjectBuilder<EANCodeObject>
    {
        protected override void BuildCode(XElement element)
        {
            // A Build call that returns null is skipped, so this section can end up with fewer
            // than these six children, and the ones present keep this order.
            element.AddIfNotNull(Build(XEan128ObjectDef.Code_CompositeSymbology));
            element.AddIfNotNull(Build(XEan128ObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XEan128ObjectDef.Code_CodeData2d));
            element.AddIfNotNull(Build(XEan128ObjectDef.Code_BarcodeHeight));
            element.AddIfNotNull(Build(XEan128ObjectDef.Code_NarrowElementWidth));
            element.AddIfNotNull(Build(XEan128ObjectDef.Code_QuietNarrowRatio));
        }

        /// <summary>
        /// BuildModule writes the same two entries, direction then invert, in every builder in this
        /// document, so a change to one likely belongs in all four.
        /// </summary>
        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XEan128ObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XEan128ObjectDef.Module_Invert));
        }

        protected override void BuildCodeSettings2d(XElement element)
        {
            // One resolver is built from BarcodeObj.Type and shared by all eight calls below, so
            // every setting in this section is resolved against the same type; only this builder
            // uses the Build overload that takes a resolver.
            var resolver = new XEan128CodeSettings2dDefResolver(BarcodeObj.Type);

            // All eight calls pass the same resolver and false, so a new setting added here needs
            // the same form to be handled like the others.
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio, false));
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_NumberOfColumns, false));
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_MinimizeNumberOfRows, false));
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_NumberOfRows, false));
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_ErrorCorrectionLevel, false));
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio, false));
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_VerticalQuietZoneToModuleWidthRatio, false));
            element.AddIfNotNull(Build(resolver, XEan128ObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio, false));
        }

        /// <summary>
        /// XEanObjectBuilder lists the same six laser corrections in the same order; the last three
        /// carry the Separator prefix and mirror the first three.
        /// </summary>
        protected override void BuildLaserCorrection2d(XElement element)
        {
            element.AddIfNotNull(Build(XEan128ObjectDef.LaserCorrection2d_LaserPowerCorrection));
            element.AddIfNotNull(Build(XEan128ObjectDef.LaserCorrection2d_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XEan128ObjectDef.LaserCorrection2d_PulseCycleCorrection));
            element.AddIfNotNull(Build(XEan128ObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection));
            element.AddIfNotNull(Build(XEan128ObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection));
            element.AddIfNotNull(Build(XEan128ObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection));
        }

        /// <summary>
        /// Unlike XEanObjectBuilder, this section writes RelativeXPosition and RelativeYPosition as
        /// well as their 2d counterparts, seventeen entries in all, with the linear pair before the
        /// 2d pair.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_Enabled2d));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_RelativeXPosition2d));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_RelativeYPosition2d));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_Linefeed));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_LinefeedSpacing));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XEan128ObjectDef.HumanReadableText_PulseCycleCorrection));
        }
    }
}
