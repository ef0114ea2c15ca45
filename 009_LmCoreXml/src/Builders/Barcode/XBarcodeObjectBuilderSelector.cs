/*
 * Chooses the XML builder for a barcode object by its kind and runs it with this builder's
 * context. The ten builders are static and shared across every build, and Context is passed with
 * each call. Anything that is not a BarcodeObject ends in NotSupportedException, and so does any
 * kind that Select does not list.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;

namespace LmCore.Xml.Builders.Barcode
{
    /// <summary>
    /// Hands a barcode object to the builder for its kind, with the same context, the counterpart
    /// of XBarcodeObjectParserSelector.
    /// </summary>
    internal class XBarcodeObjectBuilderSelector : XMarkObjectBuilder
    {
        /// <summary>
        /// Each builder is created once per process and reused by every call, whatever file is
        /// being written.
        /// </summary>
        private static readonly XItfObjectBuilder ItfBuilder = new XItfObjectBuilder();
        private static readonly XCodabarObjectBuilder CodabarBuilder = new XCodabarObjectBuilder();
        private static readonly XEanObjectBuilder EanBuilder = new XEanObjectBuilder();
        private static readonly XCode128ObjectBuilder Code128Builder = new XCode128ObjectBuilder();
        private static readonly XCode93ObjectBuilder Code93Builder = new XCode93ObjectBuilder();
        private static readonly XQrCodeObjectBuilder QrCodeBuilder = new XQrCodeObjectBuilder();
        private static readonly XDataMatrixObjectBuilder DataMatrixBuilder = new XDataMatrixObjectBuilder();
        private static readonly XEan128ObjectBuilder Ean128Builder = new XEan128ObjectBuilder();
        private static readonly XDataBarObjectBuilder DataBarBuilder = new XDataBarObjectBuilder();
        private static readonly XPdf417ObjectBuilder Pdf417Builder = new XPdf417ObjectBuilder();

        protected override XElement Build(MarkingObjectBase obj)
        {
            switch (obj)
            {
                case BarcodeObject barcode:
                    // The kind on the object, not its .NET type, decides which builder writes it.
                    return Select(barcode.Kind).Build(Context, barcode);
            }

            // Reached for any object that is not a BarcodeObject, including null, since a type
            // pattern never matches null.
            throw new NotSupportedException("指定した印字オブジェクトはサポートしていません。");
        }

        /// <summary>
        /// Code39 writes the same elements as ITF. Kinds without a parser are not supported.
        /// </summary>
        private static XMarkDataBuilder Select(BarcodeKind kind)
        {
            // A BarcodeKind value without a case here falls to the default and throws.
            switch (kind)
            {
                case BarcodeKind.Code39:
                case BarcodeKind.Itf:
                    return ItfBuilder;
                case BarcodeKind.NW7:
                    return CodabarBuilder;
                case BarcodeKind.Jan:
                    return EanBuilder;
                case BarcodeKind.Code128:
                    return Code128Builder;
                case BarcodeKind.Code93:
                    return Code93Builder;
                // Several kinds map to one builder: the three QR kinds share QrCodeBuilder, and
                // both Data Matrix kinds share DataMatrixBuilder below.
                case BarcodeKind.QR:
                case BarcodeKind.MicroQRCode:
                case BarcodeKind.IQR:
                    return QrCodeBuilder;
                case BarcodeKind.DataMatrix:
                case BarcodeKind.GS1DataMatrix:
                    return DataMatrixBuilder;
                case BarcodeKind.GS1128:
                    return Ean128Builder;
                case BarcodeKind.GS1DataBar:
                    return DataBarBuilder;
                case BarcodeKind.PDF417:
                    return Pdf417Builder;
                default:
                    throw new NotSupportedException("指定したバーコードオブジェクトはサポートしていません。");
            }
        }
    }
}
