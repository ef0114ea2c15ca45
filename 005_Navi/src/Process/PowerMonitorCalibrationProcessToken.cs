/*
 * Lists the single request this process can raise, Confirm, which asks for a confirmation dialog.
 */
namespace Navi.Process
{
    internal enum PowerMonitorCalibrationProcessToken
    {
        // 確認ダイアログの要求
        Confirm
    }
}
