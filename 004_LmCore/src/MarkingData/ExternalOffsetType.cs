/*
 * Mirrors the first four members of ExternalOffsetUsage, with the same byte values and
 * display-name keys, but has no SERIAL_DATA member.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// シリアルデータの選択専用のExternalOffsetType
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ExternalOffsetType : byte
    {
        /// <summary>
        /// NO_USED is 0; the LOW values 1 to 3 run from 10 down to 4 bits.
        /// </summary>
        [LocalizedEnumDisplayName("ExternOffsetNotUsedName")]
        NO_USED = 0x00,

        [LocalizedEnumDisplayName("ExternOffsetLow10Name")]
        LOW10BIT = 0x01,

        [LocalizedEnumDisplayName("ExternOffsetLow8Name")]
        LOW8BIT = 0x02,

        [LocalizedEnumDisplayName("ExternOffsetLow4Name")]
        LOW4BIT = 0x03,
    }
}
