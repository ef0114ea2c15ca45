using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// The values are explicit: 0 for command control and 1 for a code reader.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum RS232CPortUsePurpsoe
    {
        [LocalizedEnumDisplayName("ForCommandControlName")]
        FOR_COMMAND_CONTROL = 0,
        [LocalizedEnumDisplayName("ForCodeReaderName")]
        FOR_CODE_READER = 1,
        /// <summary>Checksum use (any marker code but 0).</summary>
        CheckSum = 2,
        /// <summary>LP commands, written as 0.</summary>
        LP = 3,
        /// <summary>PC server, written as 2.</summary>
        PC_SERVER = 4,
        /// <summary>Linking.</summary>
        Linking = 5,
        /// <summary>No use.</summary>
        None = 6,
    }
}
