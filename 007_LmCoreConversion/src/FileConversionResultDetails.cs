namespace LmCore.Conversion
{
    /// <summary>
    /// ファイル変換で発生した結果の詳細を表します
    /// </summary>
    public enum FileConversionResultDetails
    {
        /// <summary>
        /// 特に詳細はありません。
        /// </summary>
        Nothing = 0,
    }
}
