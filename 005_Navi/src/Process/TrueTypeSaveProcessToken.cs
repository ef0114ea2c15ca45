/*
 * Two requests raised while saving: a confirmation dialog or a rename dialog.
 */
namespace Navi.Process
{
    internal enum TrueTypeSaveProcessToken
    {
        // 確認ダイアログの要求
        Confirm,
        // リネームダイアログの要求
        Rename,
    }
}
