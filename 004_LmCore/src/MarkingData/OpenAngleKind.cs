/*
 * Selects whether an arc opens at most 180 degrees or beyond, with localized names. OpenAngleType
 * holds the same split as bytes.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OpenAngleKind
    {
        /// <summary>
        /// 180度以下
        /// </summary>
        [LocalizedEnumDisplayName("RES_Under180degName")]
        Under180deg,
        /// <summary>
        /// 180度を超える
        /// </summary>
        [LocalizedEnumDisplayName("RES_Over180degName")]
        Over180deg,
    }
}
