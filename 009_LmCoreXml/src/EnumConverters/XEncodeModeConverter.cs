/*
 * Pairs the EncodeMode values nested in PDF417Object with display texts for XEnumConverter,
 * yielding four entries lazily in the order listed.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XEncodeModeConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (PDF417Object.EncodeMode.Auto, "Auto");
            yield return (PDF417Object.EncodeMode.Text, "Text");
            yield return (PDF417Object.EncodeMode.Byte, "Byte");
            // Number is the only member whose text differs from its name; it is shown as Numeric.
            yield return (PDF417Object.EncodeMode.Number, "Numeric");
        }
    }
}
