using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// ランク設定設定指定の値
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum RankIDType : byte
    {
        /// <summary>
        /// ０番目のランクID
        /// </summary>
        [LocalizedEnumDisplayName("Zero")]
        FIRST,

        /// <summary>
        /// １番目のランクID
        /// </summary>
        [LocalizedEnumDisplayName("One")]
        SECOND,

        /// <summary>
        /// ２番目のランクID
        /// </summary>
        [LocalizedEnumDisplayName("Two")]
        THIRD,

        /// <summary>
        /// ３番目のランクID
        /// </summary>
        [LocalizedEnumDisplayName("Three")]
        FOURTH,

        /// <summary>No rank.</summary>
        None,

        /// <summary>Specified rank.</summary>
        SpecifiedRank,
    };
}
