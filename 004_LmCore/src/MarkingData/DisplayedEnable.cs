/*
 * An enable or disable choice where Enable is 0 and Disable is 1, so zero means enabled.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplayedEnable
    {
        [LocalizedEnumDisplayName("EnabledName")]
        Enable = 0,

        [LocalizedEnumDisplayName("DisabledName")]
        Disable = 1,
    }
}
