using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// 非同期フルバックアップサービスのインターフェースを定義します。
    /// </summary>
    public interface IAsyncFullBackupService
    {
        /// <summary>フルバックアップを非同期で実行します。</summary>
        /// <param name="parameter">フルバックアップのパラメータ。</param>
        /// <returns>処理を実行するワーカー。</returns>
        WrappedBackgroundWorker ExecuteAsync(FullBackupParameter parameter);
    }
}
