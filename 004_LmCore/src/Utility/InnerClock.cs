/*
 * Process-wide clock with two readable instants, a current date and a marking date, each either an
 * assigned override or the computer's local time. When UtcOffset has a value it takes precedence:
 * both getters return the present UTC time converted through DateTimeHelper and ignore any
 * assigned value. Reads and writes of the two override fields share one lock, while UtcOffset is
 * an unlocked auto-property. ToUseComputerDate clears both overrides.
 */
using System;


namespace LmCore.Utility
{
    /// <summary>
    /// 装置内部時計を表すクラスです。
    /// </summary>
    public static class InnerClock
    {
        static readonly object g_ObjectLock = new object();
        private static DateTime? currentDate = null;
        private static DateTime? markingDate = null;

        /// <summary>
        /// 現在日付を取得もしくは設定します。
        /// </summary>
        public static DateTime CurrentDate
        {
            get
            {
                lock (g_ObjectLock)
                {
                    // With an offset set, an assigned CurrentDate is kept but not returned until
                    // UtcOffset returns to null.
                    if (UtcOffset.HasValue)
                        return DateTimeHelper.ConvertToLocal(DateTime.UtcNow, UtcOffset.Value, false);
                    else
                        return currentDate ?? DateTime.Now;
                }
            }
            set
            {
                lock (g_ObjectLock)
                    currentDate = value;
            }
        }
        /// <summary>
        /// マーキング日付を取得もしくは設定する。
        /// </summary>
        public static DateTime MarkingDate
        {
            get 
            {
                lock (g_ObjectLock)
                {
                    if (UtcOffset.HasValue)
                        return DateTimeHelper.ConvertToLocal(DateTime.UtcNow, UtcOffset.Value, false);
                    else
                        return markingDate ?? DateTime.Now;
                }
                
            }
            set 
            {
                lock (g_ObjectLock)
                    markingDate = value;
            }
        }

        /// <summary>
        /// コンピュータの時刻のオフセットを表す値を取得もしくは設定します。
        /// </summary>
        public static int? UtcOffset { get; set; }

        /// <summary>
        /// コンピュータの時刻にリセットします
        /// </summary>
        internal static void ToUseComputerDate()
        {
            // Clearing both under the lock makes both getters fall back to DateTime.Now together
            // when no offset is set.
            lock (g_ObjectLock)
            {
                currentDate = null;
                markingDate = null;
            }
        }
    }
}
