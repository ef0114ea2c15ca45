using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// 測定モードを表します。
    /// </summary>
    internal enum LaserPowerCheckMode
    {
        /// <summary>
        /// パワー測定モード。
        /// </summary>
        [LocalizedEnumDisplayName("RES_PowMeasModeMeas")]
        Meas,
        /// <summary>
        /// 自動パワー収束補正モード。
        /// </summary>
        [LocalizedEnumDisplayName("RES_PowMeasModeAutoCorr")]
        AutoCorr,
        /// <summary>
        /// 任意パワー補正モード。
        /// </summary>
        [LocalizedEnumDisplayName("RES_PowMeasModeManualCorr")]
        ManualCorr,
    }
}
