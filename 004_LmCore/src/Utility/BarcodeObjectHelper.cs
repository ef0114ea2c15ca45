/*
 * Decides whether a barcode of a given kind and subtype may be created under the function limits,
 * and builds the matching marking object for a kind. CanCreateNewObject checks limit keys through
 * the IFunctionLimitChecker extension methods and uses FunctionLimitChecker.Current when no
 * checker is passed. CreateNewObject makes no limit check of its own and only hands the checker on
 * to the object constructors, so it builds objects even for kinds the limits would refuse. The
 * limit checks therefore rest on calling CanCreateNewObject first. subType is an untyped object
 * whose meaning depends on kind: a CompositeCodeType for Jan and GS1128, and a GS1DataBarType for
 * GS1DataBar.
 */
using LmCore.MarkingData;
using System;

namespace LmCore.Utility
{
    public static class BarcodeObjectHelper
    {
        public static bool CanCreateNewObject(BarcodeKind kind, object subType, IFunctionLimitChecker funcLimChecker = null)
        {
            // When both the argument and FunctionLimitChecker.Current are null, the extension
            // methods treat every key as supported, so no limit key refuses anything.
            IFunctionLimitChecker funcLimit = funcLimChecker ?? FunctionLimitChecker.Current;

            // フリーバージョンでは一切作成できない。
            if (funcLimit.IsNotSupported(MarkingData.FunctionLimitKeys.FLK_BARCODE)) { return false; }

            switch (kind)
            {
                // These kinds need nothing beyond the general barcode key checked above.
                case BarcodeKind.Code39:
                case BarcodeKind.Itf:
                case BarcodeKind.NW7:
                case BarcodeKind.Code128:
                case BarcodeKind.QR:
                case BarcodeKind.MicroQRCode:
                case BarcodeKind.IQR:
                case BarcodeKind.DataMatrix:
                case BarcodeKind.GS1DataMatrix:
                    return true;

                case BarcodeKind.Jan:
                    // Only a CompositeCodeType subtype is inspected; a null or any other subtype
                    // falls through to the true below, so a plain Jan code is allowed.
                    switch (subType)
                    {
                        case MarkingData.EANCodeObject.CompositeCodeType cType:
                            switch (cType)
                            {
                                case MarkingData.EANCodeObject.CompositeCodeType.None:
                                    return true;
                                // The composite variants depend on the FLK_CODE128_GS1128 key, so
                                // Jan with CCC is refused when that key is limited, even though
                                // plain Jan is allowed.
                                case MarkingData.EANCodeObject.CompositeCodeType.CCA_CCB:
                                case MarkingData.EANCodeObject.CompositeCodeType.CCC:
                                    return funcLimit.IsSupported(MarkingData.FunctionLimitKeys.FLK_CODE128_GS1128);
                                default:
                                    // A CompositeCodeType value outside the three handled ones
                                    // throws instead of returning false, so a new enum member
                                    // needs a case here.
                                    throw new NotSupportedException("対応していないCompositeCodeTypeです。");
                            }
                    }
                    return true;

                case BarcodeKind.GS1128:
                    return funcLimit.IsSupported(MarkingData.FunctionLimitKeys.FLK_CODE128_GS1128);

                case BarcodeKind.Code93:
                    return funcLimit.IsSupported(MarkingData.FunctionLimitKeys.FLK_FEATURE_V1450_1);

                case BarcodeKind.GS1DataBar:
                    // Two keys apply: FLK_GS1DATABAR_1 gates GS1 DataBar as a whole, and
                    // FLK_GS1DATABAR_2 additionally gates the omnidirectional and expanded types
                    // and their composite variants.
                    if (funcLimit.IsSupported(MarkingData.FunctionLimitKeys.FLK_GS1DATABAR_1))
                    {
                        MarkingData.GS1DataBarObject.GS1DataBarType bType;
                        switch (subType)
                        {
                            case MarkingData.GS1DataBarObject.GS1DataBarType dType:
                                bType = dType;
                                break;

                            // Without a GS1DataBarType subtype the answer is false, while an
                            // unknown enum value below throws.
                            default: return false;
                        }
                        switch (bType)
                        {
                            case MarkingData.GS1DataBarObject.GS1DataBarType.Stacked:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.Limited:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                                return true;
                            case MarkingData.GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.StackedOmnidirectional:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.Expanded:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedStacked:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                            case MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB:
                                return funcLimit.IsSupported(MarkingData.FunctionLimitKeys.FLK_GS1DATABAR_2);
                            default:
                                throw new NotSupportedException("対応していないGS1DataBarTypeです。");
                        }
                    }
                    // Reached only when FLK_GS1DATABAR_1 is limited.
                    return false;

                case BarcodeKind.PDF417:
                    return funcLimit.IsSupported(MarkingData.FunctionLimitKeys.FLK_PDF417);

                // SecurityQR is never creatable here, and any kind not listed gets the same false.
                case BarcodeKind.SecurityQR:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Code39, Itf and NW7 share ITFCodeObject; Jan, GS1128 and Code128 share EANCodeObject;
        /// and each constructor also receives kind itself. For inputs that cannot be built,
        /// throwError chooses between returning null and throwing NotSupportedException.
        /// </summary>
        public static MarkingData.BarcodeObject CreateNewObject(BarcodeKind kind, object subType, IFunctionLimitChecker funcLimChecker = null, bool throwError = false)
        {
            switch (kind)
            {
                case BarcodeKind.Code39:
                case BarcodeKind.Itf:
                case BarcodeKind.NW7:
                    return new ITFCodeObject(kind, funcLimChecker);

                case BarcodeKind.Jan:
                case BarcodeKind.GS1128:
                    // A subType that is not a CompositeCodeType, including null, gives
                    // CompositeCodeType.None.
                    switch (subType)
                    {
                        case MarkingData.EANCodeObject.CompositeCodeType cType:
                            return new EANCodeObject(kind, cType, funcLimChecker);
                    }
                    return new EANCodeObject(kind, MarkingData.EANCodeObject.CompositeCodeType.None, funcLimChecker);
                case BarcodeKind.Code128:
                    // Code128 ignores subType and always uses CompositeCodeType.None.
                    return new EANCodeObject(kind, MarkingData.EANCodeObject.CompositeCodeType.None, funcLimChecker);

                case BarcodeKind.Code93:
                    return new Code93Object(kind, funcLimChecker);

                case BarcodeKind.QR:
                case BarcodeKind.MicroQRCode:
                case BarcodeKind.IQR:
                    return new QRCodeObject(kind, funcLimChecker);

                case BarcodeKind.DataMatrix:
                case BarcodeKind.GS1DataMatrix:
                    return new DataMatrixObject(kind, funcLimChecker);

                case BarcodeKind.GS1DataBar:
                    // GS1DataBar is the only kind here that cannot be built without its subtype.
                    switch (subType)
                    {
                        case MarkingData.GS1DataBarObject.GS1DataBarType bType:
                            return new GS1DataBarObject(kind, bType, funcLimChecker);
                    }
                    if (throwError) { throw new NotSupportedException("GS1DataBarTypeを指定してください。"); }

                    return null;

                case BarcodeKind.PDF417:
                    return new PDF417Object(kind, funcLimChecker);

                // SecurityQR has no object class here, so it takes the same null-or-throw path as
                // unknown kinds.
                case BarcodeKind.SecurityQR:
                default:
                    if (throwError) { throw new NotSupportedException("対応していないバーコードです。"); }
                    return null;
            }
        }
    }
}
