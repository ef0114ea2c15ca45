/*
 * Turns comma-separated numbers and start-end ranges into an ascending, duplicate-free array
 * bounded by a minimum and maximum. Bad or out-of-range parts are skipped, and the first one is
 * reported. The two-argument text overload discards that report, and the number-only overload
 * returns the whole range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// "1-5,8,10-12" のような編集可能範囲の文字列を、番号の一覧に変換します。
    /// </summary>
    public static class EditableRangeParser
    {
        /// <summary>
        /// 最小値から最大値までのすべての番号を返します。
        /// </summary>
        public static IEnumerable<int> Parse(int minimum, int maximum)
        {
            // Math.Max keeps the count from going negative, so maximum < minimum gives an empty
            // sequence rather than an exception. For example, 5 and 3 give 3 - 5 + 1 = -1, which
            // becomes 0.
            return Enumerable.Range(minimum, Math.Max(0, maximum - minimum + 1));
        }

        /// <summary>
        /// 範囲の文字列を番号の一覧に変換します。解釈できない部分は無視します。
        /// </summary>
        public static IEnumerable<int> Parse(string text, int minimum, int maximum)
        {
            return Parse(text, minimum, maximum, out _);
        }

        /// <summary>
        /// 範囲の文字列を番号の一覧(昇順、重複なし)に変換します。
        /// </summary>
        /// <param name="text">範囲の文字列。番号または "開始-終了" をカンマで区切ります。</param>
        /// <param name="minimum">番号の最小値。</param>
        /// <param name="maximum">番号の最大値。</param>
        /// <param name="invalidText">最初に見つかった解釈できない部分、または範囲外の部分。無い場合は空文字。</param>
        public static IEnumerable<int> Parse(string text, int minimum, int maximum, out string invalidText)
        {
            invalidText = string.Empty;
            // The sorted set merges overlaps, so "1-3,2-4" yields 1, 2, 3, 4.
            var result = new SortedSet<int>();
            foreach (var part in (text ?? string.Empty).Split(','))
            {
                var item = part.Trim();
                if (item.Length == 0)
                {
                    continue;
                }

                // A plain number splits into one piece, so start and end both read it: "8" becomes
                // 8 to 8. "3-1" fails end < start, "1-2-3" fails the length test, and "-5" splits
                // into "" and "5", where the empty start fails to parse.
                var bounds = item.Split('-');
                bool parsed = int.TryParse(bounds[0].Trim(), out int start);
                parsed &= int.TryParse(bounds[bounds.Length - 1].Trim(), out int end);
                if (!parsed || 2 < bounds.Length || start < minimum || end < start || maximum < end)
                {
                    // Only the first bad part is kept; later ones are still skipped but not
                    // reported.
                    if (invalidText.Length == 0)
                    {
                        invalidText = item;
                    }

                    continue;
                }

                for (int i = start; i <= end; i++)
                {
                    result.Add(i);
                }
            }

            return result.ToArray();
        }
    }
}
