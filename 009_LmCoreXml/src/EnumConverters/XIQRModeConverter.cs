/*
 * Pairs four IQRMode members with display texts for XEnumConverter. Num is shown as Numeric and
 * Binary as Byte, while Text and Kanji keep their names.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XIQRModeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (IQRMode.Num, "Numeric");
            yield return (IQRMode.Text, "Text");
            yield return (IQRMode.Binary, "Byte");
            yield return (IQRMode.Kanji, "Kanji");
        }
    }
}
