using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    /// <summary>
    /// Maps the type nested in GS1DataBarObject: six plain kinds and six CC-A/CC-B variants.
    /// </summary>
    internal class XGS1DataBarTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (GS1DataBarObject.GS1DataBarType.Omnidirectional, "Omnidirectional");
            yield return (GS1DataBarObject.GS1DataBarType.Stacked, "Stacked");
            yield return (GS1DataBarObject.GS1DataBarType.Stacked_Omnidirectional, "Stacked Omnidirectional");
            yield return (GS1DataBarObject.GS1DataBarType.Limited, "Limited");
            yield return (GS1DataBarObject.GS1DataBarType.Expanded, "Expanded");
            yield return (GS1DataBarObject.GS1DataBarType.Expanded_Stacked, "Expanded Stacked");
            // For the CC_AB_ values the suffix moves to the end, e.g. CC_AB_Limited becomes
            // "Limited CC-A/CC-B"; texts stay unique so each reads back.
            yield return (GS1DataBarObject.GS1DataBarType.CC_AB_Omnidirectional, "Omnidirectional CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.CC_AB_Stacked, "Stacked CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.CC_AB_Stacked_Omnidirectional, "Stacked Omnidirectional CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.CC_AB_Limited, "Limited CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.CC_AB_Expanded, "Expanded CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.CC_AB_Expanded_Stacked, "Expanded Stacked CC-A/CC-B");
        }
    }
}
