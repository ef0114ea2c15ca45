using LmCore.Utility;
using ResourceKeys = LmData.Properties.Resources;
using System.ComponentModel;

namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// 出力モニタ補正のモードを表します。
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PowerCorrectionMode {

        /// <summary>
        /// 自動を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_AutoCorrection))]
        Auto,

        /// <summary>
        /// 手動を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_ManualCorrection))]
        Manual
    }
}
