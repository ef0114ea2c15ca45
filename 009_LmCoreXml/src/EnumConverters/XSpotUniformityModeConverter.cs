/*
 * Pairs four SpotUniformityMode members with display texts for XEnumConverter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XSpotUniformityModeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // None is shown as OFF. The three area members follow in the order near, base and far,
            // and each of their texts ends in field alignment.
            yield return (SpotUniformityMode.None, "OFF");
            yield return (SpotUniformityMode.NearArea, "Near field alignment");
            yield return (SpotUniformityMode.BaseArea, "Base field alignment");
            yield return (SpotUniformityMode.FarArea, "Far field alignment");
        }
    }
}
