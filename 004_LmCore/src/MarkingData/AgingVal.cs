using System;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// エイジング値.
    /// </summary>
    [Serializable]
    public class AgingVal
    {
        /// <summary>
        /// 時間[分].
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int 時間 { get; set; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AgingVal()
        {
        }
    }
}
