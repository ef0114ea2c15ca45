using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>レーザーStop２でのレーザーシャッター状態</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum LaserStop2ActionKind
    {
        /// <summary>
        /// レーザーシャッターを閉じて、レーザー発光を停止する。
        /// </summary>
        [ LocalizedEnumDisplayName("LaserStop2") ]
        LASER_STOP2,
        /// <summary>
        /// レーザーシャッターを開いて、レーザー発光を継続する。
        /// </summary>
        [ LocalizedEnumDisplayName("LaserStop1") ]
        LASER_STOP1,
    }

}
