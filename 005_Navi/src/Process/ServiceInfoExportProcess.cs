/*
 * Exports the selected host's maintenance logging data into a folder that the user picks. The flow
 * is: choose a parent folder (pre-filled with the last one used), check write permission, export
 * into a new temporary folder during a long operation that shows a busy message, and then copy the
 * temporary files into the chosen folder, retrying when the drive is full. On success the chosen
 * folder is saved for next time and the output folder is opened. Once the export stage is entered,
 * the temporary folder is deleted whether the export succeeds, is cancelled or throws.
 */
using System;

using LmCore;
using LmCore.Packaging.LoggingData;
using LmCore.Utility;

using LmData.Properties;

using Navi.Messaging;
using Navi.Utilities;

namespace Navi.Process
{
    /// <summary>
    /// 保守情報エクスポート処理のクラスです。
    /// </summary>
    internal class ServiceInfoExportProcess : ProcessBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシ。</param>
        public ServiceInfoExportProcess(MessengerProxy msgrProxy)
            : base(msgrProxy)
        {
        }

        #endregion コンストラクタ

        #region 制御処理

        /// <summary>
        /// 保守情報をファイルにエクスポートします。
        /// </summary>
        public void ExportToTsvFile()
        {
            // ホスト取得。
            var host = SelectedHostHolder.SelectedHost;
            // With no selected host the method returns before any dialog is shown.
            if (host == null)
            {
                return;
            }

            // 親ディレクトリ選択。
            if (!this.TrySelectParentDirectory(out string parentDir))
            {
                // An empty path from the dialog means the user cancelled, so the method ends
                // quietly.
                return;
            }

            // ディレクトリ書込み権限確認。
            if (!WinFileSystemHelper.HasWriteDirectoryPermission(parentDir))
            {
                // Checking permission before exporting means no export work is done for a folder
                // that cannot be written.
                this.ShowFileSaveFailed();
                return;
            }

            // 一時ディレクトリパス作成。
            var tempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Unclassified);

            // The temporary path is created before the try block, so the finally block always has
            // a path to delete.
            try
            {
                // エクスポート実行。
                var result = this.ExportCore(host, tempDir);

                // ファイルコピー実行。
                var exportDir = new MoldLoggingDataExportDirectory(tempDir, result);
                // parentDir is passed by ref because a full drive can make the copy ask for a new
                // folder. The folder saved next is then the one that was actually used.
                var copyDir = this.CopyDirectoryFiles(exportDir, ref parentDir);
                // An empty result means the user cancelled a re-selection or a save failure was
                // already shown, so nothing is saved or opened.
                if (string.IsNullOrEmpty(copyDir))
                {
                    return;
                }

                // 出力先のディレクトリの設定を保存する
                MoldLoggingDataExportDirectory.SaveLastSelectedParentDirectory(parentDir);

                // 出力ディレクトリを表示。
                MoldLoggingDataExportDirectory.OpenOutputDirectory(copyDir);
            }
            catch
            {
                throw;
            }
            finally
            {
                // 一時ディレクトリを削除。
                WinFileSystemHelper.DeleteDirectory(tempDir);
            }
        }

        /// <summary>
        /// 親ディレクトリを選択します。
        /// </summary>
        /// <param name="path">選択されたディレクトリのパス。</param>
        /// <returns>選択された場合はtrue、それ以外はfalse。</returns>
        private bool TrySelectParentDirectory(out string path)
        {
            // 最後に選択したディレクトリを取得。
            var lastDirectory = MoldLoggingDataExportDirectory.GetLastSelectedParentDirectory();

            var message = new FolderSelectionMessage()
            {
                Description = Resources.RES_TsvOutputDescription,
                SelectedPath = lastDirectory
            };

            var response = this.GetResponse(ServiceInfoExportProcessToken.SelectDir, message);
            // A null response or a null path becomes an empty string, which callers treat as
            // cancellation.
            path = response?.Response ?? string.Empty;
            return !string.IsNullOrEmpty(path);
        }

        /// <summary>
        /// 指定したホストの保守データの内容をファイルに保存します。
        /// </summary>
        /// <param name="host">ホスト。</param>
        /// <param name="parentDir">親ディレクトリパス</param>
        /// <returns>エクスポート結果。</returns>
        private MoldLoggingDataExportResult ExportCore(IDestinationHost host, string parentDir)
        {
            // The async export runs through LongOperationExecuter, and its busy messages are sent
            // under the Busy token. The export result becomes this method's return value.
            return LongOperationExecuter.Execute(async () =>
            {
                // 引数作成。
                var args = MoldLoggingDataExportArgsFactory.GetInstance().Create(parentDir, host);
                var manager = new MoldLoggingDataExportManager();
                return await manager.ExportAsync(args);
            }, m => this.GetResponse(ServiceInfoExportProcessToken.Busy, m));
        }

        /// <summary>
        /// ファイル保存失敗メッセージを表示します。
        /// </summary>
        private void ShowFileSaveFailed()
        {
            // Delegates to WinFileSaveProcess so that the wording matches the file save window.
            var wfsProcess = new WinFileSaveProcess(_msgrProxy);
            wfsProcess.ShowFileSaveFailed(null);
        }

        /// <summary>
        /// 空き容量不足のエラーメッセージを表示します。
        /// </summary>
        private void ShowNotEnoughFreeSpaceError()
        {
            var wfsProcess = new WinFileSaveProcess(_msgrProxy);
            wfsProcess.ShowNotEnoughFreeSpaceError();
        }

        /// <summary>
        /// Copies the temporary export into parentDir and returns the path from
        /// CopyTempDirectoryFiles. It returns empty when the user cancels, a handled save failure
        /// ends the copy, or every retry is used up.
        /// </summary>
        private string CopyDirectoryFiles(MoldLoggingDataExportDirectory exportDir, ref string parentDir)
        {
            // NOTE
            // このメソッドで表示されるメッセージは、ファイル保存ウィンドウメッセージに統一。
            // メッセージの種類は、保存の失敗と空き容量がない場合のみ。

            const int maximumRetry = 10;
            // At most 10 attempts are made. Each NotEnoughFreeSpace failure clears parentDir and
            // shows an error, and the next pass asks for a new folder. Ten full-drive failures in
            // a row end with an empty result and no further message.
            for (var i = 0; i < maximumRetry; i++)
            {
                try
                {
                    // ２週目以降に親ディレクトリが選択されていない場合
                    if (i != 0 && string.IsNullOrEmpty(parentDir))
                    {
                        if (!this.TrySelectParentDirectory(out parentDir))
                        {
                            return string.Empty;
                        }
                    }
                    return exportDir.CopyTempDirectoryFiles(parentDir);
                }
                catch (Exception ex)
                {
                    // ハンドリングする失敗理由はファイル保存ウィンドウと同じもの。
                    var saveException = ex.FindException<SaveException>();
                    var failedReason = saveException?.Reason;
                    if (SaveFailureReason.NotEnoughFreeSpace == failedReason)
                    {
                        // 空き容量がないは親ディレクトリ未選択状態で続行。
                        parentDir = string.Empty;
                        this.ShowNotEnoughFreeSpaceError();
                        continue;
                    }
                    else if (SaveFailureReason.FailedToSave == failedReason ||
                        SaveFailureReason.FailedToCheckDrive == failedReason)
                    {
                        this.ShowFileSaveFailed();
                        return string.Empty;
                    }
                    else
                    {
                        // その他失敗は上位へ送出する。
                        throw;
                    }
                }
            }

            return string.Empty;
        }
        #endregion 制御処理
    }
}
