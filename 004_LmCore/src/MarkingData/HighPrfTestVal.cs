using System;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 高繰返し時間劣化テスト値.
    /// </summary>
    [Serializable]
    public class HighPrfTestVal
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public HighPrfTestVal()
        {
        }
    }
}
