/*
 * Records one shutter open or close event: the unit combination byte, when it happened, the action
 * byte and how long it took.
 */
using System;

namespace LmCore.LoggingData
{
    public class MoldShutterLogRecord
    {
        // ログ種別.
        public byte UnitCombi { get; internal set; }

        // 日時情報.
        public DateTime Timestamp { get; internal set; }

        // シャッター開/閉.
        public byte Action { get; internal set; }

        // シャッタ開/閉にかかった時間.
        public ushort ConsumedTime { get; internal set; }
    }
}
