using System;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// マーキング開始時テスト値.
    /// </summary>
    [Serializable]
    public class StartUpTestVal
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public StartUpTestVal()
        {
        }
    }
}
