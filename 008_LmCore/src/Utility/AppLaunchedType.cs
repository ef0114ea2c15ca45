namespace LmCore.Utility
{
    /// <summary>
    /// アプリケーション起動時の制御方法を表す列挙型です。
    /// </summary>
    public enum AppLaunchedType
    {
        /// <summary>
        /// 起動制御を行いません。
        /// </summary>
        None,
        /// <summary>
        /// 通常起動します。
        /// </summary>
        Normal,
        /// <summary>
        /// コマンドラインから起動します。
        /// </summary>
        Console,
        /// <summary>
        /// The program started its windows: the same as <see cref="Normal"/>.
        /// </summary>
        Gui = Normal
    }
}
