/*
 * Selects serial or terminal control, values 0 and 1; the terminal key is shared with
 * DisplayedRemoteSel.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplayedContolSel
    {
        [LocalizedEnumDisplayName("ControlSerialName")]
        Serial = 0,

        [LocalizedEnumDisplayName("ControlTerminalName")]
        Terminal = 1,
    }
}
