namespace LmCore
{
    /// <summary>
    /// ファイル操作の種別を表します。
    /// </summary>
    public enum FileActionType
    {
        /// <summary>追加。</summary>
        ADD = 0,
        /// <summary>削除。</summary>
        REMOVE = 1,
        /// <summary>更新。</summary>
        UPDATE = 2,
        /// <summary>リセット。</summary>
        RESET = 3,
        /// <summary>名前変更。</summary>
        RENAME = 4,
        /// <summary>Export (the file's own information only changed its name).</summary>
        Export = 5,
        /// <summary>No change.</summary>
        NoChange = 6,
        /// <summary>Read from the device.</summary>
        Read = 7,
    }
}
