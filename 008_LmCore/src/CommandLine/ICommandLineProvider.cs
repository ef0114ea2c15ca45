namespace LmCore.CommandLine
{
    /// <summary>
    /// 管理者用ソフトの拡張コマンドライン、および技術者コマンドラインの処理プロバイダが実装するインターフェースを定義します。
    /// </summary>
    public interface ICommandLineProvider
    {
        /// <summary>
        /// コンソールモードにするかどうか判定します。
        /// </summary>
        /// <param name="option">コマンドラインオプション。</param>
        /// <returns>コンソールモードにする場合はtrue、そうでない場合はfalseを返します。</returns>
        bool IsNeedConsoleMode(CommandLineOption option);

        /// <summary>
        /// コンソールモードで処理を開始します。
        /// </summary>
        /// <param name="option">コマンドラインオプション。</param>
        void RunConsoleMode(CommandLineOption option);
    }
}
