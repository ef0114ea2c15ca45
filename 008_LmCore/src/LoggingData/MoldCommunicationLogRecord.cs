using System;
using LmCore.MarkingData;

namespace LmCore.LoggingData
{
    /// <summary>
    /// 通信ログレコード.
    /// </summary>
    public class MoldCommunicationLogRecord
    {
        // バージョン情報.
        public byte RecordVer { get; internal set; }

        // 通信情報(時刻).
        public DateTime Timestamp { get; internal set; }

        // 通信情報(ポート).
        public byte Port { get; internal set; }

        // 通信情報(方向).
        public byte Direction { get; internal set; }

        // 通信情報(ファイルNo).
        public short FileNo { get; internal set; }

        // 通信内容.
        public byte[] Data { get; internal set; }

        /// <summary>
        /// 通信情報(コマンドエンコード情報).
        /// </summary>
        internal CommandEncodingOptions Encoding { get; set; }

        /// <summary>
        /// 通信情報(ボディ長).
        /// <para>
        /// 更新系は必ず 0 が設定される.<br />
        /// 取得系の場合はマップセット後の長さまたは長さ不定の場合は 0 が設定される.
        /// </para>
        /// </summary>
        internal ushort DataLength { get; set; }

        /// <summary>
        /// コマンドヘッダ長さ.
        /// </summary>
        internal byte HeadLength { get; set; }

        /// <summary>
        /// 通信内容ヘッダバイナリ長さ.
        /// </summary>
        internal byte HeadFragment { get; set; }

        /// <summary>
        /// 通信内容フッタバイナリ長さ.
        /// </summary>
        internal byte TailFragment { get; set; }
    }
}
