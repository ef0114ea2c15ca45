using LmCore.Utility;
using ResourceKeys = LmData.Properties.Resources;
using System.ComponentModel;

namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// 出力場合わせ/較正の開始時に使用する基準出力の設定タイプを表します。
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PowerMeasureType {

        /// <summary>
        /// 本体内の推奨値を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_RecommendedValue))]
        Recommend,

        /// <summary>
        /// 作業者が指定した値を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_CustomizedValue))]
        Customize,
    }
}
