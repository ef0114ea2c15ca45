using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the encoder signal mode.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum EncoderSignalOptions : byte
    {
        /// <summary>
        /// INTERNAL is 0 and so the default; EXTERNAL is 1 and AUTO 2.
        /// </summary>
        [LocalizedEnumDisplayName("EncoderSignalInternal")]
        INTERNAL = 0x00,

        [LocalizedEnumDisplayName("EncoderSignalExternal")]
        EXTERNAL = 1,

        [LocalizedEnumDisplayName("EncoderSignalAuto")]
        AUTO = 0x02,
    }
}
