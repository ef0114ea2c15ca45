/*
 * Writes the code, module and human-readable text entries of an NW-7 barcode into the element
 * handed to each hook. Each entry takes its definition from XCodabarObjectDef and is added through
 * one AddIfNotNull call. The order of the calls in each method is the order in which the child
 * elements are appended.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    /// <summary>
    /// Linear-only builder for NW-7 (Codabar), which adds the start/stop character to the ITF entries, the counterpart of XCodabarObjectParser.
    /// </summary>
    internal class XCodabarObjectBuilder : XBarcodeObjectBuilder<ITFCodeObject>
    {
        /// <summary>
        /// Seven code entries. Compared with the Code 128 and Code 93 builders, this list adds the
        /// check character and the wide-to-narrow ratio, and places the start/stop character right
        /// after the check character.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            element.AddIfNotNull(Build(XCodabarObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XCodabarObjectDef.Code_CheckCharacter));
            element.AddIfNotNull(Build(XCodabarObjectDef.Code_StartStopCharacter));
            element.AddIfNotNull(Build(XCodabarObjectDef.Code_BarcodeHeight));
            element.AddIfNotNull(Build(XCodabarObjectDef.Code_NarrowElementWidth));
            element.AddIfNotNull(Build(XCodabarObjectDef.Code_QuietNarrowRatio));
            element.AddIfNotNull(Build(XCodabarObjectDef.Code_WideNarrowRatio));
        }

        /// <summary>
        /// Direction and inversion are the only module entries, the same two that the Code 128 and
        /// Code 93 builders write.
        /// </summary>
        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XCodabarObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XCodabarObjectDef.Module_Invert));
        }

        /// <summary>
        /// Twelve text entries: the enable flag, font and positioning come first, then size and
        /// spacing, then the three laser corrections.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XCodabarObjectDef.HumanReadableText_PulseCycleCorrection));
        }
    }
}
