/*
 * Writes a Code 128 barcode's code, module and human-readable text entries into the element given
 * to each hook, taking each entry's definition from XCode128ObjectDef. The builder is typed over
 * EANCodeObject. The order of the calls sets the order of the appended children.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    /// <summary>
    /// Linear-only builder for Code 128, which has no check character or wide-to-narrow ratio, the counterpart of XCode128ObjectParser.
    /// </summary>
    internal class XCode128ObjectBuilder : XBarcodeObjectBuilder<EANCodeObject>
    {
        /// <summary>
        /// Only four code entries: data, bar height, narrow element width and quiet zone ratio.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            element.AddIfNotNull(Build(XCode128ObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XCode128ObjectDef.Code_BarcodeHeight));
            element.AddIfNotNull(Build(XCode128ObjectDef.Code_NarrowElementWidth));
            element.AddIfNotNull(Build(XCode128ObjectDef.Code_QuietNarrowRatio));
        }

        /// <summary>
        /// The same two module entries that the other linear builders write.
        /// </summary>
        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XCode128ObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XCode128ObjectDef.Module_Invert));
        }

        /// <summary>
        /// The twelve text entries match the Codabar and Code 93 builders one for one, each taken
        /// from XCode128ObjectDef.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XCode128ObjectDef.HumanReadableText_PulseCycleCorrection));
        }
    }
}
