/*
 * Selects how an external offset is taken, as a byte: not used, the low 10, 8 or 4 bits, or serial
 * data.
 */
using System.ComponentModel;
using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the external offset mode.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ExternalOffsetUsage : byte
    {
        [LocalizedEnumDisplayName("ExternOffsetNotUsedName")]
        NO_USED = 0x00,

        [LocalizedEnumDisplayName("ExternOffsetLow10Name")]
        LOW10BIT = 0x01,

        [LocalizedEnumDisplayName("ExternOffsetLow8Name")]
        LOW8BIT = 0x02,

        [LocalizedEnumDisplayName("ExternOffsetLow4Name")]
        LOW4BIT = 0x03,

        /// <summary>
        /// SERIAL_DATA, value 4, is the only member tied to a function-limit key, FLK_SERIALDATA.
        /// </summary>
        [LocalizedEnumDisplayName("ExternOffsetSerialName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_SERIALDATA)]
        SERIAL_DATA = 0x04,
    }
}
