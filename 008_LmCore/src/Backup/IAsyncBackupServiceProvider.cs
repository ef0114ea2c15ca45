namespace LmCore.Backup
{
    /// <summary>
    /// 非同期バックアップサービスのプロバイダが実装するインターフェースを定義します。
    /// </summary>
    public interface IAsyncBackupServiceProvider
    {
        /// <summary>非同期フルバックアップサービスのインスタンスを取得します。</summary>
        /// <returns>非同期フルバックアップサービスのインスタンス。</returns>
        IAsyncFullBackupService CreateBackupService();

        /// <summary>非同期フル復元サービスのインスタンスを取得します。</summary>
        /// <returns>非同期フル復元サービスのインスタンス。</returns>
        IAsyncFullRestoreService CreateRestoreService();
    }
}
