/*
 * Holds the backup info, package file list and system reserve settings read for an export. The
 * fields are filled through setters and read through virtual getters. Each field starts as null,
 * so a getter returns null until its setter runs. InvalidData is null, so a reader that returns it
 * makes the base ReadExportingData throw E2501.
 */
using LmCore.MarkingData;

namespace LmCore.Packaging
{
    /// <summary>
    /// バックアップ本体ファイルから取得した出力用のファイル情報を持つクラス。
    /// </summary>
    internal class ArchivedFileExportingData
    {
        /// <summary>
        /// 無効なデータを意味するオブジェクト
        /// </summary>
        internal static readonly ArchivedFileExportingData InvalidData = default;

        // バックアップ情報
        private BackupInfo _backupInfo = default;
        // ファイルリスト
        private PackageFileList _packageFileList = default;
        // システム予約情報
        private SystemReserveSetting _sysReserve = default;

        // バックアップ情報を取得する
        internal virtual BackupInfo GetBackupInfo()
        {
            return _backupInfo;
        }

        // バックアップ情報を設定する
        internal void SetBackupInfo(BackupInfo info)
        {
            _backupInfo = info;
        }

        // ファイルリストを取得する
        internal virtual PackageFileList GetPackageFileList()
        {
            return _packageFileList;
        }

        // ファイルリストを設定する
        internal void SetPackageFileList(PackageFileList list)
        {
            _packageFileList = list;
        }

        // システム予約情報を取得する
        internal virtual SystemReserveSetting GetSystemReserve()
        {
            return _sysReserve;
        }

        // システム予約情報を設定する
        internal void SetSystemReserve(SystemReserveSetting sysReserve)
        {
            _sysReserve = sysReserve;
        }
    }
}
