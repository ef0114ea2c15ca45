/*
 * Reports whether marking data is a composite 2D barcode, giving false for null or for data that
 * does not implement IFunctionTextHandlerComposite2D.
 */
using LmCore.MarkingData;

namespace LmCore.Utility
{
    public static class Composite2dBarcodeExtension
    {
        public static bool IsComposite2d(this MarkingDataBase data)
        {
            if (data is IFunctionTextHandlerComposite2D composite)
            {
                return composite.IsComposite;
            }

            return false;
        }
    }
}
