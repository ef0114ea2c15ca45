/*
 * Comparers for sorting: property descriptors by category, order and name; font slot names by
 * display order; and strings, unsigned integers and date-times with nulls placed first. Each
 * non-generic Compare converts or casts its object arguments and passes them to the typed
 * overload, which holds the ordering rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace LmCore.Utility
{
    #region プロパティ比較クラス

    /// <summary>
    /// プロパティ比較クラス
    /// </summary>
    class PropertySortComparer : IComparer, IComparer<PropertyDescriptor>
    {

        #region "IComparer Members"

        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(object x, object y)
        {
            // Because both arguments are cast, any argument that is not a PropertyDescriptor
            // throws InvalidCastException.
            return Compare(((PropertyDescriptor)x), ((PropertyDescriptor)y));
        }
        #endregion

        #region "IComparer<PropertyDecriptor> Members"
        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(PropertyDescriptor x, PropertyDescriptor y)
        {
            var first = x as DynamicDisplayDescriptor;
            var second = y as DynamicDisplayDescriptor;
            // Category and Order are used only when both sides are DynamicDisplayDescriptor. If
            // either is not, the pair is ordered by name alone.
            if (first != null && second != null)
            {
                // Equality is tested with ==, but differing categories are ordered with
                // culture-sensitive string.Compare.
                if (first.Category == second.Category)
                {
                    if (first.Order == second.Order)
                    {
                        return string.Compare(x.Name, y.Name);
                    }
                    else
                    {
                        // Within one category a lower Order comes first, so Order 1 sorts before
                        // Order 3 whatever the names are. Equal orders fall back to the name.
                        return Comparer<int>.Default.Compare(first.Order, second.Order);
                    }
                }
                else
                {
                    return string.Compare(x.Category, y.Category);
                }
            }
            return string.Compare(x.Name, y.Name);
        }
        #endregion
    }

    /// <summary>
    /// フォント種別コンパレータ
    /// </summary>
    public class FontSlotNameComparer : IComparer, IComparer<string>
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public FontSlotNameComparer() : base()
        {
            // Nothing to do.
        }

        /// <summary>
        /// オブジェクトを比較する
        /// </summary>
        /// <param name="x">比較する左辺オブジェクト</param>
        /// <param name="y">比較する右辺オブジェクト</param>
        /// <returns>比較した結果値</returns>
        public int Compare(object x, object y)
        {
            // Nulls sort before any non-null value and two nulls are equal; only non-null values
            // are turned into strings.
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }

            // System.Convert.ToString turns non-string values into text before the display-order
            // lookup.
            return Compare(System.Convert.ToString(x), System.Convert.ToString(y));
        }

        /// <summary>
        /// 文字列を比較する
        /// </summary>
        /// <param name="x">比較する左辺文字列</param>
        /// <param name="y">比較する右辺文字列</param>
        /// <returns>比較した結果値</returns>
        public int Compare(string x, string y)
        {
            // Order comes from the integer that FontSlot.ConvertToDisplayOrder gives each name,
            // not from the text. Two names with the same display order therefore compare as equal.
            var xSortKey = FontSlot.ConvertToDisplayOrder(x);
            var ySortKey = FontSlot.ConvertToDisplayOrder(y);

            return Comparer<int>.Default.Compare(xSortKey, ySortKey);
        }
    }

    /// <summary>
    /// 文字列コンパレータ
    /// </summary>
    public class StringDataComparer : IComparer, IComparer<string>
    {
        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(string x, string y)
        {
            // Null and empty strings sort before any non-empty string. When both are null or
            // empty, the ordinal compare below decides, placing null before an empty string.
            if (string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
            {
                return -1;
            }
            else if (!string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y))
            {
                return 1;
            }

            // Ordinal comparison orders by UTF-16 code units, so 'B' sorts before 'a'.
            return string.Compare(x, y, StringComparison.Ordinal);
        }

        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(object x, object y)
        {
            // The arguments are cast rather than converted, so a non-string argument throws
            // InvalidCastException.
            return Compare(((string)x), ((string)y));
        }


    }

    /// <summary>
    /// 符号なし整数値コンパレータ
    /// </summary>
    public class NumericIntComparer : IComparer, IComparer<uint>
    {
        //Comparer<int>.Defaultは使用しない：作成処理に時間がかかるため

        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(uint x, uint y)
        {
            return x.CompareTo(y);
        }

        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }

            // Unboxing to uint needs a boxed uint; a boxed int or long argument throws
            // InvalidCastException.
            return Compare(((uint)x), ((uint)y));
        }

    }

    /// <summary>
    /// Date/Timeコンパレータ
    /// </summary>
    public class DateTimeComparer : IComparer
    {
        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(DateTime x, DateTime y)
        {
            // DateTime.Compare orders by ticks and ignores Kind.
            return DateTime.Compare(x, y);
        }

        /// <summary>
        /// 2つの値の比較結果を取得
        /// </summary>
        /// <param name="x">比較対象値</param>
        /// <param name="y">比較対象値</param>
        /// <returns>比較結果</returns>
        public int Compare(object x, object y)
        {
            // Same null handling as the other comparers: two nulls are equal and a null sorts
            // before any date.
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }

            return Compare(((DateTime)x), ((DateTime)y));
        }

    }


    #endregion
}
