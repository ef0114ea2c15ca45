/*
 * Picks a local save path through a file dialog, checks it, runs the caller's save action there
 * and, when space runs out, lets the user pick other places until the saved data is copied or the
 * user gives up. The first pick and each retry pick go through the same three checks in order:
 * path length, path validity, write permission, each showing its own error. SaveToLocalFile turns
 * exceptions carrying a SaveException into results: lack of space goes to RetrySaveToLocalFile,
 * file I/O and permission failures become Failed, and anything else is rethrown. Results are
 * WinFileSaveResults values, with shared Cancel and Failed instances and a new instance holding
 * the path on success.
 */
namespace Navi.Process {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using LmCore.Utility;
    using LmData.Properties;
    using Navi.Messaging;
    using Navi.Utilities;

    /// <summary>
    /// Windowsファイルを保存する処理を定義する。
    /// </summary>
    internal class WinFileSaveProcess : ProcessBase {
        /// <summary>
        /// WinFileSaveProcessクラスのインスタンスを初期化する。
        /// </summary>
        /// <param name="msgrProxy">この処理に関連付いたメッセンジャー。</param>
        public WinFileSaveProcess(MessengerProxy msgrProxy) : base(msgrProxy) { }

        /// <summary>
        /// 通常のファイル保存設定
        /// </summary>
        /// <param name="destFilePath">選択した保存先ファイルフルパスの結果格納変数</param>
        /// <param name="message">メッセージ情報</param>
        /// <returns>保存先を決定できた場合はtrue、保存先が不正な場合はfalse、キャンセルした場合はnull</returns>
        public bool? SpecifySaveFilePath(out string destFilePath, SavingFileSelectionMessage2 message) {
            ThrowIf.Null(message, "message");

            // The response is an array of chosen paths; null or empty means the dialog was
            // cancelled, and only the first path is used.
            var filePath = GetResponse(WinFileSaveProcessToken.SaveFile, message)?.Response;
            if (filePath == null || filePath.Length == 0) {
                destFilePath = string.Empty;
                return null;
            }

            string savePath = filePath.First();
            // The extension is resolved from DefaultExt and SupportedExtentions before any check,
            // so the checks see the final path.
            string resolvedFilePath = WinFilePath.ResolveFileExtension(savePath, message.DefaultExt, message.SupportedExtentions);

            // The checks stop at the first failure, so the user sees only one error per attempt.
            if (!this.ShowErrorIfPathTooLong(resolvedFilePath)) {
                destFilePath = string.Empty;
                return false; // 保存できなかった 
            }

            if (!this.ShowErrorIfInvalidPath(resolvedFilePath)) {
                destFilePath = string.Empty;
                return false; // 保存できなかった 
            }

            if (!this.ShowErrorIfInvalidWritePermission(resolvedFilePath)) {
                destFilePath = string.Empty;
                return false; // 保存できなかった 
            }

            destFilePath = resolvedFilePath;
            return true; // 保存先を決定できた 
        }


        /// <summary>
        /// ファイル保存をする。
        /// </summary>
        /// <param name="saveAction">ファイル保存する処理を定義したアクション</param>
        /// <param name="message">メッセージ情報</param>
        /// <returns>保存結果</returns>
        public WinFileSaveResults SaveToLocalFile(Action<string> saveAction, SavingFileSelectionMessage2 message) {

            ThrowIf.Null(saveAction, "saveAction");
            ThrowIf.Null(message, "message");

            // null maps to the shared Cancel result and false to Failed; the save action never
            // runs in those cases.
            bool? isContinue = this.SpecifySaveFilePath(out string destFilePath, message);
            if (isContinue == null) {
                return WinFileSaveResults.Cancel;
            }
            else if (!isContinue ?? false) {
                return WinFileSaveResults.Failed;
            }

            SaveException childException = null;
            try {
                saveAction(destFilePath);
            }
            catch (Exception ex) {
                // The SaveException is looked up in the exception chain; when none is found the
                // reason is null and the default branch rethrows the original exception.
                SaveException aex = ex.FindException<SaveException>();
            SaveFailureReason? reason = aex?.Reason;
                switch (reason) {
                    case SaveFailureReason.NotEnoughFreeSpace:
                        // Lack of space is only recorded here, so the retry dialogs run after the
                        // catch block ends.
                        childException = aex;
                        break;

                    case SaveFailureReason.FileIOError:
                    case SaveFailureReason.InvalidWritePermission:
                        this.ShowFileSaveFailed(aex);
                        return WinFileSaveResults.Failed;

                    default:
                        throw; // 想定外の例外は再スローします。
                }
            }

            if (childException != null) {
                // 空き容量が足らなかったため、ドライブを変えてやりなおす
                return this.RetrySaveToLocalFile(childException, message);
            }
            else {
                return new WinFileSaveResults(destFilePath);
            }
        }

        /// <summary>
        /// 空き容量が足りないエラーだった場合に別のドライブなどに書き込みのリトライをします。
        /// </summary>
        /// <param name="refException">空き容量不足で発生した例外</param>
        /// <param name="message">メッセージ情報</param>
        /// <returns>ユーザー操作の結果</returns>
        public WinFileSaveResults RetrySaveToLocalFile(SaveException refException, SavingFileSelectionMessage2 message) {
            ThrowIf.Null(refException, "refException");
            ThrowIf.Null(message, "message");
            // Only a lack-of-space exception is accepted, because its RetryFilePath is the file
            // copied to the new location.
            if (SaveFailureReason.NotEnoughFreeSpace != refException.Reason) {
                throw new ArgumentException("Reason isn't NotEnoughFreeSpace.");
            }

            string resolvedFilePath;
            // Each turn first reports the lack of space, then asks for a new place with a copy of
            // the original message.
            while (true) { // 記録先を指定してもらってもう一度記録する
                this.ShowNotEnoughFreeSpaceError();

                var msg = new SavingFileSelectionMessage2(message);
                var filePath = GetResponse(WinFileSaveProcessToken.SaveFile, msg)?.Response;
                if (filePath == null || filePath.Length == 0) {
                    // Cancelling, and each failed check below, deletes the pending retry file
                    // before returning.
                    WinFileSystemHelper.DeleteFile(refException.RetryFilePath);
                    return WinFileSaveResults.Cancel;
                }
                string savePath = filePath.First();
                resolvedFilePath = WinFilePath.ResolveFileExtension(savePath, msg.DefaultExt, msg.SupportedExtentions); 

                // 指定した保存先に保存する
                if (!this.ShowErrorIfPathTooLong(resolvedFilePath)) {
                    WinFileSystemHelper.DeleteFile(refException.RetryFilePath);
                    return WinFileSaveResults.Failed;
                }

                if (!this.ShowErrorIfInvalidPath(resolvedFilePath)) {
                    WinFileSystemHelper.DeleteFile(refException.RetryFilePath);
                    return WinFileSaveResults.Failed;
                }

                if (!this.ShowErrorIfInvalidWritePermission(resolvedFilePath)) {
                    WinFileSystemHelper.DeleteFile(refException.RetryFilePath);
                    return WinFileSaveResults.Failed;
                }

                try {
                    SaveHelper.CopySavedFileToLocalFile(refException.RetryFilePath, resolvedFilePath);
                }
                catch (Exception ex) {
                    SaveException errex = ex.FindException<SaveException>();
                    SaveFailureReason? reason = errex?.Reason;
                    switch (reason) {
                        case SaveFailureReason.NotEnoughFreeSpace:
                            // Another lack of space keeps the retry file and starts the loop
                            // again, so the user can keep picking places until one works or they
                            // cancel.
                            continue; // 記録先リトライ
                        default:
                            WinFileSystemHelper.DeleteFile(refException.RetryFilePath);
                            // Any other failure deletes both the retry file and the chosen
                            // destination before choosing between Failed and rethrowing.
                            WinFileSystemHelper.DeleteFile(resolvedFilePath); // 失敗だったみたいだから

                        switch (reason) {
                            case SaveFailureReason.FileIOError:
                            case SaveFailureReason.InvalidWritePermission:
                                this.ShowFileSaveFailed(errex);
                                return WinFileSaveResults.Failed;

                            default:
                                throw; // 想定外の例外は再スローします。
                        }
                    }
                }
                // The loop is left only after a successful copy, so resolvedFilePath is always
                // assigned when the result is built.
                break;
            }

            // ファイルパスを指定したもので
            return new WinFileSaveResults(resolvedFilePath);
        }

        private bool ShowErrorIfPathTooLong(string path) {
            if (WinFilePath.IsPathTooLong(path)) {
                this.ShowError(WinFilePath.PathTooLongErrorMessage);
                return false; // パスが長かった
            }
            return true; // パスが短くてOK
        }

        private bool ShowErrorIfInvalidPath(string path) {
            if (!WinFilePath.CanCreateFileInfo(path)) {
                this.ShowFileSaveFailed(null);
                return false; // パスが不正だったからreturn
            }
            return true; // パスが正しい場合
        }

        private bool ShowErrorIfInvalidWritePermission(string path) {
            if (!WinFileSystemHelper.HasWriteFilePermission(path)) {
                this.ShowFileSaveFailed(null);
                return false; // 書き込み権限が無くて保存できなかったからreturn
            }
            return true; // 書き込み権限ありだから保存できる
        }

        /// <summary>
        /// Logs the exception's flattened details when one is given, then shows the E2101 error;
        /// the path checks pass null, so only the message is shown.
        /// </summary>
        internal void ShowFileSaveFailed(SaveException ex) {
            if (ex != null) {
                ex.WriteFlattenedExceptionToLog();
            }
            this.ShowError(StringHelper.GetErrorMessage("E2101"));
        }

        internal void ShowNotEnoughFreeSpaceError() {
            this.ShowError(StringHelper.GetErrorMessage("E2102"));
        }

        private void ShowError(string text) {
            // Null or empty text shows nothing.
            if (string.IsNullOrEmpty(text)) {
                return;
            }

            var msgCaption = Resources.RES_Error;
            var icon = MessageBoxImage.None;
            var buttons = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;
            var msgInfo = new ConfirmationMessage2(text, msgCaption,
                icon, buttons, defaultResult);
            this.Raise(WinFileSaveProcessToken.Confirm, msgInfo);
        }
    }

    /// <summary>
    /// Holds the outcome of a save; SavedFileName is set only by the public constructor, so it
    /// stays null for the shared Cancel and Failed instances.
    /// </summary>
    class WinFileSaveResults {

        public enum ResultType {
            Succeeded,
            /// <summary>
            /// OK is an alias with the same value as Succeeded.
            /// </summary>
            OK = Succeeded,
            Failed,
            Cancel,
        }

        public static WinFileSaveResults Cancel { get; private set; }
        public static WinFileSaveResults Failed { get; private set; }

        /// <summary>
        /// Cancel and Failed are single shared instances created once, so every cancelled or failed
        /// save returns the same object.
        /// </summary>
        static WinFileSaveResults() {
            Cancel = new WinFileSaveResults(ResultType.Cancel);
            Failed = new WinFileSaveResults(ResultType.Failed);
        }

        public WinFileSaveResults(string savedFileName)
            : this(ResultType.Succeeded) {
            this.SavedFileName = savedFileName;
        }

        protected WinFileSaveResults(ResultType result) {
            this.Result = result;
        }

        public ResultType Result { get; private set; }
        public string SavedFileName { get; private set; }
    }
}
