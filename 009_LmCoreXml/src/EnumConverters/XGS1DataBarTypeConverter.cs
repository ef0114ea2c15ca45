/*
 * Pairs twelve GS1DataBarType values, nested in GS1DataBarObject, with display texts for
 * XEnumConverter, yielding them lazily in the order listed.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XGS1DataBarTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // The first six entries are the plain variants. OmnidirectionalAndTruncated is shown
            // only as Omnidirectional, which drops the truncated part of its name.
            yield return (GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated, "Omnidirectional");
            yield return (GS1DataBarObject.GS1DataBarType.Stacked, "Stacked");
            yield return (GS1DataBarObject.GS1DataBarType.StackedOmnidirectional, "Stacked Omnidirectional");
            yield return (GS1DataBarObject.GS1DataBarType.Limited, "Limited");
            yield return (GS1DataBarObject.GS1DataBarType.Expanded, "Expanded");
            yield return (GS1DataBarObject.GS1DataBarType.ExpandedStacked, "Expanded Stacked");
            // The last six entries repeat the first six in the same order. Each has CCACCB in its
            // member name and a CC-A/CC-B suffix on its text, so every plain variant has exactly
            // one composite twin.
            yield return (GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB, "Omnidirectional CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.StackedCCACCB, "Stacked CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB, "Stacked Omnidirectional CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.LimitedCCACCB, "Limited CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.ExpandedCCACCB, "Expanded CC-A/CC-B");
            yield return (GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB, "Expanded Stacked CC-A/CC-B");
        }
    }
}
