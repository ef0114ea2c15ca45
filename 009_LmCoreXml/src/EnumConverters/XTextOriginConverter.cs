/*
 * Maps the three TextOrigin values to their XML text. Its name follows the X{Enum}Converter
 * pattern the factory searches for.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTextOriginConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (TextOrigin.Left, "Left");
            yield return (TextOrigin.Center, "Center");
            yield return (TextOrigin.Right, "Right");
        }
    }
}
