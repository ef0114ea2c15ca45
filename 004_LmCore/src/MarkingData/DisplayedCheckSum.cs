/*
 * Offers enable or disable for a checksum, where Enable is 0 and Disable is 1.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplayedCheckSum
    {
        [LocalizedEnumDisplayName("CheckSumEnableName")]
        Enable = 0,

        [LocalizedEnumDisplayName("CheckSumDisableName")]
        Disable = 1,
    }
}
