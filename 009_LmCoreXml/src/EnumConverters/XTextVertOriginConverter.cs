/*
 * Maps the four TextVertOrigin values to XML text for the base converter, which looks up this
 * class by its X{Enum}Converter name.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTextVertOriginConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TextVertOrigin.FirstLine, "1st baseline");
            yield return (TextVertOrigin.Top, "Top");
            // Middle is written as "Center", so reading "Center" here gives Middle.
            yield return (TextVertOrigin.Middle, "Center");
            yield return (TextVertOrigin.Bottom, "Bottom");
        }
    }
}
