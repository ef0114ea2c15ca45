/*
 * Small stateless helpers: null-or-empty checks on sequences, bit-flag tests and edits on plain
 * ints, mappings from text shape, layout and kerning values to derived categories, and logging of
 * an exception through LogWriter. Each method stands alone, with no shared state and no required
 * call order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 列挙値、整数フラグ、コレクション、例外に対する共通の拡張メソッドです。
    /// </summary>
    public static class CommonExtensionMethods
    {
        /// <summary>
        /// シーケンスが null または空かどうかを返します。
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // The null test runs first, so Any is never called on null. Any stops at the first
            // element, so a lazy sequence is only started, but that start can still run its code.
            return source == null || !source.Any();
        }

        /// <summary>
        /// 整数値に指定したフラグのビットがすべて立っているかどうかを返します。
        /// </summary>
        public static bool HasFlag(this int value, int flag)
        {
            // Every bit of flag must be set, not just one. For value 0b0110, flag 0b0010 gives
            // true, while flag 0b1010 gives 0b0010, which is not flag, so false. A flag of 0
            // always gives true.
            return (value & flag) == flag;
        }

        /// <summary>
        /// 整数値の指定したフラグのビットを立てた値、または落とした値を返します。
        /// </summary>
        public static int SetFlag(this int value, int flag, bool on)
        {
            // Bits outside flag are left untouched. For value 0b0110 and flag 0b0010, on gives
            // 0b0110 and off gives 0b0100.
            return on ? (value | flag) : (value & ~flag);
        }

        /// <summary>
        /// 直線の文字列かどうかを返します。
        /// </summary>
        public static bool IsStraightText(this TextShape shape)
        {
            return shape == TextShape.Straight;
        }

        /// <summary>
        /// 円弧の文字列かどうかを返します。
        /// </summary>
        public static bool IsCurveText(this TextShape shape)
        {
            // Any shape other than Straight counts as curved, including values with no named
            // member, so this is always the negation of IsStraightText.
            return shape != TextShape.Straight;
        }

        /// <summary>
        /// Returns the arc direction of a text shape: Inward for the two inward arcs (by angle and
        /// by length), Outward for every other shape.
        /// </summary>
        public static TextCurveDirection ToDirection(this TextShape shape)
        {
            return (shape == TextShape.ArcInward || shape == TextShape.ArcInwardByLength) ? TextCurveDirection.Inward : TextCurveDirection.Outward;
        }

        /// <summary>
        /// プロポーショナルの文字配置かどうかを返します。
        /// </summary>
        public static bool IsProportional(this TextLayout layout)
        {
            return layout == TextLayout.Proportional1 || layout == TextLayout.Proportional2 || layout == TextLayout.Proportional3;
        }

        /// <summary>
        /// 文字間隔のレベルに対応するプロポーショナルの文字配置を返します。
        /// </summary>
        public static TextLayout ToTextLayout(this TextKerning kerning)
        {
            switch (kerning)
            {
                case TextKerning.Level1:
                    return TextLayout.Proportional1;
                case TextKerning.Level2:
                    return TextLayout.Proportional2;
                // Every kerning other than Level1 and Level2 maps here, including values with no
                // named member.
                default:
                    return TextLayout.Proportional3;
            }
        }

        /// <summary>
        /// 例外を、内部例外と AggregateException の中身まで展開してログに書き込みます。
        /// </summary>
        /// <param name="ex">例外。</param>
        /// <param name="message">先に書き込むメッセージ。</param>
        public static void WriteFlattenedExceptionToLog(this Exception ex, string message = null)
        {
            // The message goes out as its own entry before any exception, and is skipped when null
            // or empty.
            if (!string.IsNullOrEmpty(message))
            {
                LogWriter.Write(TraceEventType.Error, 0, message);
            }

            // Flatten unwraps nested AggregateExceptions so each leaf is written as a separate
            // entry. Any other exception is wrapped in a one-element array and written as a single
            // object.
            var exceptions = (ex is AggregateException aggregate) ? aggregate.Flatten().InnerExceptions : (IEnumerable<Exception>)new[] { ex };
            // When ex is null the array holds only null and is filtered out, so only the message,
            // if any, is logged.
            foreach (var e in exceptions.Where(e => e != null))
            {
                LogWriter.Write(TraceEventType.Error, 0, e);
            }
        }
    }
}
