using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// フルバックアップサービスのインターフェースを定義します。
    /// </summary>
    internal interface IFullBackupService
    {
        /// <summary>フルバックアップを実行します。</summary>
        /// <param name="parameter">フルバックアップのパラメータ。</param>
        /// <param name="cancelToken">キャンセルトークン。</param>
        /// <param name="progressReporter">進捗通知。</param>
        /// <returns>フルバックアップの結果。</returns>
        FullBackupResult Execute(FullBackupParameter parameter, CancellationTokenProxy cancelToken, BackupProgressReporter progressReporter);
    }
}
