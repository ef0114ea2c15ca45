/*
 * Backs the window that manages the AL setting file of the selected destination host, and the
 * refresh methods here put at most one row in TargetFiles. InitializeContexts and
 * RefreshAllFilesCore rebuild the list from the host. File-data change notifications instead patch
 * the list in place. Both paths attach a ResourceFile, taken from the marking data manager or,
 * when there is none, read from a control host. Import picks a local file through a dialog
 * message, checks its name and contents, and copies it through a temporary directory into the
 * host's marking data. Export, removal and editing act on the selected row, copy and paste always
 * report unavailable, and every dialog goes through the message key MK_ShowMessageOnAltpFileView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using LProperties = LmData.Properties.Resources;

namespace Navi.ViewModels {

    /// <summary>
    /// .AL設定ファイル管理画面のViewModelのクラスです。
    /// </summary>
    public class AltpFileManagementViewModel : FileManagementViewModelBase<AltpFileRowInfo>, IWindowCloseRequester {

        #region Event

        /// <summary>
        /// ウィンドウ終了要求イベントです。
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region フィールド (field)

        /// <summary>ウィンドウ終了を要求するコマンドです。</summary>
        private ICommand closeCommand;

        #endregion

        #region コンストラクタ (constructor)

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        public AltpFileManagementViewModel() {}

        #endregion

        #region プロパティ (property)

        /// <summary>
        /// ページ遷移で画面を閉じる場合に、終了を取消すかどうか判断します。
        /// </summary>
        public bool IsClosedByPageNavigated {
            // Always returns true, whatever the state of the window.
            get {
                return true;
            }
        }

        /// <summary>
        /// ウィンドウを終了する場合に実行されるコマンドを取得します。
        /// </summary>
        public ICommand CloseCommand {
            get {
                // Running the command calls Close, which raises WindowCloseRequest with Cancel set
                // to false; no can-execute predicate is given, so the command is always available.
                return this.CreateRelayCommand(
                    ref this.closeCommand,
                    (p) => this.Close() // 実行
                );
            }
        }

        #endregion

        #region メソッド (method)

        /// <summary>
        /// このオブジェクトを初期化します。
        /// </summary>
        /// <param name="thumbnailContainer">コンテキストを更新するサムネイルのビューモデル。</param>
        internal override void InitializeContexts(ThumbnailViewerViewModel thumbnailContainer) {
            // The base runs first; passing false as onHostChanged makes RefreshAllFilesCore
            // rebuild the list instead of returning early.
            base.InitializeContexts(thumbnailContainer);
            this.RefreshAllFiles(SelectedHostHolder.SelectedHost, false);
        }

        #region ファイルリストの更新

        /// <summary>
        /// ファイルリストを更新するときの処理です。受け取った宛先機器情報でリストを初期化します。
        /// </summary>
        /// <param name="newHost">新しい宛先機器情報。</param>
        /// <param name="onHostChanged">宛先機器が切り替わるときの更新ならtrue、選択中の宛先機器そのものの変更ならfalse。</param>
        protected override void RefreshAllFilesCore(IDestinationHost newHost, bool onHostChanged) {
            // 機器が切り替わるときは、「機器の戻り先」を保持したいので更新しない
            if (onHostChanged == true) {
                return;
            }
            // A null TargetFiles means there is no list to fill, so nothing is built.
            var rows = this.TargetFiles;
            if (rows == null) { return; }
            // tmp collects the new rows away from the list, so the old rows stay in place until
            // the swap in rows.Update; when newHost is null tmp stays empty and the swap just
            // clears the list.
            var tmp = new List<AltpFileRowInfo>();
            {
                if (newHost != null) {
                    try {
                        // Even a null result from GetAltpFileInfo yields one row, built with null
                        // info, so a non-null host that does not throw always produces exactly one
                        // row.
                        var f = newHost.GetAltpFileInfo();
                        if (f != null) {
                            var row = new AltpFileRowInfo(f);
                            // A row built from real info loads its resource file here; if that
                            // throws, this row is not yet in tmp, so it is disposed before the
                            // exception reaches the outer handler.
                            try {
                                if (row.IsEmpty == false) {
                                    // 画像の更新に失敗することもあるのでtry内
                                    row.UpdateFile(GetResourceFile(newHost));
                                }
                            }
                            catch {
                                row.Dispose();
                                throw;
                            }

                            tmp.Add(row);
                        }
                        else {
                            tmp.Add(new AltpFileRowInfo(null) { });
                        }
                    }
                    catch {
                        // 失敗したときにdisposeし漏らしがないように
                        var disposables = tmp.ToArray();
                        // tmp is emptied before its copied rows are disposed and the exception is
                        // rethrown, so no disposed row can reach the list.
                        tmp.Clear();
                        foreach (var toDispose in disposables) { toDispose?.Dispose(); }
                        throw;
                    }
                }
            }

            // ファイルリストが消える前に画像は破棄する
            rows.Update(
                target => {
                    // Any exception above is thrown before this point, so on failure the list
                    // keeps its old rows; otherwise the old rows are replaced inside one Update
                    // callback.
                    target.ClearWithDispose();
                    target.AddRange(tmp);
                }
            );
        }

        /// <summary>
        /// ファイルリストを更新するときの処理です。受け取ったファイル情報で更新します。
        /// </summary>
        /// <param name="action">更新の種類。</param>
        /// <param name="newFileInfos">新しいファイル情報。更新対象のファイルがAL設定ファイルでなかったら無効とする。</param>
        protected override void RefreshByFileDataChangedCore(FileActionType action, IEnumerable<LmFileInfo> newFileInfos) {
            // Keeps only infos whose FileType equals AlSettingFile, comparing the enum values as
            // ints, and treats a null sequence as empty. Example: a notification carrying one file
            // of another type and one AL setting file leaves one info.
            var targetInfo = newFileInfos?.Where(i => (int)LmFileType.AlSettingFile == (int)i.FileType) ?? Enumerable.Empty<LmFileInfo>();
            // Count() enumerates the filter; with no matching info the method returns before
            // touching the list.
            if (0 >= targetInfo.Count()) { return; }

            var rows = this.TargetFiles;
            if (rows == null) { return; }

            rows.Update(
                target => {
                    // Any action not listed falls to default and returns, like RESET and NoChange,
                    // leaving the rows unchanged.
                    switch (action) {
                    default: return;
                    case FileActionType.ADD: //fail through
                    case FileActionType.UPDATE: {
                        var host = SelectedHostHolder.SelectedHost;
                        foreach (var f in targetInfo) {
                            // Each matching info updates the first row in place, so the list stays
                            // at one row. When the list is empty a row is created, and a second
                            // info in the same notification then finds that new row.
                            var row = target.FirstOrDefault();
                            if (row != null) {
                                // The resource file is resolved once per info and handed to
                                // UpdateFileInfo through a delegate that ignores its argument.
                                var targetFile = this.GetResourceFile(host);
                                row.UpdateFileInfo(f, (_) => targetFile);
                            }
                            else {
                                // The new row loads its resource file inside try, so a failure
                                // disposes it before rethrowing instead of leaving it undisposed
                                // outside the list.
                                var newRow = new AltpFileRowInfo(f);
                                try {
                                    if (newRow.IsEmpty == false) {
                                        // 画像の更新に失敗することもあるのでtry内
                                        newRow.UpdateFile(GetResourceFile(host));
                                    }
                                }
                                catch {
                                    newRow.Dispose();
                                    throw;
                                }

                                target.Add(newRow);
                            }
                        }
                        return;
                    }
                    case FileActionType.REMOVE: {
                        foreach (var f in targetInfo) {
                            // Removal clears the first row's file info with null arguments instead
                            // of taking the row out, so the list keeps its one row; the
                            // null-conditional call skips an empty list.
                            var row = target.FirstOrDefault();
                            row?.UpdateFileInfo(null, null);
                        }
                        return;
                    }
                    case FileActionType.RESET: //fail through
                    case FileActionType.NoChange:
                        return;
                    }
                }
            );
        }

        /// <summary>
        /// 削除処理実行前の確認メッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージボックスに表示するパラメータ。</param>
        /// <returns>ユーザがYESボタンを押したのならtrue, 押していないならfalse。</returns>
        protected override bool ShowConfirmRemovingFiles(ConfirmationMessage2 message) {
            // A null response from the messenger is treated as not confirmed and returns false.
            var response = this.GetMessageResponse<ConfirmationMessage2>("MK_ShowMessageOnAltpFileView", message);
            return response?.Response ?? false;
        }

        /// <summary>
        /// Returns the first AL setting already held by the marking data root. When there is none
        /// and the host is an IControlHost, the file is read from the host into a fresh ReadFile
        /// temporary directory and added to the manager. A host that is not an IControlHost, with
        /// nothing held, gets null.
        /// </summary>
        private ResourceFile GetResourceFile(IDestinationHost host) {
            var manager = CommonFeatures.MarkingDataManager;
            var file = manager.MyRoot?.AlSettings?.FirstOrDefault();
            if (file == null) {
                if (host is IControlHost controlHost) {
                    var dir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ReadFile);
                    try {
                        file = controlHost.GetAltpFile(dir);
                        manager.AddResource(file);
                    }
                    finally {
                        // The temporary directory is deleted whether the read and the add succeed
                        // or throw.
                        WinFileSystemHelper.DeleteDirectory(dir);
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// ファイル名の形式が正常かどうかを調べ、異常だった場合メッセージを表示します。
        /// </summary>
        /// <param name="newFileName">新しいファイル名。</param>
        /// <returns>判定結果が正常ならtrue。</returns>
        private bool ShowErrorIfInvalidAltpFileName(string newFileName) {
            // The validator reports the failure through errorCode, which is passed unchanged as
            // the message argument; the dialog has only an OK button and no icon.
            var isValidName = ResourceFileNameValidator.GetInstance().Validate(newFileName, out var errorCode, LmFileType.AlSettingFile);
            if (!isValidName) {
                var caption = LProperties.RES_Error;

                var icon = MessageBoxImage.None;
                var button = MessageBoxButton.OK;
                var result = MessageBoxResult.OK;

                var message = new ConfirmationMessage2(errorCode, caption, icon, button, result);

                this.RaiseMessage("MK_ShowMessageOnAltpFileView", message);
                // The message has already been raised; false makes InternalImport stop before
                // anything is added.
                return false;
            }

            return true;
        }

        /// <summary>
        /// ファイルの中身の状態が正常かどうか調べ、異常だった場合メッセージを表示します。
        /// </summary>
        /// <param name="fullpath">ファイルのフルパス。</param>
        /// <param name="hostSerialNumber">機器のシリアル番号。</param>
        /// <returns>判定結果が正常ならtrue。</returns>
        private bool ShowErrorIfInvalidFileContents(string fullpath, string hostSerialNumber) {
            // The contents are checked against the host's serial number; any result other than
            // Valid is mapped to an error code, which then picks both the message text and the
            // icon.
            var checkResult = AIFileChecker.IsValidFile(fullpath, hostSerialNumber);
            if (AIFileChecker.AIValidationResult.Valid != checkResult ) {
                var errorCode = EnumHelper.GetErrorCode(checkResult);
                var errorMessage = StringHelper.GetErrorMessage(errorCode);
                var caption = LProperties.RES_Error;

                var icon = MessageIconHelper.GetMessgeIcon(errorCode);
                var button = MessageBoxButton.OK;
                var result = MessageBoxResult.OK;

                var message = new ConfirmationMessage2(errorMessage, caption, icon, button, result);
                this.RaiseMessage("MK_ShowMessageOnAltpFileView", message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ユーザに上書きの確認をして、結果を返します。
        /// </summary>
        /// <param name="filename">ファイル名。</param>
        /// <returns>OKが押されたらtrue、キャンセルしたならfalse。</returns>
        private bool ConfirmOverwrite(string filename) {
            // result only becomes true on an explicit true response; a cancelled dialog or a null
            // response keeps the default false, and Cancel is the preselected button.
            var result = false;

            var errorCode = "E2033";
            // The message for this code is formatted with the name passed in, which InternalImport
            // gives without its extension.
            var message = StringHelper.GetErrorMessage(errorCode, filename);

            var title = LProperties.Information;

            var icon = MessageIconHelper.GetMessgeIcon(errorCode);
            var button = MessageBoxButton.OKCancel;
            var select = MessageBoxResult.Cancel;

            var confirm = new ConfirmationMessage2(message, title, icon, button, select);
            var response = this.GetMessageResponse<ConfirmationMessage2>("MK_ShowMessageOnAltpFileView", confirm);
            if (response?.Response == true) {
                result = true;
            }
            return result;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 親ウィンドウに対し、CloseCommandで指定されたコマンドを実行するイベントを発行します。
        /// </summary>
        /// <param name="sender">イベントを実行するウィンドウ。</param>
        /// <param name="e">イベントのパラメータ。</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e) {
            // With no subscribers the null-conditional call raises nothing.
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion

        #region インポートとエクスポートのコマンド関連

        #region 「取込」を実行するメソッド群

        /// <summary>
        /// 取込が可能かどうか判断します。
        /// </summary>
        /// <returns>取込可能な状態ならtrue。</returns>
        protected override bool CanImport() {
            // Import needs the base conditions, an online host and exactly one selected row; no
            // selection, or two selected rows, disables it.
            if (!base.CanImport()) { return false; }
            if (SelectedHostHolder.IsOnline == false) { return false; }

            var selectedFiles = this.SelectedFiles;
            if (selectedFiles == null || 1 != selectedFiles.Count) { return false; }

            return true;
        }

        /// <summary>
        /// 取込を行うときの処理です。
        /// </summary>
        protected override void InternalImport() {
            var row = this.TargetFiles?.FirstOrDefault();
            // Confirmation is asked only when the existing row holds a file. An empty row or an
            // empty list goes straight to the file dialog, and declining stops before the dialog
            // opens.
            if (row != null && row.IsEmpty == false) {
                var result = this.ConfirmOverwrite(PathHelper.GetFileNameWithoutExtension(row.Filename));
                if (!result) { return; }
            }

            /* ファイルを選択するダイアログを開く */
            var openingMessage = new OpeningFileSelectionMessage2 {
                FileName = string.Empty, // 初期表示のファイル名はない
                AddExtension = true,
                Filter = LmFileTypeExtention.GetFileDialogFilter(LmFileType.AlSettingFile),
                Title = string.Empty,
                MultiSelect = false,
                DefaultExt = LmFileTypeExtention.GetFileExtension(LmFileType.AlSettingFile, false)
            };
            // The dialog answer is an array of paths; null or an empty array means the user
            // cancelled.
            string[] selecetdFiles = this.GetMessageResponse("MK_ShowOpenFileDialogOnAltpFileView", openingMessage)?.Response;
            if ((selecetdFiles == null) || (0 == selecetdFiles.Length)) {
                // 取消
                return;
            }
            // マルチセレクトでないので配列だが要素はひとつ
            var selectedFile = selecetdFiles.First();
            // The name check looks at the file name alone. The contents check then runs only when
            // a host is selected, and either failure has already shown its own message.
            if (!this.ShowErrorIfInvalidAltpFileName(PathHelper.GetFileName(selectedFile))) { return; }
            var host = SelectedHostHolder.SelectedHost;
            if (host != null && !this.ShowErrorIfInvalidFileContents(selectedFile, host.SerialNumber)) { return; }

            AddAlSetting(selectedFile);
        }

        /// <summary>
        /// .AL設定ファイルを宛先機器に追加します。
        /// </summary>
        /// <param name="fullpath">追加するファイルのフルパス。</param>
        /// <returns>追加できたならtrue。</returns>
        internal static bool AddAlSetting(string fullpath) {
            // The selected host, held in serialNumber, is required; without one nothing is copied
            // and false is returned.
            var serialNumber = SelectedHostHolder.SelectedHost;
            if (serialNumber == null) {
                return false;
            }

            /* 一時ディレクトリに設定ファイルをコピー */
            var dir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.SendFile);
            try {
                var fileName = PathHelper.GetFileName(fullpath);
                var tempfile = Path.Combine(dir, fileName);
                // The source is copied under its own file name into a SendFile temporary
                // directory, overwriting any file of that name there, and the ResourceFile is
                // built from the copy rather than from the user's path.
                WinFileSystemHelper.Copy(fullpath, tempfile, true);

                /* ResourceFileを生成してマークデータに追加 */
                var type = LmFileType.AlSettingFile.ToString();
                // The type argument is the enum member's name as a string, passed with null and an
                // empty string; the method returns whatever AddResourceToHost reports.
                var res = new ResourceFile(tempfile, null, type, string.Empty);
                return CommonFeatures.MarkingDataManager.AddResourceToHost(res);
            }
            finally {
                // The temporary directory is removed after AddResourceToHost returns or throws.
                WinFileSystemHelper.DeleteDirectory(dir);
            }
        }

        #endregion

        #region 「取出」を実行するメソッド群

        /// <summary>
        /// 取出が可能かどうか判断します。
        /// </summary>
        /// <returns>取出可能な状態ならtrue。</returns>
        protected override bool CanExport() {
            // Export adds no condition of its own beyond the base class.
            return base.CanExport();
        }

        /// <summary>
        /// 取出を行うときの処理です。
        /// </summary>
        protected override void InternalExport() {
            var rowData = this.SelectedFiles;
            if (rowData == null) { return; }
            // Only the first selected row is exported, even when several are selected.
            var sourceFile = rowData.First().FileInfo;

            // The proxy maps the export process's confirm and save-file tokens to this window's
            // message keys, so the process's dialogs are shown through this view.
            var msgProxy = this.CreateMessengerProxy();
            msgProxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnAltpFileView");
            msgProxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnAltpFileView");
            var export = new NaviFileExportProcess(msgProxy);
            export.ExportResourceFile(sourceFile);
        }

        #endregion

        #region 「削除」を実行するメソッド群

        /// <summary>
        /// 削除が可能かどうかを判断します。
        /// </summary>
        /// <returns>削除可能な状態ならtrue。</returns>
        protected override bool CanRemove() {
            if (!base.CanRemove()) { return false; }
            // Removal also needs an online host, on top of the base conditions.
            if (SelectedHostHolder.IsOnline == false) { return false; }

            return true;
        }

        /// <summary>
        /// 削除を行うときの処理です。
        /// </summary>
        /// <param name="rows">削除するファイルがあるリストの行情報。</param>
        protected override void InternalRemove(AltpFileRowInfo[] rows) {
            this.RemoveSelectedResourceFiles(rows);
        }
        #endregion

        #region 「複製」を実行するメソッド群

        /// <summary>
        /// 複製が可能かどうかを判断します。
        /// </summary>
        /// <returns>複製可能な状態ならtrue。</returns>
        protected override bool CanCopy() {
            // The base check is called but its result is discarded, so copy is always reported
            // unavailable.
            base.CanCopy();
            return false;
        }

        /// <summary>
        /// 複製を行うときの処理です。
        /// </summary>
        protected override void InternalCopy() {
        }

        #endregion

        #region 「貼付」を実行するメソッド群

        /// <summary>
        /// 貼付が可能かどうかを判断します。
        /// </summary>
        /// <returns>貼付可能な状態ならtrue。</returns>
        protected override bool CanPaste() {
            // As with copy, the base result is discarded and paste is always reported unavailable.
            base.CanPaste();
            return false;
        }

        /// <summary>
        /// 貼付を行うときの処理です。
        /// </summary>
        protected override void InternalPaste() {
        }

        #endregion

        #region 「編集」を実行するメソッド群

        /// <summary>
        /// 編集が可能かどうかを判断します。
        /// </summary>
        /// <returns>編集可能な状態ならtrue。</returns>
        protected override bool CanEdit() {
            if (!base.CanEdit()) {
                return false;
            }

            if (SelectedHostHolder.IsOnline == false) {
                return false;
            }

            // Editing needs exactly one selected row, after the base conditions and an online
            // host.
            var selectedFiles = this.SelectedFiles;
            if (selectedFiles == null || 1 != selectedFiles.Count) { return false; }
            {
                // A row whose File is an LmFileInfo of another type is rejected; a File that is
                // not an LmFileInfo, including null, passes this check.
                if (selectedFiles.First().File is LmFileInfo info && LmFileType.AlSettingFile != info.FileType) {
                    return false;
                }
            }

            // Finally, the external AL setting editor must be installed.
            return LmCore.ExternalCooperation.AlSettingEditorManager.CheckInstall();
        }

        /// <summary>
        /// 編集を行うときの処理です。
        /// </summary>
        protected override void InternalEdit() {
            var selectedFiles = this.SelectedFiles;
            if (selectedFiles == null) { return; }

            // A row holding a ResourceFile is opened in the external editor; for anything else a
            // new file is created for the selected host's serial number.
            if (selectedFiles.First().File is ResourceFile file) {
                LmCore.ExternalCooperation.AlSettingEditorManager.Edit(file);
                return;
            }
            LmCore.ExternalCooperation.AlSettingEditorManager.Create(SelectedHostHolder.SelectedHost.SerialNumber);
        }

        #endregion

        #region 「名称編集」を実行するメソッド群

        /// <summary>
        /// 名称変更機能は無し。
        /// </summary>
        protected override void InternalRename() {
        }

        #endregion

        #region 「閉じる」を実行するメソッド群

        /// <summary>
        /// このウィンドウを閉じます。
        /// </summary>
        private void Close() {
            // Subscribers to WindowCloseRequest receive this view model as sender and Cancel set
            // to false.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        #endregion

        #endregion

        #endregion
    }
}
