using System;
using System.Collections;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// LMDライブラリのコマンド履歴を扱うクラス
    /// </summary>
    [Serializable]
    public class CommandHistoryInfo : HistoryBase
    {
        /// <summary>
        /// コマンドの履歴情報
        /// </summary>
        private ArrayList histories;

        /// <summary>
        /// 指定された値を持つ LmCore.MarkerUnitInfo.CommandHistoryInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// GUIでは必要無いメソッド
        /// </remarks>
        [Obsolete("新たに生成不可")]
        public CommandHistoryInfo()
        {
            // Binary deserialization does not run this constructor, so histories then holds
            // exactly what the stream contained.
            this.histories = new ArrayList();
        }

        /// <summary>
        /// 上書き用に履歴情報を取得します。
        /// </summary>
        internal ArrayList Histories { get => this.histories; }
    }
}
