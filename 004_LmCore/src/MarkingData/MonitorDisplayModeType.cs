using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// モニタ画面の表示モード設定の状態を表現する値
    /// </summary>
    [TypeConverter(typeof(SortedEnumDisplayNameConverter))]
    public enum MonitorDisplayModeType : int
    {
        /// <summary>
        /// 通常サイズ
        /// </summary>
        [LocalizedEnumDisplayName("RES_MonitorDisplayModeTypeNormal", 0)]
        Normal,

        /// <summary>
        /// 拡大モード
        /// </summary>
        [LocalizedEnumDisplayName("RES_MonitorDisplayModeTypeEnlarge", 1)]
        Enlarge,

        /// <summary>Extended display.</summary>
        Extend,

        /// <summary>Dual screen.</summary>
        DualScreen,
    }
}
