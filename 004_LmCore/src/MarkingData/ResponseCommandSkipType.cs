using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>応答にコマンドを付加するかどうかを表す値</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ResponseCommandSkipType
    {
        /// <summary>
        /// ATTACH is zero, so an unset value includes the command in the response.
        /// </summary>
        [LocalizedEnumDisplayName("AttachCommand")]
        ATTACH,

        [LocalizedEnumDisplayName("NotAttachCommand")]
        SKIP,

        /// <summary>The command is transmitted with the response.</summary>
        Transmit,

        /// <summary>The command is passed through.</summary>
        PassThrough,

        /// <summary>Valid, written as 1.</summary>
        Valid,

        /// <summary>Invalid, written as 0.</summary>
        Invalid,
    }
}
