/*
 * Maps the three TwoDimCodeVerticalDirection values to XML text for the base converter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTwoDimCodeVerticalDirectionConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TwoDimCodeVerticalDirection.TopToBottom, "Top to bottom");
            yield return (TwoDimCodeVerticalDirection.BottomToTop, "Bottom to top");
            // The text "Alternate" is also used by the horizontal converter. The two never clash,
            // because the factory picks the converter by enum type.
            yield return (TwoDimCodeVerticalDirection.Bidirection, "Alternate");
        }
    }
}
