using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>マーキングエネルギースレッショルド設定項目</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MarkingEnergyThresholdEnableType
    {
        /// <summary>チェックしない</summary>
        [LocalizedEnumDisplayName("RES_MarkingEnergyThresholdDisabledEnum")]
        Disabled,
        /// <summary>最大値</summary>
        [LocalizedEnumDisplayName("RES_MarkingEnergyThresholdMaxEnum")]
        Max,
        /// <summary>最小値</summary>
        [LocalizedEnumDisplayName("RES_MarkingEnergyThresholdMinEnum")]
        Min,
        /// <summary>最大値・最小値</summary>
        [LocalizedEnumDisplayName("RES_MarkingEnergyThresholdBothEnum")]
        Both,
    }
}
