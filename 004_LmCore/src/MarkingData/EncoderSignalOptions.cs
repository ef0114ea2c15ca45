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

        /// <summary>No detection (marker code 0).</summary>
        NoDetection = 0x3,

        /// <summary>Detection of the mono signal (marker code 1).</summary>
        DetectionOfTheMonoSignal = 0x4,

        /// <summary>Differential signal detection (marker code 2).</summary>
        DifferentialSignalDetection = 0x5,

        /// <summary>Encoder disabled.</summary>
        Disable = 0x6,

        /// <summary>One encoder signal.</summary>
        One = 0x7,

        /// <summary>Two encoder signals.</summary>
        Two = 0x8,
    }
}
