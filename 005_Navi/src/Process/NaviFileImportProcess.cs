/*
 * Imports a marking file into the file currently being edited, either into a slot the user picks
 * after loading or into a row given by the caller. Each import path makes a temporary working
 * folder and deletes it in a finally block. The source file is unpacked or converted as a busy
 * operation on a separate task, and its spec version is checked. It is then handed to
 * MarkFileImportService, and the recent-file list is updated on success. The class passes itself
 * to MarkFileImportService.Create as the interaction object, and its interface methods forward
 * confirmations and errors to other processes or the messenger.
 */
using Livet.Messaging;
using LmCore;
using LmCore.Backup;
using static LmCore.CommonFeatures;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using Navi.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Navi.Process
{
    internal class NaviFileImportProcess : ProcessBase, IMarkFileImportInteraction
    {
        /// <summary>
        /// Every helper process created in this class reuses the same messenger proxy, so their
        /// dialogs go through the same view.
        /// </summary>
        public NaviFileImportProcess(MessengerProxy msgrProxy) : base(msgrProxy) { }

        #region インポート処理

        /// <summary>
        /// 現在編集中のファイルにファイルをインポートする
        /// </summary>
        public void ImportFile()
        {
            var saveProc = new CurrentFileSaveProcess(_msgrProxy);
            // The current file is offered for saving before any source file is chosen, and a
            // Cancel answer ends the import with nothing selected; any other save result carries
            // on.
            var result = saveProc.SaveWithConfirm(SaveConfirmRoutedAction.SelectFile);
            if (SaveProcessResult.Cancel == result) return;

            // includeConv is false here, so only marker and MARKING files are offered, and this
            // path never goes through old-format conversion.
            if (!SelectImportingFilePath(false, out var path)) return;


            // 作業フォルダ作成
            string workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.OldFileConversion);

            // The finally block removes the working folder on every early return and on exceptions
            // thrown inside the try.
            try
            {
                // インポートファイル名
                string filename = PathHelper.GetFileName(path);

                // ビジー操作でインポートファイルを展開する
                var imptResult = LongOperationExecuter.Execute(
                    async () => await this.OpenImportingFileAsync(path, workingDir),
                    m => GetResponse(NaviFileImportProcessToken.Busy, m));

                #region 解凍ファイルを確認する

                // A null result means the unpacking produced nothing, and a declined newer-spec
                // warning also stops here, before the file-number selector is shown.
                var imptConfirmed = this.OnOpenedArchivedMarkingFile(imptResult);
                if (!imptConfirmed) return;

                #endregion

                #region 読み込むファイル番号を選択する

                // False comes back when the user refuses to overwrite an occupied slot or when the
                // import service reports failure.
                imptConfirmed = this.ImportOpenedFileWithSelectFileNo(imptResult, filename);
                if (!imptConfirmed) return;

                #endregion

                // The source path goes to the recent-file list only after both checks have passed.
                this.OnFileImported(path);
            }
            finally
            {
                // 解凍パスを削除する
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
        }

        /// <summary>
        /// インポート操作：選択操作（接着/置換）の結果をユーザーに確認する
        /// </summary>
        public void ImportFile(MarkFileRowInfo row)
        {
            // An occupied row is confirmed for overwriting before the file dialog opens, so
            // cancelling here never shows the dialog.
            if (!row.IsEmpty)
            {
                if (!this.ConfirmOverwrite(row.Filename))
                {
                    return;
                }
            }

            // インポートファイルパス指定
            if(!SelectImportingFilePath(true,out var path)) return;

            // The row's inner file number is the fixed target, so no selector is shown on this
            // path.
            int fileNo = row.InnerFileno;

            // Packaging types are tested first, then conversion types. A path that neither utility
            // recognises returns without any message.
            NaviFileType archType = PackagingUtil.GetInstance().ConvertToFileType(path);
            if(NaviFileType.UnknownFile != archType)
            {
                ImportArchivedMarkingFile(path, fileNo);
                return;
            }

            NaviFileType convType = ConversionUtil.GetInstance().ConvertToFileType(path);
            if(NaviFileType.UnknownFile != convType)
            {
                this.ImportCompatibleMarkingFile(path, fileNo);
                return;
            }
        }

        /// <summary>
        /// インポートファイルパスの取得を行う
        /// </summary>
        private bool SelectImportingFilePath(bool includeConv, out string path)
        {
            // The local iterator builds the file-type filter lazily when the dialog enumerates it.
            // NlmFile is added only when includeConv is true. ZlmFile is added only when, in
            // addition, the host model name starts with the series constant. A null Host gives a
            // null name, so ZlmFile is left out.
            IEnumerable<NaviFileType> ExtGen()
            {
                yield return NaviFileType.MarkerFile;
                yield return NaviFileType.MARKING;
                if (includeConv)
                {
                    yield return NaviFileType.NlmFile;
                    string? modelName = MarkingDataManager.Host?.ModelName;
                    if (!string.IsNullOrEmpty(modelName) && modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpZv))
                    {
                        yield return NaviFileType.ZlmFile;
                    }
                }
            }

            var openProc = new NaviFileOpenProcess(_msgrProxy);
            // The dialog's boolean result is returned as is, and the chosen path comes back
            // through the out parameter.
            return openProc.ShowOpenFileDialog(ExtGen(), out path);
        }

        /// <summary>
        /// 解凍マーキングデータを現在編集中のファイルにインポートする
        /// </summary>
        private void ImportArchivedMarkingFile(string path, int targetFileNo)
        {
            // 作業フォルダ作成
            string workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.OldFileConversion);

            try
            {
                // ビジー操作でインポートファイルを展開する
                var imptResult = LongOperationExecuter.Execute(
                    async() => await this.OpenImportingFileAsync(path, workingDir),
                    m => GetResponse(NaviFileImportProcessToken.Busy, m));

                #region 解凍ファイルを確認する

                // Same version check as in the parameterless ImportFile, but the target number is
                // already known from the row.
                var imptConfirmed = this.OnOpenedArchivedMarkingFile(imptResult);
                if (!imptConfirmed) return;

                #endregion

                // インポートファイル名
                string filename = PathHelper.GetFileName(path);

                #region 読み込みファイル番号を確認する

                imptConfirmed = this.ImportOpenedFile(imptResult, targetFileNo, filename);
                if (!imptConfirmed) return;

                #endregion

                this.OnFileImported(path);
            }
            finally
            {
                // 解凍パスを削除する
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
        }

        /// <summary>
        /// LMC,ND,nd形式のマーキングデータを現在編集中のファイルにインポートする
        /// </summary>
        private void ImportCompatibleMarkingFile(string path, int targetFileNo)
        {
            var openProc = new NaviFileOpenProcess(_msgrProxy);

            #region 指定されたファイルの変換先を取得する

            // A null result means no conversion target was obtained. The method returns before any
            // working folder is created, so nothing needs cleaning up.
            var requestData = openProc.GetFileConversionTargetModels(path, true);
            if (requestData is null) return;

            #endregion

            // 作業フォルダ作成
            string workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.OldFileConversion);

            try
            {
                // The request gets the source and working folder only after the folder exists,
                // inside the try, so the finally block covers it.
                requestData.SourceFilePath = path;
                requestData.WorkingDir = workingDir;

                #region インポートファイルを変換する

                // ビジー操作で互換ファイルを変換する
                var imptResult = LongOperationExecuter.Execute(
                    async() => await this.OpenImportingCompatibleFileAsync(requestData),
                    m => GetResponse(NaviFileImportProcessToken.Busy, m));

                // A null conversion result ends the import without showing the conversion log.
                if (imptResult is null) return;

                // The log dialog is shown even when the result has no log, with an empty string in
                // its place.
                string log = imptResult.GetFileConversionLog() ?? string.Empty;
                openProc.ShowOldFileConversionLogDialog(log);

                #endregion

                #region 読み込むファイル番号を確認する

                string filename = PathHelper.GetFileName(path);
                var imptConfirmed = this.ImportOpenedFile(imptResult, targetFileNo, filename);
                if (!imptConfirmed) return;

                #endregion

                this.OnFileImported(path);
            }
            finally
            {
                // 解凍パスを削除する
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
        }
        #endregion

        #region Dependency

        /// <summary>
        /// アーカイブファイルの解凍処理を行う
        /// </summary>
        private async Task<FileImportResult?> OpenImportingFileAsync(string path, string workingDir)
        {
            // The function-limit checker is cloned before the task starts, so the work on the
            // other task uses its own copy rather than reading FunctionLimitChecker.Current there.
            var funcLimChecker = FunctionLimitChecker.Current.CreateClone<IFunctionLimitChecker>();
            var imptResult = await Task.Factory.StartNew(
                () => FileImportUtil.GetInstance().OpenImportingFile(path, workingDir, funcLimChecker));
            return imptResult;
        }

        /// <summary>
        /// 互換ファイルの変換処理を行う
        /// </summary>
        private async Task<FileImportResult?> OpenImportingCompatibleFileAsync(FileConversionRequestData requestData)
        {
            // Same cloning as for archive files, for the same reason, before the conversion runs
            // as a separate task.
            var funcLimChecker = FunctionLimitChecker.Current.CreateClone<IFunctionLimitChecker>();
            var imptResult = await Task.Factory.StartNew(
                () => FileImportUtil.GetInstance().OpenImportingCompatibleFile(requestData, funcLimChecker));
            return imptResult;
        }

        /// <summary>
        /// 開かれたマーキングファイルに対する準備作業
        /// </summary>
        private bool OnOpenedArchivedMarkingFile(FileImportResult? imptResult)
        {
            // A null result fails silently here; no message is shown for it.
            if (imptResult is null) return false;

            return this.ConfirmSpecVersion(imptResult.GetSpecVersion());
        }
        
        /// <summary>
        /// 開かれたマーキングファイルを所定の場所に読み込む：ファイル番号をユーザーに選択してもらう
        /// </summary>
        private bool ImportOpenedFileWithSelectFileNo(FileImportResult imptResult, string fileName)
        {
            // isContinue is changed only inside SelectFileAction, so the returned value reflects
            // whatever the callback set while the selector was raised.
            bool isContinue = true;
            // The view model is disposed when this method returns, after Raise has completed.
            using var vm = new MarkFileSelectorViewModel(true);
            vm.Initialize(true);
            vm.SelectFileAction = result =>
            {
                #region 上書きの警告

                // A null FileInfo marks an empty slot, which is imported without an overwrite
                // prompt.
                if (result.FileInfo is not null && !this.ConfirmOverwrite(result.FileInfo.Filename))
                {
                    isContinue = false;
                    return;
                }
                #endregion

                #region インポート処理

                bool imptConfirmed = ImportOpenedFile(imptResult, result.FileNo, fileName);
                if (!imptConfirmed)
                {
                    isContinue = false;
                    return;
                }
                else
                {
                    // 現在のファイル番号を更新する．
                    var currFileSelProc = new CurrentFileSelectionProcess(_msgrProxy);
                    // After a successful import, the editor switches its current file to the slot
                    // that was just filled.
                    currFileSelProc.SelectFile(result.FileNo);
                }
                #endregion
            };
            var message = new GenericInteractionMessage<object>(vm);
            // isContinue is read right after Raise, so the result depends on the selector's
            // callback having run before Raise returns.
            this.Raise(NaviFileImportProcessToken.Select, message);
            return isContinue;
        }

        /// <summary>
        /// 開かれたマーキングファイルを所定の場所に読み込む
        /// </summary>
        private bool ImportOpenedFile(FileImportResult imptResult, int targetFileNo, string fileName)
        {
            var service = MarkFileImportService.Create(this);
            var param = MarkFileImportParameter.CreateForFromFile(imptResult, targetFileNo, fileName, true);
            // A service that could not be created counts as a failed import, the same as Import
            // returning false.
            return service?.Import(param, null) ?? false;
        }

        /// <summary>
        /// ファイルの読み込みに成功したときの処理
        /// </summary>
        private void OnFileImported(string path)
        {
            // The original source path is recorded, not the temporary working copy.
            LastAccessFileHelper.GetInstance().UpdateAccessFilesList(path);
        }


        #region Model通知(Data > Process)

        private bool ConfirmOverwrite(string filename)
        {
            #region interaction

            // Message E2033 is formatted with the name of the file that would be overwritten.
            string notification = StringHelper.GetErrorMessage("E2033", new string[] { filename });
            string title = LmData.Properties.Resources.Information;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.OKCancel;
            // Cancel is the default button, and a missing response becomes false, so a dialog
            // closed without an answer does not overwrite.
            var result = MessageBoxResult.Cancel;
            var message = new ConfirmationMessage2(notification, title, image, button, result);
            bool? response = this.GetResponse(NaviFileImportProcessToken.Confirm, message)?.Response;

            #endregion
            return response ?? false;
        }

        private bool ConfirmSpecVersion(string specVersion)
        {
            // When the imported spec version is not newer than the current one, the import
            // continues without any prompt.
            if (!LmCore.Utility.SpecVersion.Current.IsNewerVersion(specVersion)) return true;

            #region interaction

            // The newer-version warning names the application and asks Yes or No, with No as the
            // default, so an unanswered dialog stops the import.
            string notification = StringHelper.GetErrorMessage("E2088", new string[] { LmData.Properties.Constants.Default.ApplicationName });
            string title = LmData.Properties.Resources.Information;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.YesNo;
            var result = MessageBoxResult.No;
            var message = new ConfirmationMessage2(notification, title, image, button, result);
            bool? response = this.GetResponse(NaviFileImportProcessToken.Confirm, message)?.Response;

            #endregion
            return response ?? false;
        }
        #endregion

        #region Call interface(Data > Process)

        /// <summary>
        /// The decision is delegated to the filtering process, which uses the same messenger proxy.
        /// </summary>
        public bool ConfirmFilterResults(string userMessage)
        {
            var proc = new MarkingDataFilteringProcess(_msgrProxy);
            return proc.ConfirmFilterResults(userMessage);
        }

        public void HandleError(MarkFileImportErrorCode code, string message)
        {
            // Only these four codes show a message; None, FileSendFailed and any other code are
            // dropped silently.
            switch(code)
            {
                case MarkFileImportErrorCode.InvalidMarkingDataCount:
                case MarkFileImportErrorCode.InvalidCounterCount:
                case MarkFileImportErrorCode.InvalidResourceFileCount:
                case MarkFileImportErrorCode.OverCapacity:
                    showError();
                    break;
                case MarkFileImportErrorCode.None:
                case MarkFileImportErrorCode.FileSendFailed:
                default:
                    break;
            }

            // The message text comes from the caller unchanged, and only the title is taken from
            // resources.
            void showError()
            {
                #region interaction

                string title = LmData.Properties.Resources.RES_Error;
                var image = MessageBoxImage.None;
                var button = MessageBoxButton.OK;
                var result = MessageBoxResult.OK;
                var notification = new ConfirmationMessage2(message, title, image, button, result);
                // Raise is used instead of GetResponse because the error box has only OK and its
                // answer is not needed.
                this.Raise(NaviFileImportProcessToken.Confirm, notification);
                #endregion
            }
        }

        /// <summary>
        /// canSelectNo allows a third answer, so null, true and false from the logo process are
        /// passed back unchanged.
        /// </summary>
        public bool? ConfirmOverwriteResourceFile(ResourceFile resourceFile)
        {
            var proc = new LogoFileImportProcess(_msgrProxy);
            return proc.ConfirmOverwrite(resourceFile, canSelectNo: true);
        }

        public bool ConfirmVecFileContents(IEnumerable<ResourceFile> resourceFiles, BwDoWorkEventContext bwContext)
        {
            var proc = new LogoFileImportProcess(_msgrProxy);
            // Only the cancel flag of the background-work context is passed on, not the context
            // itself.
            return proc.ConfirmVecFileContents(resourceFiles, bwContext.IsCancel);
        }
        #endregion

        #endregion
    }
}
