using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    /// <summary>
    /// Barcode kind texts for the job XML.
    /// </summary>
    internal class XBarcodeKindConverter : XEnumConverter
    {
        /// <summary>
        /// Texts differ from the enum names, e.g. NW7 is "NW-7" and European_article_number is
        /// "EAN/UPC/JAN"; each text must stay unique in this list to read back as one value.
        /// </summary>
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (BarcodeKind.CODE39, "CODE39");
            yield return (BarcodeKind.ITF, "ITF");
            yield return (BarcodeKind.NW7, "NW-7");
            yield return (BarcodeKind.European_article_number, "EAN/UPC/JAN");
            yield return (BarcodeKind.CODE128, "CODE128");
            yield return (BarcodeKind.CODE93, "CODE93");
            yield return (BarcodeKind.QR_Code, "QR Code");
            yield return (BarcodeKind.Micro_QR_Code, "Micro QR Code");
            yield return (BarcodeKind.iQR_Code, "iQR Code");
            yield return (BarcodeKind.Data_Matrix_Code, "Data Matrix");
            yield return (BarcodeKind.GS1_DataMatrix, "GS1 DataMatrix");
            yield return (BarcodeKind.GS1_DataBar, "GS1 DataBar");
            yield return (BarcodeKind.PDF417, "PDF417");
            yield return (BarcodeKind.GS1_128, "GS1-128");
        }
    }
}
