/*
 * Chooses what a save confirmation covers: everything, or only the marking file.
 */
namespace Navi.Process
{
    internal enum SaveConfirmTarget
    {
        // すべて(マーキングファイル以外の情報を保存しない場合に推奨)
        All,
        // マーキングファイルのみ
        MarkingFileOnly,
    }
}
