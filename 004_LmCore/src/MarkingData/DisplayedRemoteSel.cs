/*
 * Selects Navi or terminal control, values 0 and 1; Terminal reuses the display key of
 * DisplayedContolSel.Terminal.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplayedRemoteSel
    {
        [LocalizedEnumDisplayName("ControlNaviName")]
        Navi = 0,

        [LocalizedEnumDisplayName("ControlTerminalName")]
        Terminal = 1,
    }
}
