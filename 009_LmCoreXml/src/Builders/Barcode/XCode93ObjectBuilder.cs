/*
 * Writes a Code 93 barcode's entries, typed over Code93Object, into the element handed to each
 * hook, with every entry's definition taken from XCode93ObjectDef. Its entry lists match the Code
 * 128 builder's item for item, so only the definition class and the object type differ.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    /// <summary>
    /// Linear-only builder for Code 93, which has no check character or wide-to-narrow ratio, the counterpart of XCode93ObjectParser.
    /// </summary>
    internal class XCode93ObjectBuilder : XBarcodeObjectBuilder<Code93Object>
    {
        /// <summary>
        /// Four code entries, appended in this order: data, bar height, narrow element width, quiet
        /// zone ratio.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            element.AddIfNotNull(Build(XCode93ObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XCode93ObjectDef.Code_BarcodeHeight));
            element.AddIfNotNull(Build(XCode93ObjectDef.Code_NarrowElementWidth));
            element.AddIfNotNull(Build(XCode93ObjectDef.Code_QuietNarrowRatio));
        }

        /// <summary>
        /// Module settings are limited to marking direction and inversion.
        /// </summary>
        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XCode93ObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XCode93ObjectDef.Module_Invert));
        }

        /// <summary>
        /// Twelve text entries: enable flag, font, automatic or relative position, character size
        /// and spacing, bold line width, then the laser power, scan speed and pulse cycle
        /// corrections.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XCode93ObjectDef.HumanReadableText_PulseCycleCorrection));
        }
    }
}
