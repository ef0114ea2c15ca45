/*
 * Pairs the two QRModel members with display texts for XEnumConverter, putting a space before the
 * number so that Model1 becomes Model 1 and Model2 becomes Model 2.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XQRModelConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (QRModel.Model1, "Model 1");
            yield return (QRModel.Model2, "Model 2");
        }
    }
}
