/*
 * Two requests the save process can raise: a confirmation dialog or a busy state.
 */
namespace Navi.Process
{
    internal enum SaveProcessToken
    {
        // 確認ダイアログの要求
        Confirm,
        // ビジー状態の要求
        Busy
    }
}
