using System;

namespace LmCore.LoggingData
{
    /// <summary>
    /// エラーログ(システム)エントリ.
    /// </summary>
    public class MoldErrorLogRecord
    {
        // バージョン情報.
        public byte RecordVer { get; internal set; }

        // 機成情報.
        public byte UnitCombi { get; internal set; }

        // 日時情報.
        public DateTime Timestamp { get; internal set; }

        // エラーログ情報(エラーコード).
        public short Code { get; internal set; }

        // エラーログ情報(サブエラーコード).
        public short SubCode { get; internal set; }

        // エラーログ情報(エラー種別).
        public byte Type { get; internal set; }

        // 発生時刻情報(ファイル番号).
        public short FileNo { get; internal set; }
    }
}
