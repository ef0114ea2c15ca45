namespace LmCore.Utility
{
    /// <summary>
    /// カウンタ現在値の同期モードを表す列挙体です。
    /// </summary>
    public enum CounterCurrentValueSyncMode
    {
        /// <summary>
        /// 同期を行いません。
        /// </summary>
        None = 0,

        /// <summary>
        /// マークファイルだけを同期の対象とします。
        /// </summary>
        MarkFileOnly,

        /// <summary>
        /// Rootファイルだけを同期の対象とします。
        /// </summary>
        RootFileOnly,

        /// <summary>
        /// マークファイルとRootファイルの両方を同期の対象とします。
        /// </summary>
        Both,
    }
}
