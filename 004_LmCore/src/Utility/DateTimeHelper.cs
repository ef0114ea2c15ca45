using System;

namespace LmCore.Utility
{
    /// <summary>
    /// 装置の時刻表現(1970年1月1日からの現地時刻の秒数)と <see cref="DateTime"/> との変換を行います。
    /// </summary>
    /// <remarks>
    /// A seconds pair holds the time of day in seconds (first) and the day count since the epoch
    /// (second), so that seconds = day * 86400 + time.
    /// </remarks>
    public static class DateTimeHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
        private const uint SecondsPerDay = 24 * 60 * 60;

        /// <summary>
        /// UTC 時刻を、UTC からのオフセット(秒)の現地時刻に変換します。
        /// </summary>
        /// <param name="utc">UTC 時刻。</param>
        /// <param name="utcOffset">UTC からのオフセット(秒)。</param>
        /// <param name="asLocalKind">結果を <see cref="DateTimeKind.Local"/> とする場合は true。</param>
        public static DateTime ConvertToLocal(DateTime utc, int utcOffset, bool asLocalKind = true)
        {
            var local = utc.AddSeconds(utcOffset);
            return DateTime.SpecifyKind(local, asLocalKind ? DateTimeKind.Local : DateTimeKind.Unspecified);
        }

        /// <summary>
        /// UTC からのオフセット(秒)の現地時刻を UTC 時刻に変換します。
        /// </summary>
        public static DateTime ConvertToUtc(DateTime local, int utcOffset)
        {
            return DateTime.SpecifyKind(local.AddSeconds(-utcOffset), DateTimeKind.Utc);
        }

        /// <summary>
        /// 秒数を現地時刻に変換します。
        /// </summary>
        public static DateTime SecondsToLocalTime(uint seconds)
        {
            return DateTime.SpecifyKind(Epoch.AddSeconds(seconds), DateTimeKind.Local);
        }

        /// <summary>
        /// 時刻と日数の組を現地時刻に変換します。
        /// </summary>
        /// <param name="time">その日の 0 時からの秒数。</param>
        /// <param name="date">1970年1月1日からの日数。</param>
        public static DateTime SecondsToLocalTime(uint time, uint date)
        {
            return DateTime.SpecifyKind(Epoch.AddDays(date).AddSeconds(time), DateTimeKind.Local);
        }

        /// <summary>
        /// 時刻と日数の組を現地時刻に変換します。両方 0 の場合は null です。
        /// </summary>
        public static DateTime? SecondsToLocalTimeOrNull(uint time, uint date)
        {
            return (time == 0 && date == 0) ? (DateTime?)null : SecondsToLocalTime(time, date);
        }

        /// <summary>
        /// 現地時刻を秒数に変換します。
        /// </summary>
        public static long LocalTimeToSeconds(DateTime local)
        {
            return (long)(local - Epoch).TotalSeconds;
        }

        /// <summary>
        /// 現地時刻を、時刻(その日の秒数)と日数の組に変換します。
        /// </summary>
        public static Tuple<uint, uint> LocalTimeToSecondsPair(DateTime local)
        {
            var seconds = (ulong)LocalTimeToSeconds(local);
            return Tuple.Create((uint)(seconds % SecondsPerDay), (uint)(seconds / SecondsPerDay));
        }

        /// <summary>
        /// 秒未満の部分をミリ秒で返します。
        /// </summary>
        public static uint CalcSubsecFrom(DateTime dt)
        {
            return (uint)dt.Millisecond;
        }
    }
}
