/*
 * Pairs the two EastAsianFontOptions members with display texts for XEnumConverter, Japanese first
 * and then Simplified Chinese, yielding them lazily on each enumeration.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XEastAsianFontOptionsConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (EastAsianFontOptions.Japanese, "Japanese");
            yield return (EastAsianFontOptions.SimplifiedChinese, "Simplified Chinese");
        }
    }
}
