using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// 非同期フル復元サービスのインターフェースを定義します。
    /// </summary>
    public interface IAsyncFullRestoreService
    {
        /// <summary>復元用ファイルのスニペット部を非同期で読み込みます。</summary>
        /// <param name="parameter">読込処理のパラメータ。</param>
        /// <returns>処理を実行するワーカー。</returns>
        WrappedBackgroundWorker ReadSnippetDataAsync(PrepareRestorationParameter parameter);

        /// <summary>復元用ファイルのフルデータ部を非同期で読み込みます。</summary>
        /// <param name="parameter">読込処理のパラメータ。</param>
        /// <returns>処理を実行するワーカー。</returns>
        WrappedBackgroundWorker ReadFullDataAsync(PrepareRestorationParameter parameter);

        /// <summary>フル復元を非同期で実行します。</summary>
        /// <param name="parameter">フル復元のパラメータ。</param>
        /// <returns>処理を実行するワーカー。</returns>
        WrappedBackgroundWorker ExecuteAsync(FullRestoreParameter parameter);
    }
}
