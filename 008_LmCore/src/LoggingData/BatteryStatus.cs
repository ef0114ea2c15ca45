using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// 時計用バッテリーの状態を表します。
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BatteryStatus
    {
        /// <summary>正常。</summary>
        [LocalizedEnumDisplayName("ClockBatteryNormal")]
        Normal = 0,
        /// <summary>交換が必要。</summary>
        [LocalizedEnumDisplayName("ClockBatteryReplacementRequired")]
        ReplacementRequired = 1,
        /// <summary>異常。</summary>
        [LocalizedEnumDisplayName("ClockBatteryError")]
        Error = 2,
    }
}
