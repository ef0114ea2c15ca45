/*
 * Three requests the backup process can raise: a confirmation dialog, a busy state, or opening a
 * file.
 */
namespace Navi.Process
{
    internal enum SystemBackupProcessToken
    {
        // 確認ダイアログの要求
        Confirm,
        // ビジー状態の要求
        Busy,
        // ファイルを開く
        OpenFile,
    }
}
