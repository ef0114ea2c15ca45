using LmCore.Utility;
using ResourceKeys = LmData.Properties.Resources;

namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// 加工エネルギー良否判定の結果種別を表します。
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MarkingEnergyJudgmentType {

        /// <summary>
        /// 未測定を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.UnInputDataDispText))]
        NoMeasure,

        /// <summary>
        /// 良判定を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_ValidEnergy))]
        WithinRange,

        /// <summary>
        /// 不良判定を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_InvalidEnergy))]
        OutOfRange,

        /// <summary>
        /// 未判定を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.UnInputDataDispText))]
        NoJudgement,

        /// <summary>
        /// 予期しない結果を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.UnInputDataDispText))]
        NG
    }
}
