/*
 * Maps a BarcodeKind to the parser class that handles it and hands out one parser instance per
 * class. Instances are kept in _parsers by type through GetOrAdd, and Create overwrites the Kind
 * of the instance it returns. The same object therefore serves every kind that maps to its class,
 * for example QR, MicroQRCode and IQR.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Xml.Parsers.Barcode
{
    internal class XBarcodeObjectParserFactory
    {
        internal virtual XBarcodeObjectParser Create(BarcodeKind kind)
        {
            var parserType = GetParserType(kind);
            // The true argument lets Activator use a non-public parameterless constructor.
            var parser = this._parsers.GetOrAdd(parserType, t => (XBarcodeObjectParser)Activator.CreateInstance(t, true));
            // Set on every call because the instance is shared: after Create(DataMatrix) and then
            // Create(GS1DataMatrix), the one XDataMatrixObjectParser kept in _parsers holds
            // GS1DataMatrix.
            parser.Kind = kind;
            return parser;
        }

        private static Type GetParserType(BarcodeKind kind)
        {
            switch (kind)
            {
                case BarcodeKind.Code39:
                    return typeof(XCode39ObjectParser);
                case BarcodeKind.Itf:
                    return typeof(XItfObjectParser);
                case BarcodeKind.NW7:
                    return typeof(XCodabarObjectParser);
                case BarcodeKind.Jan:
                    return typeof(XEanObjectParser);
                case BarcodeKind.Code128:
                    return typeof(XCode128ObjectParser);
                case BarcodeKind.Code93:
                    return typeof(XCode93ObjectParser);
                case BarcodeKind.QR:
                case BarcodeKind.MicroQRCode:
                case BarcodeKind.IQR:
                    return typeof(XQrCodeObjectParser);
                case BarcodeKind.DataMatrix:
                case BarcodeKind.GS1DataMatrix:
                    return typeof(XDataMatrixObjectParser);
                case BarcodeKind.GS1128:
                    return typeof(XEan128ObjectParser);
                case BarcodeKind.GS1DataBar:
                    return typeof(XDataBarObjectParser);
                case BarcodeKind.PDF417:
                    return typeof(XPdf417ObjectParser);
                // Any kind without a case above, even a valid enum value, ends here.
                default:
                    throw new NotSupportedException("指定したバーコードオブジェクトはサポートしていません。");
            }
        }

        private readonly IDictionary<Type, XBarcodeObjectParser> _parsers = new Dictionary<Type, XBarcodeObjectParser>();
    }
}
