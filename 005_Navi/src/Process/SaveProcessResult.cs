namespace Navi.Process
{
    /// <summary>
    /// 保存プロセスの結果
    /// </summary>
    internal enum SaveProcessResult
    {
        // 完了
        Completed,
        // 保存しない
        NoSave,
        // 保存が不要
        Unnecessary,
        // キャンセル
        Cancel,
    }
}
