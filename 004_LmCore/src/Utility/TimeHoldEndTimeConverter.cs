/*
 * Converts an end time stored as a number of seconds to and from "HH:mm" text for a property grid.
 * ConvertTo drops the seconds and prints whole hours and minutes. ConvertFrom accepts either
 * "H:mm" text or a bare number of one to four digits, through TryParseToTotalSeconds, which checks
 * hours 0 to 23 and minutes 0 to 59. Both directions throw on a string conversion they cannot
 * handle rather than deferring to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace LmCore.Utility
{
    /// <summary>
    /// 時間保持出力完了時間用の、文字列化、逆文字列化を行うコンバーターです。
    /// </summary>
    ///<remarks>
    /// 入出力する文字列は"HH:mm"形式とする。
    /// 内部に保持している数値は秒単位です。
    ///</remarks>
    public class TimeHoldEndTimeConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType)
            {
                if (value is int &&
                    typeof(int) == context?.PropertyDescriptor?.PropertyType)
                {
                    var totalSeconds = Convert.ToInt32(value);
                    var timeSpan = TimeSpan.FromSeconds(totalSeconds);
                    // Hours come from TotalHours, so they are not capped at 23: 3725 seconds gives
                    // "01:02" with the 5 seconds dropped, and 90000 seconds gives "25:00".
                    return $"{(int)timeSpan.TotalHours:D2}:{timeSpan.Minutes:D2}";
                }

                // A string request for anything other than an int value on an int property throws
                // instead of falling back.
                throw GetConvertToException(value, destinationType);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                var strValue = Convert.ToString(value) ?? string.Empty;

                if (typeof(int) == context?.PropertyDescriptor?.PropertyType && TryParseToTotalSeconds(strValue, out int totalSeconds))
                {
                    return totalSeconds;
                }

                // Text that fails to parse, or any text when the property is not an int, throws
                // the standard conversion exception.
                throw GetConvertFromException(value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// 文字列から時間保持出力完了時間の総秒数への変換を試行します。
        /// </summary>
        /// <param name="strValue">元になる文字列</param>
        /// <param name="totalSeconds">変換後の総秒数を返します。</param>
        /// <returns>変換に成功した場合にTrueの戻り値を返します。</returns>
        private static bool TryParseToTotalSeconds(string strValue, out int totalSeconds)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                //時分の文字列
                if (strValue.Contains(":"))
                {
                    // Empty parts are removed, so "12:" gives one part and fails the length check,
                    // and "1:2:3" gives three parts and fails too.
                    string[] hhmm = strValue.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                    if (2 == hhmm.Length &&
                        int.TryParse(hhmm[0], out int hour) &&
                        int.TryParse(hhmm[1], out int min) &&
                        IsValidHours(hour) &&
                        IsValidMinutes(min))
                    {
                        // For example, "9:05" becomes 9 hours 5 minutes, which is 32700 seconds.
                        var timeSpan = new TimeSpan(hour, min, 0);
                        totalSeconds = (int)timeSpan.TotalSeconds;
                        return true;
                    }
                }
                //数字のみの入力(1,2桁は分, 3,4桁は時分として扱う)
                else
                {
                    if (int.TryParse(strValue, out int intValue))
                    {
                        // The number is printed again, so leading zeros vanish: "0930" becomes 930
                        // and is read as three digits, and "007" becomes 7 minutes.
                        string strIntValue = intValue.ToString();
                        int length = strIntValue.Length;

                        if (1 == length || 2 == length)
                        {
                            // One or two digits mean minutes only: "45" gives 2700 seconds, while
                            // "75" fails because 75 is not a valid minute.
                            if (IsValidMinutes(intValue))
                            {
                                var timeSpan = new TimeSpan(0, intValue, 0);
                                totalSeconds = (int)timeSpan.TotalSeconds;
                                return true;
                            }
                        }
                        else if (3 == length || 4 == length)
                        {
                            // Three digits split 1+2 and four split 2+2. So "930" is 9:30 (34200
                            // seconds) and "1230" is 12:30 (45000 seconds), while "2460" fails the
                            // hour check.
                            int lastIndex = (3 == strIntValue.Length) ? 1 : 2;      //時間部の終了位置
                            int hour = int.Parse(strIntValue.Substring(0, lastIndex));
                            int min = int.Parse(strIntValue.Substring(lastIndex));

                            if (IsValidHours(hour) && IsValidMinutes(min))
                            {
                                var timeSpan = new TimeSpan(hour, min, 0);
                                totalSeconds = (int)timeSpan.TotalSeconds;
                                return true;
                            }
                        }
                    }
                }
            }

            // Five or more digits, out-of-range parts, unparsable text and empty text all end here
            // with zero and false.
            totalSeconds = 0;
            return false;
        }

        /// <summary>
        /// 有効な時数かどうかを取得します。
        /// </summary>
        /// <param name="hours">調べたい時数</param>
        /// <returns>有効な時数ならtrue、それ以外はfalse</returns>
        private static bool IsValidHours(int hours)
        {
            // The upper bound 24 is exclusive, so parsed text never goes past 23:59, even though
            // ConvertTo can print larger hours.
            return (0 <= hours && hours < 24);
        }

        /// <summary>
        /// 有効な分数かどうかを取得します。
        /// </summary>
        /// <param name="minutes">調べたい分数</param>
        /// <returns>有効な分数ならtrue、それ以外はfalse</returns>
        private static bool IsValidMinutes(int minutes)
        {
            return (0 <= minutes && minutes < 60);
        }
    }
}
