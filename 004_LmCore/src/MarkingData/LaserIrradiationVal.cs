using System;
using LmCore.Utility;
using LmData.Properties;
using System.Runtime.CompilerServices;

namespace LmCore.MarkingData
{
    /// <summary>
    /// レーザ照射値.
    /// </summary>
    [Serializable]
    public class LaserIrradiationVal
    {
        /// <summary>
        /// 電源設定値.
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int Power { get; set; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public LaserIrradiationVal()
        {
        }
    }
}
