using System;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// LMDライブラリで管理しているコマンドの情報を扱うクラス
    /// </summary>
    [Serializable]
    public class CommandInfo
    {
        /// <summary>
        /// 受信したポート
        /// </summary>
        private int port;

        /// <summary>
        /// 方向
        /// </summary>
        private int direction;

        /// <summary>
        /// 元データの長さ
        /// </summary>
        private int originalDataLength;

        /// <summary>
        /// ヘッダの長さ
        /// </summary>
        private int headLength;

        /// <summary>
        /// ヘッダの断片化回数
        /// </summary>
        private int headFragment;

        /// <summary>
        /// テールの断片化回数
        /// </summary>
        private int tailFragment;

        /// <summary>
        /// ファイルNo.
        /// </summary>
        private int fileNo;

        /// <summary>
        /// エンコード
        /// </summary>
        private int encodingType;

        /// <summary>
        /// データ
        /// </summary>
        private byte[] data;

        /// <summary>
        /// 日付
        /// </summary>
        private DateTime date = DateTime.MinValue;

        /// <summary>
        /// 指定された値を持つ LmCore.MarkerUnitInfo.CommandInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// GUIでは必要無いメソッド
        /// </remarks>
        [Obsolete("新たに生成不可")]
        public CommandInfo()
        {
        }

        /// <summary>
        /// 上書き用に受信したポートを取得します。
        /// </summary>
        internal int Port { get => this.port; }

        /// <summary>
        /// 上書き用に方向の情報を取得します。
        /// </summary>
        internal int Direction { get => this.direction; }

        /// <summary>
        /// 上書き用に元データの長さを取得します。
        /// </summary>
        internal int OriginalDataLength { get => this.originalDataLength; }

        /// <summary>
        /// 上書き用にヘッダの長さの情報を取得します。
        /// </summary>
        internal int HeadLength { get => this.headLength; }

        /// <summary>
        /// 上書き用にヘッダの断片化回数の情報を取得します。
        /// </summary>
        internal int HeadFragment { get => this.headFragment; }

        /// <summary>
        /// 上書き用にテールの断片化回数の情報を取得します。
        /// </summary>
        internal int TailFragment { get => this.tailFragment; }

        /// <summary>
        /// 上書き用にエンコードの情報を取得します。
        /// </summary>
        internal int EncodingType { get => this.encodingType; }

        /// <summary>
        /// 上書き用に日付情報を取得します。
        /// </summary>
        internal DateTime Date { get => this.date; }

        /// <summary>
        /// 上書き用にファイルNo.の情報を取得します。
        /// </summary>
        internal int FileNo { get => this.fileNo; }

        /// <summary>
        /// 上書き用にデータを取得します。
        /// </summary>
        internal byte[] Data { get => this.data; }
    }
}
