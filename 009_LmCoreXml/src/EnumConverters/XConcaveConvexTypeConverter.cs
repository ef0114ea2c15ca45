/*
 * Pairs the two ConcaveConvexType members with texts equal to their names for XEnumConverter,
 * Convex first and Concave second.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XConcaveConvexTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (ConcaveConvexType.Convex, "Convex");
            yield return (ConcaveConvexType.Concave, "Concave");
        }
    }
}
