using System;
using LmCore.Utility;
using LmData.Properties;
using System.Runtime.CompilerServices;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 電流値調整値.
    /// </summary>
    [Serializable]
    public class CurrentValADJVal
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public CurrentValADJVal()
        {
        }
    }
}
