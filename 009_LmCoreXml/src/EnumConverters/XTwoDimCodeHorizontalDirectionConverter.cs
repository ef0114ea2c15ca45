/*
 * Maps the three TwoDimCodeHorizontalDirection values to XML text. The base converter and factory
 * use this class like every other X{Enum}Converter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTwoDimCodeHorizontalDirectionConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TwoDimCodeHorizontalDirection.LeftToRight, "Left to right");
            yield return (TwoDimCodeHorizontalDirection.RightToLeft, "Right to left");
            // Bidirection is written as "Alternate", the same text the vertical-direction
            // converter uses.
            yield return (TwoDimCodeHorizontalDirection.Bidirection, "Alternate");
        }
    }
}
