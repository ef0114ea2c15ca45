/*
 * Keeps prebuilt boxed doubles for zero, NaN and the extreme values; Box returns a newly boxed
 * object for any input.
 */
namespace ZenlaLix.WPF.Utilities
{
    internal static class DoubleBoxes
    {
        internal static readonly object Zero = 0d;
        internal static readonly object NaN = double.NaN;
        internal static readonly object MinValue = double.MinValue;
        internal static readonly object MaxValue = double.MaxValue;
        internal static object Box(double value)
        {
            return value;
        }
    }
}
