using System;

namespace LmCore.LoggingData
{
    /// <summary>
    /// 通知ログエントリ.
    /// </summary>
    public class MoldNoticeLogRecord
    {
        // バージョン情報.
        public byte RecordVer { get; internal set; }

        // 機成情報.
        public byte UnitCombi { get; internal set; }

        // 日時情報.
        public DateTime Timestamp { get; internal set; }

        // 通知ログ情報(通知有無).
        public byte Valid { get; internal set; }

        // 通知ログ情報(通知の種類).
        public byte Type { get; internal set; }
      }
}
