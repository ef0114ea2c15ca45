/*
 * ATTACH, which is 0, adds the command to responses and SKIP omits it. Both carry localized names.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>応答にコマンドを付加するかどうかを表す値</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ResponseCommandSkipType
    {
        [LocalizedEnumDisplayName("AttachCommand")]
        ATTACH,

        [LocalizedEnumDisplayName("NotAttachCommand")]
        SKIP,
    }
}
