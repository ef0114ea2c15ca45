/*
 * Pairs the four NW7StartCharKind members with single-letter texts identical to their names, A
 * through D, yielding them lazily in alphabetical order for XEnumConverter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XNW7StartCharKindConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (NW7StartCharKind.A, "A");
            yield return (NW7StartCharKind.B, "B");
            yield return (NW7StartCharKind.C, "C");
            yield return (NW7StartCharKind.D, "D");
        }
    }
}
