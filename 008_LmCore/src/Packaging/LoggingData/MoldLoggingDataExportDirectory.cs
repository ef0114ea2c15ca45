/*
 * Moves a finished export from a working directory into a new subdirectory under a chosen parent,
 * and remembers that parent in the settings service for next time. The constructor fixes the
 * subdirectory name from the export result. CopyTempDirectoryFiles then checks permission,
 * resolves the final name, creates the directory and copies the working files into it, throwing
 * SaveException if a step fails. The static helpers open the resulting folder and read or store
 * the last chosen parent directory.
 */
using System.IO;
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// Logging Data 出力ディレクトリクラス
    /// </summary>
    public class MoldLoggingDataExportDirectory
    {
        #region private fields

        /// <summary>
        /// 作業用のディレクトリパス
        /// </summary>
        private readonly string _workingDir;

        /// <summary>
        /// 出力サブディレクトリ名
        /// </summary>
        private readonly string _subDirNameCandidate;

        #endregion

        #region constructors

        /// <summary>
        /// 親ディレクトリを指定してインスタンスを初期化する
        /// </summary>
        /// <param name="workingDir">作業用ディレクトリのパス</param>
        /// <param name="result">出力結果情報</param>
        /// <remarks>ディレクトリ名生成</remarks>
        public MoldLoggingDataExportDirectory(string workingDir, MoldLoggingDataExportResult result)
        {
            this._workingDir = workingDir;
            // A null result is replaced by an empty one, so a name is still built, from empty
            // parts.
            this._subDirNameCandidate = BuildSubDirectoryName(result ?? new MoldLoggingDataExportResult());
        }

        #endregion

        #region public members

        /// <summary>
        /// 作業用ディレクトリに保存された一時ファイルを、出力サブディレクトリにコピーする
        /// </summary>
        /// <param name="parentDir">親ディレクトリのパス</param>
        /// <returns>出力サブディレクトリのパス</returns>
        public virtual string CopyTempDirectoryFiles(string parentDir)
        {
            // 親ディレクトリ書き込み権限チェック
            if (!WinFileSystemHelper.HasWriteDirectoryPermission(parentDir))
            {
                // This is checked before anything is created, so a parent without write permission
                // leaves no directory behind.
                throw new SaveException(SaveFailureReason.InvalidWritePermission, "", "");
            }

            // The candidate name is resolved against the parent, and the returned value is used as
            // the full directory path from here on.
            var dirName = WinFilePath.ResolveSubDirectoryName(parentDir, this._subDirNameCandidate);

            // creating new output directory failed because of lots of SubDirs
            if (string.IsNullOrEmpty(dirName))
            {
                throw new SaveException(SaveFailureReason.InvalidPath, "", "");
            }

            // create the output directory
            if (!WinFileSystemHelper.TryCreateDirectory(dirName))
            {
                // A failed creation is reported as a write-permission failure, the same reason as
                // the earlier check.
                throw new SaveException(SaveFailureReason.InvalidWritePermission, "", "");
            }

            // copy all file inside working directory
            var dir = new DirectoryInfo(this._workingDir);
            // GetFiles without options lists only the top level, so subdirectories of the working
            // directory are not copied.
            var files = dir.GetFiles();

            foreach (var file in files)
            {
                var srcFile = file.FullName;
                var dstFile = Path.Combine(dirName, file.Name);

                // Each file keeps its name in the new directory.
                SaveHelper.CopySavedFileToLocalFile(srcFile, dstFile);
            }

            // Returns the created directory path, which a caller can pass to OpenOutputDirectory.
            return dirName;
        }

        /// <summary>
        /// 出力サブディレクトリの名前を決める
        /// </summary>
        /// <param name="result">出力結果情報</param>
        /// <returns>生成した出力サブディレクトリの名前</returns>
        private static string BuildSubDirectoryName(MoldLoggingDataExportResult result)
        {
            var modelName = result.ModelName ?? string.Empty;
            var serialNumber = result.SerialNumber ?? string.Empty;
            // The logging start date, when present, is formatted as year, month and day digits;
            // otherwise that part is empty.
            var extractionDate = result.LoggingStartedDate?.ToString("yyyyMMdd") ?? string.Empty;

            // The parts are joined with underscores even when empty. Example: model M1, serial S9
            // and no start date give M1_S9_, and a default result gives __.
            return $"{modelName}_{serialNumber}_{extractionDate}";
        }

        #endregion

        #region static members

        /// <summary>
        /// 指定したパスのフォルダをフォルダビューで開く。
        /// </summary>
        /// <param name="path">フォルダを指定する path 情報</param>
        public static void OpenOutputDirectory(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // try open output directory view
            try
            {
                // The Process returned by Start, possibly null, is disposed at once. Any exception
                // is swallowed, so a failure to open the folder never interrupts the caller.
                using (System.Diagnostics.Process.Start(path))
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// LmData.Properties から前回利用したパスを取得します。
        /// </summary>
        /// <returns>前回利用したパス</returns>
        public static string GetLastSelectedParentDirectory()
        {
            var services = ServiceLocator.Instance;

            // Without a registered settings service there is no stored path, and an empty string
            // is returned.
            if (!services.IsRegistered<ISettingsService>())
            {
                return string.Empty;
            }

            var settingsService = services.GetService<ISettingsService>();

            var lastSelectedPath = settingsService.LastSelectedDirectoryPath;

            // A stored path that no longer exists is treated as unset, so callers never receive a
            // missing directory.
            if (string.IsNullOrEmpty(lastSelectedPath) || !Directory.Exists(lastSelectedPath))
            {
                return string.Empty;
            }

            return lastSelectedPath;
        }

        /// <summary>
        /// LmData.Properties へ選択したパスを保存します。
        /// </summary>
        /// <param name="path">保存するパス</param>
        public static void SaveLastSelectedParentDirectory(string path)
        {
            var services = ServiceLocator.Instance;

            // Saving is silently skipped when no settings service is registered.
            if (!services.IsRegistered<ISettingsService>())
            {
                return;
            }

            var settingsService = services.GetService<ISettingsService>();

            settingsService.LastSelectedDirectoryPath = path;
            // The path is stored as given, with no existence check, and Save persists it;
            // GetLastSelectedParentDirectory filters it on the next read.
            settingsService.Save();
        }

        #endregion
    }
}
