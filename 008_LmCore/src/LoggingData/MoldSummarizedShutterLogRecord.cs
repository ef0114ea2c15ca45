using System;

namespace LmCore.LoggingData
{
    /// <summary>
    /// Shutter activity summed over one measurement period. The counts and times are ushort, so
    /// each holds at most 65535. For the ms times that is about 65 seconds.
    /// </summary>
    public class MoldSummarizedShutterLogRecord
    {
        // ログ種別.
        public byte UnitCombi { get; internal set; }

        // 計測期間: 開始日時.
        public DateTime StartDateTime { get; internal set; }

        // 計測期間: 終了日時.
        public DateTime EndDateTime { get; internal set; }

        // シャッター情報: 開閉回数.
        public ushort OpenCount { get; internal set; }

        // シャッター情報: 閉閉回数.
        public ushort CloseCount { get; internal set; }

        // シャッター情報: 開所要時間 ** ms 単位
        public ushort OpenTimeMin { get; internal set; }

        // シャッター情報: 開所要時間 ** ms 単位
        public ushort OpenTimeMax { get; internal set; }

        // シャッター情報: 開所要時間 ** ms 単位
        public ushort OpenTimeAve { get; internal set; }

        // シャッター情報: 閉所要時間 ** ms 単位
        public ushort CloseTimeMin { get; internal set; }

        // シャッター情報: 閉所要時間 ** ms 単位
        public ushort CloseTimeMax { get; internal set; }

        // シャッター情報: 閉所要時間 ** ms 単位
        public ushort CloseTimeAve { get; internal set; }
    }
}
