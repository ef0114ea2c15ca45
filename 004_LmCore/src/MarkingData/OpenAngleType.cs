using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>円弧の開き角度を表す値</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OpenAngleType : byte
    {
        /// <summary>
        /// 180度以下
        /// </summary>
        UNDER,
        /// <summary>
        /// 180度を超える
        /// </summary>
        OVER,
    }
}
