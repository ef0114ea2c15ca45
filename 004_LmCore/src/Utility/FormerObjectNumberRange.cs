/*
 * Holds an inclusive minimum and maximum of any comparable type and tests membership through
 * CompareTo alone, which lets the converters describe number blocks as plain ranges.
 */
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// 従来データID範囲を保持するクラスです。
    /// </summary>
    /// <typeparam name="T">範囲を保持する型</typeparam>
    internal class FormerObjectNumberRange<T> where T : IComparable<T>
    {
        #region Constructors

        public FormerObjectNumberRange(T min, T max)
        {
            Minimum = min;
            Maximum = max;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// 範囲の最小値を取得します。
        /// </summary>
        public T Minimum { get; private set; }

        /// <summary>
        /// 範囲の最大値を取得します。
        /// </summary>
        public T Maximum { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// 引数の値が指定範囲のデータIDを満たしているか判定します。
        /// </summary>
        /// <param name="value">判定する値</param>
        /// <returns>Min以上Max以下であればtrue, 範囲外であればfalse</returns>
        public bool ContainsValue(T value)
        {
            // Both ends are inclusive: for 1000–1099, 1000 and 1099 pass and 1100 fails, and if
            // Minimum exceeded Maximum no value would pass.
            return (0 >= Minimum.CompareTo(value) && 0 >= value.CompareTo(Maximum));
        }

        #endregion Methods
    }
}
