/*
 * An on or off setting where On is 0 and Off is 1, shown through the RES_SettingEnable and
 * RES_SettingDisable keys.
 */
using LmCore;
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplayedTurnOnOff
    {
        [LocalizedEnumDisplayName("RES_SettingEnable")]
        On = 0,

        [LocalizedEnumDisplayName("RES_SettingDisable")]
        Off = 1,
    }
}
