/*
 * Two uint-backed decode choices: Text as 0 and Barcode as 1.
 */
namespace LmCore.Utility
{
    public enum FunctionCharDecodeOption : uint
    {
        Text = 0,       // TE
        Barcode = 1     // TR
    }
}
