/*
 * Terminal connection kinds; only IO carries a localized display name attribute, and Network has
 * none.
 */
using LmCore.Utility;

namespace Navi.ViewModels
{
    public enum TerminalConnectionType
    {
        [LocalizedEnumDisplayName("RES_IOName")]
        IO,

        Network,
    }
}
