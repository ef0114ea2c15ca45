/*
 * A do or don't choice in which Not is 0 and Do is 1, each with a display-name key.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplayedDoNot
    {
        [LocalizedEnumDisplayName("DoesnotName")]
        Not = 0x00,

        [LocalizedEnumDisplayName("DoName")]
        Do = 0x01,
    }
}
