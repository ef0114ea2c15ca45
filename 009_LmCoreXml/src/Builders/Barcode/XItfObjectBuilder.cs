/*
 * Turns an ITFCodeObject into XML by overriding three section hooks of XBarcodeObjectBuilder, each
 * handing Build results for XItfObjectDef definitions to AddIfNotNull on the given element in the
 * listed order. Unlike the EAN builders, it overrides neither a 2D settings hook nor a 2D laser
 * correction hook.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders.Barcode
{
    internal class XItfObjectBuilder : XBarcodeObjectBuilder<ITFCodeObject>
    {
        /// <summary>
        /// Besides the data and bar geometry it shares with the EAN builders, this section writes a
        /// check character and a wide-to-narrow ratio, and it has no composite or 2d data entries.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            element.AddIfNotNull(Build(XItfObjectDef.Code_CodeData));
            element.AddIfNotNull(Build(XItfObjectDef.Code_CheckCharacter));
            element.AddIfNotNull(Build(XItfObjectDef.Code_BarcodeHeight));
            element.AddIfNotNull(Build(XItfObjectDef.Code_NarrowElementWidth));
            element.AddIfNotNull(Build(XItfObjectDef.Code_QuietNarrowRatio));
            element.AddIfNotNull(Build(XItfObjectDef.Code_WideNarrowRatio));
        }

        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XItfObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XItfObjectDef.Module_Invert));
        }

        /// <summary>
        /// This section has twelve entries, with no line-feed settings and no 2d variants, so only
        /// the single RelativeXPosition and RelativeYPosition pair is written.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XItfObjectDef.HumanReadableText_PulseCycleCorrection));
        }
    }
}
