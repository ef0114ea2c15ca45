using System;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// インテンシティ調整実施モード設定値.
    /// </summary>
    [Serializable]
    public class LaserAdjModeVal
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public LaserAdjModeVal()
        {
        }
    }
}
