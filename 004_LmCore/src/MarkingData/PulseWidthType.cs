using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 最大最小パルス幅プロパティ値
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PulseWidthType : byte
    {
        /// <summary>
        /// 最小パルス幅
        /// </summary>
        MIN,

        /// <summary>
        /// 中間値（最小値と最大値の中間値）
        /// </summary>
        MID,

        /// <summary>
        /// 最大パルス幅
        /// </summary>
        MAX,
    }
}
