using System;

namespace LmCore.Utility
{
    /// <summary>
    /// 浮動小数点数の比較と検査を行います。
    /// </summary>
    public static class DoubleOperations
    {
        /// <summary>
        /// 等しいとみなす差の上限です。
        /// </summary>
        public const double Tolerance = 1e-9;

        /// <summary>
        /// 2つの値の差が <see cref="Tolerance"/> 以下であれば、等しいとみなします。
        /// </summary>
        public static bool AreVirtuallyEqual(this double value1, double value2)
        {
            return Math.Abs(value1 - value2) <= Tolerance;
        }

        /// <summary>
        /// 値が NaN でも無限大でもないかどうかを返します。
        /// </summary>
        public static bool IsValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
