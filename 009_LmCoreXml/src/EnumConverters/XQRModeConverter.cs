/*
 * Pairs five QRMode members with display texts for XEnumConverter.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XQRModeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (QRMode.Num, "Numeric");
            yield return (QRMode.Alnum, "Alphanumeric");
            yield return (QRMode.Binary, "Byte");
            yield return (QRMode.Kanji, "Kanji");
            // Auto is yielded last, after the four fixed modes, whose texts rename Num to Numeric,
            // Alnum to Alphanumeric and Binary to Byte.
            yield return (QRMode.Auto, "Auto");
        }
    }
}
