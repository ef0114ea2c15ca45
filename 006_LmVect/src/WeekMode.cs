namespace LmVect
{
    /// <summary>
    /// VecLib の週の開始曜日（VecLib_SetWeekMode の first_day_mode）。
    /// </summary>
    internal enum WeekStartDay : int
    {
        /// <summary>日曜日始まり</summary>
        Sunday = 0,
        /// <summary>月曜日始まり</summary>
        Monday = 1,
    }

    /// <summary>
    /// VecLib の第1週の決め方（VecLib_SetWeekMode の first_week_mode）。
    /// </summary>
    internal enum FirstWeek : int
    {
        /// <summary>1月1日を含む週が第1週</summary>
        January1 = 0,
        /// <summary>最初の木曜日を含む週が第1週（ISO 8601）</summary>
        FirstThursday = 1,
    }
}
