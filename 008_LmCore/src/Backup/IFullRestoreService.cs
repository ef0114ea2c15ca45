using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// フル復元サービスのインターフェースを定義します。
    /// </summary>
    internal interface IFullRestoreService
    {
        /// <summary>復元用ファイルのスニペット部を読み込みます。</summary>
        /// <param name="parameter">読込処理のパラメータ。</param>
        /// <param name="cancelToken">キャンセルトークン。</param>
        /// <returns>読込結果。</returns>
        PrepareRestorationResult ReadSnippetData(PrepareRestorationParameter parameter, CancellationTokenProxy cancelToken);

        /// <summary>復元用ファイルのフルデータ部を読み込みます。</summary>
        /// <param name="parameter">読込処理のパラメータ。</param>
        /// <param name="cancelToken">キャンセルトークン。</param>
        /// <param name="progressReporter">進捗通知。</param>
        /// <returns>読込結果。</returns>
        PrepareRestorationResult ReadFullData(PrepareRestorationParameter parameter, CancellationTokenProxy cancelToken, BackupProgressReporter progressReporter);

        /// <summary>フル復元を実行します。</summary>
        /// <param name="parameter">フル復元のパラメータ。</param>
        /// <param name="cancelToken">キャンセルトークン。</param>
        /// <param name="progressReporter">進捗通知。</param>
        /// <returns>フル復元の結果。</returns>
        FullRestoreResult Execute(FullRestoreParameter parameter, CancellationTokenProxy cancelToken, BackupProgressReporter progressReporter);
    }
}
