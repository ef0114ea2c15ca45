/*
 * Two requests the export can raise: a directory selection dialog or a busy state.
 */
namespace Navi.Process
{
    internal enum ServiceInfoExportProcessToken
    {
        // ディレクトリー選択ダイアログの要求
        SelectDir,
        // ビジー状態の要求
        Busy,
    }
}
