/*
 * Supplies the archive-file log provider through one shared factory instance. Create builds the
 * provider and sets both permission flags in the same expression.
 */
using System.Diagnostics;
using LmCore.LoggingData;
using LmCore.MarkingData;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// ログ情報作成クラス(アーカイブファイル用)工場
    /// </summary>
    internal class ArchivedLoggingDataProviderFactory
    {
        /// <summary>
        /// Lazily set by GetInstance and kept for the life of the process.
        /// </summary>
        private static ArchivedLoggingDataProviderFactory _instance;

        [DebuggerStepThrough]
        internal ArchivedLoggingDataProviderFactory()
        {
        }

        /// <summary>
        /// インスタンス獲得
        /// </summary>
        /// <returns>ファクトリインスタンス</returns>
        [DebuggerStepThrough]
        internal static ArchivedLoggingDataProviderFactory GetInstance()
        {
            // The first call creates the instance, and later calls return that same object.
            return _instance ?? (_instance = new ArchivedLoggingDataProviderFactory());
        }

        /// <summary>
        /// ログ情報作成クラスを作成
        /// </summary>
        /// <param name="pathList">作成・読出しを行うパス一覧の参照</param>
        /// <param name="sysReserve">システム予約設定の参照</param>
        /// <param name="backupInfo">バックアップ情報</param>
        /// <param name="allowNotice">通知情報取得可否</param>
        /// <param name="allowLaserInfo">機器情報取得可否</param>
        /// <returns>ログ情報作成クラス</returns>
        internal virtual ILoggingDataProvider Create(
            PackageFileList pathList,
            SystemReserveSetting sysReserve,
            BackupInfo backupInfo,
            bool allowNotice,
            bool allowLaserInfo
        )
        {
            // The flags are set by the object initializer right after construction. Create is
            // virtual, so a derived factory can return a different provider.
            return new ArchivedLoggingDataProvider(
                pathList,
                sysReserve,
                backupInfo
            ) {
                AllowNotice = allowNotice,
                AllowLaserInfo = allowLaserInfo
            };
        }
    }
}
