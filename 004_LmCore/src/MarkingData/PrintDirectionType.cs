/*
 * Print direction, left or right, without display attributes. LEFT is 0, so it is the default.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PrintDirectionType
    {
        /// <summary>左方向刻印</summary>
        LEFT,

        /// <summary>右方向刻印</summary>
        RIGHT,
    }
}
