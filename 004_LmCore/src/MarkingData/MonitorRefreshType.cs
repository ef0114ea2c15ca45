/*
 * Monitor refresh modes. Manual and Auto carry localized names with sort numbers 0 and 1, and
 * Vertical and Horizontal carry none.
 */
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// マーキング状態の監視モード設定の状態を表現する値2
    /// </summary>
    [TypeConverter(typeof(SortedEnumDisplayNameConverter))]
    public enum MonitorRefreshType : int
    {
        [LocalizedEnumDisplayName("RES_MonitorRefreshTypeManualName", 0)]
        Manual,
        [LocalizedEnumDisplayName("RES_MonitorRefreshTypeAutoName", 1)]
        Auto,
        /// <summary>Vertical.</summary>
        Vertical,
        /// <summary>Horizontal.</summary>
        Horizontal,
    }
}
