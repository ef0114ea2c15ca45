namespace LmCore.MarkingData
{
    /// <summary>順序が定義された項目の編集</summary>
    public interface IOrderedSetting
    {
        /// <summary>
        /// IDを設定します
        /// </summary>
        /// <value>インデックス</value>
        int OrderIndex { get; set; }
    }
}
