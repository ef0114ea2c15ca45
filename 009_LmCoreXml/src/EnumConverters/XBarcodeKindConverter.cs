/*
 * Pairs each listed BarcodeKind member with a fixed display text by overriding GetStandardValues
 * of XEnumConverter. The pairs are produced lazily, in the order listed, each time the sequence is
 * enumerated.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XBarcodeKindConverter : XEnumConverter
    {
        /// <summary>
        /// There are fourteen entries, and no two share a value or a text. A BarcodeKind member not
        /// listed here gets no pair from this converter.
        /// </summary>
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (BarcodeKind.Code39, "CODE39");
            yield return (BarcodeKind.Itf, "ITF");
            yield return (BarcodeKind.NW7, "NW-7");
            yield return (BarcodeKind.Jan, "EAN/UPC/JAN");
            yield return (BarcodeKind.Code128, "CODE128");
            yield return (BarcodeKind.Code93, "CODE93");
            yield return (BarcodeKind.QR, "QR Code");
            yield return (BarcodeKind.MicroQRCode, "Micro QR Code");
            yield return (BarcodeKind.IQR, "iQR Code");
            yield return (BarcodeKind.DataMatrix, "Data Matrix");
            yield return (BarcodeKind.GS1DataMatrix, "GS1 DataMatrix");
            yield return (BarcodeKind.GS1DataBar, "GS1 DataBar");
            yield return (BarcodeKind.PDF417, "PDF417");
            yield return (BarcodeKind.GS1128, "GS1-128");
        }
    }
}
