/*
 * Drives the user-facing flow for backing up and restoring a marker's system-reserved area, and
 * for restoring factory defaults from files kept under a fixed directory. The static Can* checks
 * gate each entry point. Each public operation then asks for a file through messenger requests,
 * validates the choice, asks a Yes/No confirmation, and runs the backup or restore through
 * LongOperationExecuter, whose messages are forwarded with the Busy token. The manager returns a
 * result object. Its error code, plus the failure counts and address for restores, is formatted
 * into a final OK-only message. Every dialog goes through the messenger proxy passed to the
 * constructor, and a SystemBackupProcessToken picks the handler.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using LmCore;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.Process
{
    /// <summary>
    /// システム予約リソースのバックアップ・リストアを行います。
    /// </summary>
    internal class SystemBackupProcess : ProcessBase
    {
        public SystemBackupProcess(MessengerProxy msgrProxy)
            : base(msgrProxy) { }

        /// <summary>
        /// 現在の装置のシステム予約のバックアップが可能かを判定します。
        /// </summary>
        /// <returns><c>true</c>:可能、<c>false</c>:不可能</returns>
        public static bool CanSystemBackup()
        {
            // A selected LaserMarker only needs CanSave(false). Any other selection, including
            // none, also requires backup editing to be active and is checked with CanSave(true).
            if (SelectedHostHolder.SelectedHost is LaserMarker)
            {
                return CommonFeatures.CanSave(false);
            }
            else
            {
                return SelectedHostHolder.IsBackupEdit //バックアップ編集中
                    && CommonFeatures.CanSave(true);
            }
        }

        /// <summary>
        /// 現在の装置のシステム予約のリストアが可能かを判定します。
        /// </summary>
        /// <returns><c>true</c>:可能、<c>false</c>:不可能</returns>
        public static bool CanSystemRestore()
        {
            // Restore is allowed only for a selected LaserMarker. Unlike backup, it has no branch
            // for backup-edit mode.
            return SelectedHostHolder.SelectedHost is LaserMarker //装置選択中
                && CommonFeatures.CanSave(false);
        }

        /// <summary>
        /// マーカー工場出荷時初期化の実行が可能かを判定します。
        /// </summary>
        /// <returns><c>true</c>:可能、<c>false</c>:不可能</returns>
        public static bool CanRestoreManufacturedDefaults(ManufacturedDefaultsRestoreTarget target)
        {
            //システム予約のリストアが不可能な場合
            if (!CanSystemRestore())
            {
                return false;
            }

            // An unknown target yields an empty path, and Directory.Exists returns false for it,
            // so the answer is false. For a known target, the folder named after its prefix must
            // already exist.
            string restoreDirectory = GetManufacturedDefaultsRestoreDirectoryPath(target);
            return Directory.Exists(restoreDirectory);
        }

        /// <summary>
        /// 任意の装置のシステム予約をバックアップする。
        /// </summary>
        public void SystemBackup()
        {
            //バックアップが不可能な場合
            if (!CanSystemBackup())
            {
                // The guard is repeated here, so calling this method directly still does nothing
                // when backup is not allowed.
                return;
            }

            //確認メッセージ
            if (!this.ConfirmExecution(SystemReserveResource.RES_ConfirmSystemBackup))
            {
                return;
            }

            // This is only the suggested name, built from today's date and the host's model and
            // serial number. The save dialog lets the user change it.
            var defaultFileName = BuildSystemBackupDefaultFileName(SelectedHostHolder.SelectedHost);

            var lmFileType = LmFileType.SystemBackupFile;

            var fileDialogFilter = lmFileType.GetFileDialogFilter();
            // The first supported extension becomes the default that is appended when the chosen
            // name has none.
            var extentions = lmFileType.GetFileExtensions().ToArray();

            var selectMessage = new SavingFileSelectionMessage2
            {
                FileName = defaultFileName,
                AddExtension = true,
                CreatePrompt = false,
                Filter = fileDialogFilter,
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = extentions.First(),
                SupportedExtentions = extentions
            };

            //バックアップ結果
            SystemBackupResult backupResult = null;

            //システム予約Backupファイルパスの選択後に、Backup処理を行う。
            var process = new WinFileSaveProcess(this._msgrProxy);
            // The backup runs inside the save callback, after a path has been chosen. backupResult
            // is assigned only if that callback runs and otherwise stays null.
            var results = process.SaveToLocalFile(path =>
                {
                    backupResult = this.DoSystemBackup(path);
                }, selectMessage);

            //ファイル保存に成功した場合、結果を表示
            if (results.Result == WinFileSaveResults.ResultType.Succeeded)
            {
                // The result is shown only for a Succeeded save, and ShowSystemBackupResults also
                // ignores a null result.
                ShowSystemBackupResults(backupResult);
            }
        }

        private SystemBackupResult DoSystemBackup(string path) 
        {
            // Execute waits for the async backup and returns its value. Messages from the executor
            // reach the view through the Busy token.
            var result = LongOperationExecuter.Execute(async () =>
                {
                    var manager = CommonFeatures.MarkingDataManager;

                    var backupRestoreResult = await manager.SystemBackupAsync(path);

                    return backupRestoreResult;
                },
                m => this.GetResponse(SystemBackupProcessToken.Busy, m)
            );

            // A null result from the executor is replaced by a default-constructed
            // SystemBackupResult, so the caller always has an object to display.
            return result ?? new SystemBackupResult();
        }

        private static string BuildSystemBackupDefaultFileName(IDestinationHost host)
        {
            // Six digits, two each for year, month and day.
            var today = DateTime.Today.ToString("yyMMdd");
            // A null host leaves model and serial empty instead of failing, and the format string
            // then receives empty text for them.
            var model = host?.ModelName ?? string.Empty;
            var serial = host?.SerialNumber ?? string.Empty;

            // 予約領域のバックアップファイルの名称・ファイルフィルタを決める
            var fileName = string.Format(
                        SystemReserveResource.RES_SystemBackupFilenameFormat, today, model, serial);

            // ファイル名に使用できない文字列を置き換える
            return WinFilePath.ReplaceInvalidFileNameChars(fileName, "_");
        }

        /// <summary>
        /// 任意の装置のシステム予約をリストアする。
        /// </summary>
        public void SystemRestore(Action postAction)
        {
            // Same guard as backup: a restore is silently skipped when it is not currently
            // allowed.
            if (!CanSystemRestore())
            {
                return;
            }

            var lmFileType = LmFileType.SystemBackupFile;

            // Only one file may be picked. No initial directory is set here, unlike the
            // factory-default restore.
            var selectMessage = new OpeningFileSelectionMessage2
            {
                FileName = string.Empty,
                AddExtension = true,
                Filter = lmFileType.GetFileDialogFilter(),
                Title = string.Empty,
                MultiSelect = false,
                DefaultExt = lmFileType.GetFileExtension(false)
            };

            // A null response is handled the same as an empty selection.
            var selectedFiles = this.GetResponse(SystemBackupProcessToken.OpenFile, selectMessage)?.Response;

            //ファイルが選択されなかった場合
            if (selectedFiles == null || selectedFiles.Length == 0)
            {
                return;
            }
            // With MultiSelect off, only the first entry is used.
            var inputFileName = selectedFiles.First();

            //選択した拡張子が正しくない場合
            if (!this.ShowErrorIfInvalidExtension(inputFileName))
            {
                return;
            }

            //確認メッセージ
            if (!this.ConfirmExecution(SystemReserveResource.RES_ConfirmSystemRestore))
            {
                return;
            }

            // The restore and postAction complete inside SystemRestoreCore before the result
            // dialog is raised.
            var result = this.SystemRestoreCore(inputFileName, postAction);
            ShowSystemRestoreResults(result);
        }

        /// <summary>
        ///  マーカー工場出荷時初期化の実行を行います
        /// </summary>
        /// <param name="target"></param>
        /// <param name="postAction"></param>
        public void RestoreManufacturedDefaults(ManufacturedDefaultsRestoreTarget target, Action postAction)
        {
            // The dialog opens in the target's factory-default folder. An unknown target has no
            // folder, so it falls back to the user's Personal (Documents) folder.
            string initialDirectory = GetManufacturedDefaultsRestoreDirectoryPath(target);

            if (string.IsNullOrEmpty(initialDirectory))
            {
                initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            var lmFileType = LmFileType.SystemBackupFile;
            var selectMessage = new OpeningFileSelectionMessage2
            {
                FileName = string.Empty,
                InitialDirectory = initialDirectory,
                AddExtension = true,
                Filter = lmFileType.GetFileDialogFilter(),
                Title = string.Empty,
                MultiSelect = false,
                DefaultExt = lmFileType.GetFileExtension(false)
            };

            // The file selection, the null/empty handling and the extension check match
            // SystemRestore. The added prefix check ties the chosen file to the target.
            var selectedFiles = this.GetResponse(
                SystemBackupProcessToken.OpenFile, selectMessage)?.Response;

            //ファイルが選択されなかった場合
            if (selectedFiles == null || selectedFiles.Length == 0)
            {
                return;
            }

            var inputFileName = selectedFiles.First();

            //選択した拡張子が正しくない場合
            if (!this.ShowErrorIfInvalidExtension(inputFileName))
            {
                return;
            }

            //先頭文字が正しくない場合
            if (!this.ShowErrorIfInvalidFilePrefix(target, inputFileName))
            {
                return;
            }

            //確認メッセージ
            if (!this.ConfirmExecution(SystemReserveResource.RES_ConfirmInitManufacture))
            {
                return;
            }

            // This uses the same core as a normal restore. Only the starting folder, the prefix
            // check and the confirmation text differ.
            var result = this.SystemRestoreCore(inputFileName, postAction);
            ShowSystemRestoreResults(result);
        }

        private SystemRestoreResult SystemRestoreCore(string path, Action postAction)
        {
            // postAction runs inside the long operation right after the restore is awaited,
            // whatever error code the restore reported.
            var result = LongOperationExecuter.Execute(async () =>
                {
                    var manager = CommonFeatures.MarkingDataManager;

                    SystemRestoreResult restoreResult = await manager.SystemRestoreAsync(path);

                    postAction?.Invoke();

                    return restoreResult;
                },
                m => this.GetResponse(SystemBackupProcessToken.Busy, m)
            );

            // A null executor result becomes a default SystemRestoreResult, so the caller can
            // always format something.
            return result ?? new SystemRestoreResult();
        }

        /// <summary>
        /// Returns true when the selected file's name, without its folder, begins with the target's
        /// prefix. For example, a file named JackUp_1 passes only for JackUp. StartsWith here is
        /// case-sensitive, and the empty prefix of an unknown target matches every name. On a
        /// mismatch it shows an OK-only error and returns false.
        /// </summary>
        private bool ShowErrorIfInvalidFilePrefix(ManufacturedDefaultsRestoreTarget target, string inputFileName)
        {
            //restore対象のプレフィックス
            var prefix = GetManufacturedDefaultsRestoreFilePrefix(target);

            //正しくファイル名を選択した場合
            if (PathHelper.GetFileName(inputFileName).StartsWith(prefix))
            {
                return true;
            }

            //エラー時のメッセージボックス表示
            var message =
                SystemReserveResource.RES_FileSelectionCautionMessage;
            var caption = Resources.RES_Error;
            var icon = MessageIconHelper.GetMessgeIcon("SystemRestoreOrBackup");
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;
            var msg = new ConfirmationMessage2(message, caption, icon, button, defaultResult);
            this.Raise(SystemBackupProcessToken.Confirm, msg);

            return false;
        }

        /// <summary>
        /// Only the extension is checked, against the system backup file type. When it does not
        /// match, error E2001 is shown and false is returned so the caller can simply stop.
        /// </summary>
        private bool ShowErrorIfInvalidExtension(string path)
        {
            //拡張子が正しくない場合
            if (!LmFileType.SystemBackupFile.IsValidExtension(PathHelper.GetExtension(path)))
            {
                // エラーメッセージ書式に置き換え
                var message = StringHelper.GetErrorMessage("E2001");
                var caption = Resources.RES_Error;
                var icon = MessageIconHelper.GetMessgeIcon("E2001");
                var button = MessageBoxButton.OK;
                var defaultResult = MessageBoxResult.OK;
                var msg = new ConfirmationMessage2(message, caption, icon, button, defaultResult);
                this.Raise(SystemBackupProcessToken.Confirm, msg);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks a Yes/No question with No as the default button. A missing response is treated as
        /// No, so nothing runs unless the view answers Yes.
        /// </summary>
        private bool ConfirmExecution(string confirmMessage)
        {
            var message = confirmMessage;
            var caption = string.Empty;

            var icon = MessageIconHelper.GetMessgeIcon("SystemRestoreOrBackup");

            var button = MessageBoxButton.YesNo;
            var defaultResult = MessageBoxResult.No;

            var msg = new ConfirmationMessage2(message, caption, icon, button, defaultResult);
            return this.GetResponse(SystemBackupProcessToken.Confirm, msg)?.Response ?? false;
        }

        private void ShowSystemBackupResults(SystemBackupResult result)
        {
            if (result == null)
            {
                return;
            }

            // The success text is used only for NoError. The numeric error code is shown either
            // way, as the second format argument.
            var resultText = result.ErrorCode == SystemBackupErrorCode.NoError ? Resources.RES_ResultSuccess : Resources.RES_ResultFailure;
            var message = string.Format(
                    SystemReserveResource.RES_ResultOfSystemBackup, resultText, (int)result.ErrorCode);

            var caption = string.Empty;

            var icon = MessageIconHelper.GetMessgeIcon("SystemRestoreOrBackup");

            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            var msg = new ConfirmationMessage2(message, caption, icon, button, defaultResult);
            this.Raise(SystemBackupProcessToken.Confirm, msg);
        }

        private void ShowSystemRestoreResults(SystemRestoreResult result)
        {
            if (result == null)
            {
                return;
            }

            var resultText = result.ErrorCode == SystemRestoreErrorCode.NoError ? Resources.RES_ResultSuccess : Resources.RES_ResultFailure;
            // The format arguments are, in order: result text, numeric error code, CsvFailCount,
            // UnknownDataCount and FailAddress. The resource string can therefore refer to indexes
            // 0 to 4.
            var message = string.Format(
                    Resources.RES_ResultOfSystemRestore, resultText, (int)result.ErrorCode
                                                       , result.CsvFailCount, result.UnknownDataCount, result.FailAddress);
            var caption = string.Empty;

            var icon = MessageIconHelper.GetMessgeIcon("SystemRestoreOrBackup");

            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            var msg = new ConfirmationMessage2(message, caption, icon, button, defaultResult);
            this.Raise(SystemBackupProcessToken.Confirm, msg);
        }

        /// <summary>
        /// 出荷時初期化時ファイルの先頭文字を定数に変換する
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private static string GetManufacturedDefaultsRestoreFilePrefix(ManufacturedDefaultsRestoreTarget target)
        {
            // The returned text serves both as the required start of the chosen file's name and as
            // the name of the target's subfolder. Any other target maps to an empty string.
            switch (target)
            {
                case ManufacturedDefaultsRestoreTarget.SystemReserve:
                    return "SystemReserve";
                case ManufacturedDefaultsRestoreTarget.JackUp:
                    return "JackUp";
                case ManufacturedDefaultsRestoreTarget.JackDown:
                    return "JackDown";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 出荷時初期化時のリストアファイルのデフォルトのフルパスを取得します
        /// </summary>
        /// <param name="target">リストアの対象</param>
        /// <returns></returns>
        private static string GetManufacturedDefaultsRestoreDirectoryPath(ManufacturedDefaultsRestoreTarget target)
        {
            var prefix = GetManufacturedDefaultsRestoreFilePrefix(target);
            string initialDirectory = string.Empty;
            if (!string.IsNullOrEmpty(prefix))
            {
                // For example, JackUp resolves to a JackUp folder inside the
                // factory-initialization directory returned by SystemDirectory.
                var manufactureInitialized = SystemDirectory.GetManufactureInitDirectoryPath();
                initialDirectory = Path.Combine(manufactureInitialized, prefix);
            }

            return initialDirectory;
        }
    }
}
