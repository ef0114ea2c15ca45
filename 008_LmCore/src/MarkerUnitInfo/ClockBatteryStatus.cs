using LmCore.Utility;
using System;
namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// 時計用バッテリーの状態を表します。
    /// </summary>
    [Serializable]
    public enum ClockBatteryStatus {

        /// <summary>
        /// 正常状態を表します。
        /// </summary>
        Normal,

        /// <summary>
        /// 交換が必要な状態を表します。
        /// </summary>
        ReplacementRequired,

        /// <summary>
        /// 要因不明のエラー状態を表します。
        /// </summary>
        Error
    }
}
