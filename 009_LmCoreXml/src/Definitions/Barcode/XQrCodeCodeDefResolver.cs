/*
 * Builds, for one QR-family barcode kind, the table that maps XML property names to property
 * definitions, and hands it to the base resolver as a factory. The kind picks one of three
 * iterator methods; each yields pairs from Create, and ToDictionary keys each pair by the first
 * item's XmlName and stores the second item as the value.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Core;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Xml.Definitions.Barcode
{
    internal class XQrCodeCodeDefResolver : XDefResolver
    {
        /// <summary>
        /// Passes a delegate rather than a finished dictionary, so the table is built only when the
        /// base class invokes it; kind is captured by the lambda.
        /// </summary>
        public XQrCodeCodeDefResolver(BarcodeKind kind)
            : base(() => CreateDefs(kind))
        {
        }

        /// <summary>
        /// Any kind other than QR, MicroQRCode or IQR falls through the switch to the
        /// NotSupportedException; two pairs with the same XmlName in one list would make
        /// ToDictionary throw instead.
        /// </summary>
        private static IDictionary<string, XPropertyDef> CreateDefs(BarcodeKind kind)
        {
            switch (kind)
            {
                case BarcodeKind.QR:
                    return CreateForQr()
                        .ToDictionary(i => i.Item1.XmlName, i => i.Item2);

                case BarcodeKind.MicroQRCode:
                    return CreateForMicroQr()
                        .ToDictionary(i => i.Item1.XmlName, i => i.Item2);

                case BarcodeKind.IQR:
                    return CreateForIQr()
                        .ToDictionary(i => i.Item1.XmlName, i => i.Item2);
            }

            throw new System.NotSupportedException("指定したコード種類はサポートしていません。");
        }

        /// <summary>
        /// QR yields nine pairs; Standard and Model appear only here, not in the MicroQRCode or IQR
        /// lists.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForQr()
        {
            yield return Create(XQrCodeObjectDef.Code_CodeData);
            yield return Create(XQrCodeObjectDef.Code_Standard);
            yield return Create(XQrCodeObjectDef.Code_Model);
            // The mode entry alone gets an extra string, which is "QRMode" for QR and MicroQRCode
            // but "IQRMode" for IQR.
            yield return Create(XQrCodeObjectDef.Code_ModeQr, "QRMode");
            yield return Create(XQrCodeObjectDef.Code_ErrorCorrectionLevel);
            yield return Create(XQrCodeObjectDef.Code_Version);
            yield return Create(XQrCodeObjectDef.Code_NumberOfQuietModules);
            yield return Create(XQrCodeObjectDef.Code_ModuleHeight);
            yield return Create(XQrCodeObjectDef.Code_ModuleWidth);
        }

        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForMicroQr()
        {
            yield return Create(XQrCodeObjectDef.Code_CodeData);
            yield return Create(XQrCodeObjectDef.Code_ModeQr, "QRMode");
            yield return Create(XQrCodeObjectDef.Code_ErrorCorrectionLevel);
            yield return Create(XQrCodeObjectDef.Code_Version);
            yield return Create(XQrCodeObjectDef.Code_NumberOfQuietModules);
            yield return Create(XQrCodeObjectDef.Code_ModuleHeight);
            yield return Create(XQrCodeObjectDef.Code_ModuleWidth);
        }

        /// <summary>
        /// Same seven entries as the MicroQRCode list; only the string given with Code_ModeQr
        /// differs.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForIQr()
        {
            yield return Create(XQrCodeObjectDef.Code_CodeData);
            yield return Create(XQrCodeObjectDef.Code_ModeQr, "IQRMode");
            yield return Create(XQrCodeObjectDef.Code_ErrorCorrectionLevel);
            yield return Create(XQrCodeObjectDef.Code_Version);
            yield return Create(XQrCodeObjectDef.Code_NumberOfQuietModules);
            yield return Create(XQrCodeObjectDef.Code_ModuleHeight);
            yield return Create(XQrCodeObjectDef.Code_ModuleWidth);
        }
    }
}
