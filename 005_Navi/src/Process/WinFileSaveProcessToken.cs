/*
 * Two requests raised while saving: a confirmation dialog or a file save dialog.
 */
namespace Navi.Process
{
    internal enum WinFileSaveProcessToken
    {
        // 確認ダイアログの要求
        Confirm,
        // ファイル保存ダイアログの要求
        SaveFile,
    }
}
