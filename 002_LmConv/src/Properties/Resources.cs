namespace LmConv.Properties
{
    /// <summary>
    /// LmConv の読み込み処理が返すメッセージです。
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// ファイルが途中で切れている（要素がファイル末尾を越える）場合のメッセージです。
        /// </summary>
        internal const string MarkFileTruncated = "The file ends before the elements its entries list.";
    }
}
