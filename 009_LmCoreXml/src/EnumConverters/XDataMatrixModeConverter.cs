/*
 * Pairs DataMatrixMode values with display texts for XEnumConverter; the texts differ from the
 * member names, so ASCII appears as Alphanumeric and ShiftJIS as Kanji.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XDataMatrixModeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (DataMatrixMode.ASCII, "Alphanumeric");
            yield return (DataMatrixMode.ShiftJIS, "Kanji");
        }
    }
}
