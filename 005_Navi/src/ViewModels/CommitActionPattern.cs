namespace Navi.ViewModels
{
    /// <summary>
    /// 設定の確定操作のタイプ
    /// </summary>
    public enum CommitActionPattern
    {
        /// <summary>
        /// 「OK」「キャンセル」を用いて確定操作
        /// </summary>
        OkCancel = 0,
        /// <summary>
        /// 「保存」「閉じる」を用いて確定操作
        /// </summary>
        ApplyClose = 1,
    }
}
