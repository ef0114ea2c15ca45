/*
 * Builds the function-character strings that stand for counters, dates, lots, marking conditions,
 * ranks, serial values, operator input and barcodes in marking text. The class holds no state.
 * Most encoders write a percent sign, a tag and an id passed through Radix.ToBaseN with base 36.
 * The counter and date encoders first put the digit count through SetAlignment to add a padding
 * marker.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 機能キャラクターへ変換をするクラスです。
    /// </summary>
    public static class FuncCharConverter
    {
        /// <summary>
        /// カウンター値部分の表記方法を表す列挙型です。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum AlignmentType
        {
            /// <summary>
            /// ゼロ埋め
            /// </summary>
            [LocalizedEnumDisplayName("FuncCharAlignmentZeroFill")]
            ZEROFILL,
            /// <summary>
            /// 左詰め
            /// </summary>
            [LocalizedEnumDisplayName("FuncCharAlignmentLeft")]
            LEFT,
            /// <summary>
            /// 右詰め
            /// </summary>
            [LocalizedEnumDisplayName("FuncCharAlignmentRight")]
            RIGHT,
            /// <summary>
            /// 文字間隔(文字間スペース)無し
            /// </summary>
            [LocalizedEnumDisplayName("FuncCharAlignmentNoSpace")]
            NOSPACE
        }

        /// <summary>
        /// 機能キャラクターへ変換を行うマーク条件の種類を示す列挙型です。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum MarkingConditionType
        {
            /// <summary>
            /// POWERを表示します
            /// </summary>
            [LocalizedEnumDisplayName("MarkingConditionPower")]
            POWER,
            /// <summary>
            /// SPEEDを表示します
            /// </summary>
            [LocalizedEnumDisplayName("MarkingConditionSpeed")]
            SPEED,
            /// <summary>
            /// PULSE(WIDTH)を表示します
            /// </summary>
            [LocalizedEnumDisplayName("MarkingConditionPulse")]
            [TargetFunctionLimits(LmCore.MarkingData.FunctionLimitKeys.FLK_PULSECYCLE)]
            PULSE
        }


        /// <summary>
        /// カウンターを機能キャラクターに変換します。
        /// </summary>
        /// <param name="id">カウンターの種類を指定します。%n:Cのnに表示される部分。</param>
        /// <param name="radix">ベースN加算の基数</param>
        /// <param name="digit">文字数</param>
        /// <param name="offset">加算値</param>
        /// <param name="alignment">表記方法</param>
        /// <returns>対応する機能キャラクター</returns>
        public static string EncodeCounterText(int id, int radix, int digit, int offset, AlignmentType alignment)
        {
            // Example: ZEROFILL with digit 5 gives "%05:C" followed by the id in base-36 form, and
            // LEFT with digit 5 gives "%5 :C...". An alignment outside the four cases makes
            // SetAlignment return null, which string.Format writes as nothing.
            string text = string.Format("%{0}:C{1}", SetAlignment(alignment, digit.ToString()), Radix.ToBaseN(1, id, 36));
            // Offset 0 adds nothing; offset 3 appends "+3".
            if (offset != 0) text += "+" + offset.ToString(); // y設定あり
            // Base 10 is the default and adds nothing; any other radix appends a slash and the
            // value radix − 1 written through Radix.ToBaseN in that radix.
            if (radix != 10) text += "/" + Radix.ToBaseN(1, radix - 1, radix); // z指定あり

            return text;
        }

        /// <summary>
        /// 日付を機能キャラクターに変換します。
        /// </summary>
        /// <param name="id">日時情報の番号</param>
        /// <param name="unit">年月日などの種類</param>
        /// <param name="digit">文字数</param>
        /// <param name="align">表記方法</param>
        /// <returns>対応する機能キャラクター</returns>
        public static String EncodeDateText(int id, DateParts unit, int digit, AlignmentType align)
        {
            // AM/PMは「%APM:番号」の形式に変換する。
            if (unit == DateParts.AmPm)
            {
                // AM/PM ignores digit and align entirely and always returns the APM tag with the
                // id.
                return string.Format("%{0}:{1}", "APM", Radix.ToBaseN(1, id, 36));
            }

            var s = SetAlignment(align, digit.ToString());

            // The prefix comes from DatePartsHelper, not from GetDatePrefix below, which takes
            // LotUnitType instead of DateParts.
            var prefix = DatePartsHelper.GetDatePrefix(unit);

            return string.Format("%{0}:{1}{2}", s, prefix, Radix.ToBaseN(1, id, 36));
        }

        /// <summary>
        /// 選択された日付単位から日付プレフィックスを取得する。
        /// </summary>
        /// <param name="selectedUnit">日付単位。</param>
        /// <returns>日付プレフィックス（特定の文字列）</returns>
        internal static string GetDatePrefix(LotUnitType selectedUnit)
        {
            // Any unit without a case, including values outside the listed members, leaves the
            // prefix null for the caller to handle.
            string prefix = null;

            switch (selectedUnit)
            {
                case LotUnitType.YEAR:
                    prefix = "Y";
                    break;
                case LotUnitType.MONTH:
                    prefix = "M";
                    break;
                case LotUnitType.DAY:
                    prefix = "D";
                    break;
                case LotUnitType.HOUR:
                    prefix = "H";
                    break;
                case LotUnitType.MINUTE:
                    // Case matters: upper-case M is month and lower-case m is minute, and w is
                    // week.
                    prefix = "m";
                    break;
                case LotUnitType.WEEK:
                    prefix = "w";
                    break;
                case LotUnitType.DAY_OF_WEEK:
                    // Unlike the other units, day of week maps to a full word.
                    prefix = "DayOfWeek";
                    break;
            }

            return prefix;
        }

        /// <summary>
        /// ロット情報を機能キャラクターに変換します。
        /// </summary>
        /// <param name="id">インクリメント則やランダムなどのロットオプション設定</param>
        /// <returns>対応する機能キャラクター</returns>
        public static String EncodeLotText(int id)
        {
            return "%SFT:" + Radix.ToBaseN(1, id, 36);
        }

        /// <summary>
        /// マーク条件（POWER, SPEED, PULSE)を機能キャラクターに変換します。
        /// </summary>
        /// <param name="type">マーク条件</param>
        /// <returns>対応する機能キャラクター</returns>
        public static string EncodeMarkingConditionText(MarkingConditionType type)
        {
            switch (type)
            {
                case MarkingConditionType.POWER:
                    return "%POWER";
                case MarkingConditionType.SPEED:
                    return "%SPEED";
                case MarkingConditionType.PULSE:
                    return "%PULSE";
                default:
                    // Reached only by a value outside the three named members, such as an integer
                    // cast to the enum.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// ランク情報を機能キャラクターに変換します。
        /// </summary>
        /// <param name="id">ランクデータ番号</param>
        /// <returns>対応する機能キャラクター</returns>
        public static String EncodeRankText(int id)
        {
            // D1 only guarantees at least one digit: 3 gives "%INP:3" and 12 gives "%INP:12".
            // Unlike most other ids, this one is decimal, not base 36.
            return "%INP:" + id.ToString("D1");
        }

        /// <summary>
        /// シリアル値を機能キャラクターに変換します。
        /// </summary>
        /// <param name="charCount">文字数</param>
        /// <param name="id">シリアル値情報の番号</param>
        /// <returns>対応する機能キャラクター</returns>
        public static string EncodeSerialText(int charCount, int id)
        {
            // The count is padded to two decimal digits: 5 gives "%05:S" plus the id, and 123
            // stays "%123:S...".
            return "%" + charCount.ToString("D2") + ":S" + Radix.ToBaseN(1, id, 36);
        }

        /// <summary>
        /// オペレータ入力を機能キャラクターに変換します。
        /// </summary>
        /// <param name="id">入力種類</param>
        /// <returns>対応する機能キャラクター</returns>
        public static String EncodeOperatorInput(int id)
        {
            return "%OPE:" + Radix.ToBaseN(1, id, 36);
        }

        /// <summary>
        /// バーコード情報を機能キャラクターに変換します。
        /// </summary>
        /// <param name="id">バーコード番号</param>
        /// <returns>対応する機能キャラクター</returns>
        public static String EncodeCheckDigitText(int id)
        {
            // The barcode number is decimal and zero-padded to four digits, e.g. 7 gives
            // "%BAR:0007".
            return "%BAR:" + id.ToString("D4");
        }

        /// <summary>
        /// 元の文字を位置合わせ情報と併せて返します。
        /// </summary>
        /// <param name="alignment">位置合わせの種類</param>
        /// <param name="digit">文字</param>
        /// <returns>位置合わせ情報付きの文字</returns>
        private static string SetAlignment(AlignmentType alignment, string digit)
        {
            switch (alignment)
            {
                case AlignmentType.ZEROFILL:
                    // Pads a single character to two: "5" becomes "05", while "12" and longer
                    // strings are left as they are.
                    return (digit.Length <= 1) ? "0" + digit : digit;
                case AlignmentType.LEFT:
                    return digit + " ";
                case AlignmentType.RIGHT:
                    return " " + digit;
                case AlignmentType.NOSPACE:
                    // NOSPACE is marked by a trailing hyphen, e.g. "5-", where LEFT and RIGHT use
                    // a trailing or a leading space.
                    return digit + "-";
            }

            // Only reached for an undefined AlignmentType value.
            return null;
        }
    }
}
