/*
 * Names seven actions that can lead to a save confirmation; Unknown is the zero default value.
 */
namespace Navi.Process
{
    internal enum SaveConfirmRoutedAction
    {
        Unknown,
        ManuallyUpdateHostStatus,
        ForceUpdateHostStatus,
        SelectFile,
        ChangeConnection,
        IllegalDisconnect,
        PageTransition
    }
}
