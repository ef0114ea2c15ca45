using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XFillMethodTypeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (FillMethodType.AlternateLines, "Alternate");
            // One_direction is written with a space, "One direction", not the enum name.
            yield return (FillMethodType.OneDirectionLines, "One direction");
        }
    }
}
