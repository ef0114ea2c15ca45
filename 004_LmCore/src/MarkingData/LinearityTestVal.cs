using System;
using LmCore.Utility;
using LmCore.MarkingData;

namespace LmCore.MarkingData
{
    /// <summary>
    /// リニアリティテスト.
    /// </summary>
    [Serializable]
    public class LinearityTestVal
    {
        /// <summary>
        /// OnTime[msec].
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int OnTime { get; set; }

        /// <summary>
        /// OffTime[msec].
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int OffTime { get; set; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public LinearityTestVal()
        {
        }
    }
}
