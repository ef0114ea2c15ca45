using System;
using System.Collections.Generic;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// LMDライブラリのエラー履歴を扱うクラス
    /// </summary>
    [Serializable]
    public class ErrHistoryInfo : HistoryBase
    {
        /// <summary>
        /// エラーの履歴情報
        /// </summary>
        private List<ErrInfo> histories;

        /// <summary>
        /// 指定された値を持つ LmCore.MarkerUnitInfo.ErrHistoryInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// GUIでは必要無いメソッド
        /// </remarks>
        [Obsolete("新たに生成不可")]
        public ErrHistoryInfo()
        {
            // Binary deserialization does not run this constructor, so histories then holds
            // exactly what the stream contained.
            this.histories = new List<ErrInfo>();
        }

        /// <summary>
        /// 上書き用に履歴情報を取得します。
        /// </summary>
        internal List<ErrInfo> Histories { get => this.histories; }
    }
}
