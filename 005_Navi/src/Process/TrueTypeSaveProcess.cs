/*
 * Before a marking file is saved, registers each TTD resource that its TrueType objects are still
 * editing, so the save does not write over data another file still uses. Both public entry points
 * first check for editing objects; the confirm variant asks the user before going on. The work
 * then runs synchronously on the UI dispatcher while the file's IsUpdating flag is set. For each
 * edited TTD name, the file numbers referencing its registered copy are looked up; if any file
 * other than the destination uses it, the user chooses to overwrite, save under a new name through
 * a rename dialog, or cancel. Every path returns whether the save may go on, with false on cancel
 * or failure.
 */
namespace Navi.Process {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using LmCore;
    using LmCore.MarkingData;
    using LmCore.MarkingEdit;
    using LmCore.Session;
    using LmCore.Utility;
    using LmData.Properties;
    using LmVect;
    using Livet;
    using Livet.Messaging;
    using Navi.Messaging;
    using Navi.Utilities;
    using Navi.ViewModels;

    /// <summary>
    /// TTDファイルを保存する処理を定義する。
    /// </summary>
    internal class TrueTypeSaveProcess : ProcessBase {
        /// <summary>
        /// TrueTypeSaveProcessクラスのインスタンスを初期化する。
        /// </summary>
        /// <param name="msgrProxy">この処理に関連付いたメッセンジャー。</param>
        public TrueTypeSaveProcess(MessengerProxy msgrProxy) : base(msgrProxy) { }

        /// <summary>
        /// 保存前に、保存するファイルが参照しているTTDファイルが上書きされないように別名に切り替えて参照できるようにします。
        /// 切り替え先を指定できます。
        /// コミットしている（未保存）データが上書き保存されてしまうのを防ぎます。
        /// </summary>
        /// <param name="target">別名にするファイル</param>
        /// <param name="dstFileNo">切り替え先のファイル番号</param>
        /// <returns>このメソッドの処理後に保存処理の続行が可能かどうか</returns>
        public bool ReplaceTrueTypeObjects(MarkingFile target, int? dstFileNo) {

            // Nothing is registered when no object is editing, and the save may continue.
            bool existsUnsavedTrueTypeObject = this.HasUnsavedTrueTypeObjects(target);
            if (existsUnsavedTrueTypeObject) {
                // A null dstFileNo makes the core use the target's own ID as the destination file
                // number.
                bool isContinue = this.ReplaceTrueTypeObjectsSync(target, dstFileNo);
                if (!isContinue) {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 保存前に、保存するファイルが参照しているTTDファイルが上書きされないように切り替えるかを確認します。
        /// コミットしている（未保存）データが上書き保存されてしまうのを防ぎます。
        /// </summary>
        /// <param name="target">確認対象のファイル</param>
        /// <returns>このメソッドの処理後に保存処理の続行が可能かどうか</returns>
        public bool ReplaceTrueTypeObjectsWithConfirm(MarkingFile target) {

            bool existsUnsavedTrueTypeObject = this.HasUnsavedTrueTypeObjects(target);
            if (existsUnsavedTrueTypeObject) {
                string msg = StringHelper.GetErrorMessage("E2109");
                string title = Resources.Information;
                MessageBoxImage icon = MessageIconHelper.GetMessgeIcon("E2109");

                ConfirmationMessage2 info = new ConfirmationMessage2(
                    msg, title, icon, MessageBoxButton.YesNoCancel, MessageBoxResult.Cancel);

                // Yes replaces and continues, No continues without replacing anything, and Cancel
                // stops the save; the null-conditional makes a missing response count as Cancel
                // too.
                bool? isContinue = GetResponse(TrueTypeSaveProcessToken.Confirm, info)?.Response;

                if (isContinue != null) {
                    if ((bool)isContinue) {
                        bool isSucceeded = this.ReplaceTrueTypeObjectsSync(target, null);
                        if (!isSucceeded) {
                            return false;
                        }
                    }
                }
                else {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// ファイルが編集中（未保存）のTTDオブジェクトを含むかを返します。
        /// </summary>
        /// <param name="target">確認するファイル</param>
        /// <returns>編集中のTTDオブジェクトがある場合はtrue</returns>
        private bool HasUnsavedTrueTypeObjects(MarkingFile target) {
            // The loop returns on the first editing object found, so the sequence is not counted
            // in full.
            var editingTrueTypeObjects = target.FindObjects<TrueTypeObject>(o => o.IsEditing);
            foreach (var _ in editingTrueTypeObjects) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ファイルが参照するTTDファイルのうち編集中のものを登録します。
        /// UIスレッドで実行し、実行中は<see cref="MarkingFile.IsUpdating"/>をtrueにします。
        /// </summary>
        /// <param name="sourceFile">TTDファイルを別名に切り替えるファイル</param>
        /// <param name="dstFileNo">切り替え時に参照するファイル番号</param>
        /// <returns>このメソッドの処理後に保存処理の続行が可能かどうか</returns>
        private bool ReplaceTrueTypeObjectsSync(MarkingFile sourceFile, int? dstFileNo) {
            if (sourceFile == null) {
                throw new ArgumentNullException("sourceFile");
            }

            try {
                // IsUpdating stays true for the whole synchronous dispatcher call and is reset in
                // finally, even when the work throws.
                sourceFile.IsUpdating = true;
                bool isContinue = false;
                Exception innerException = null;
                // Invoke blocks until the UI thread finishes; an exception there is caught and
                // stored, then rethrown on the calling thread wrapped in an AggregateException.
                Livet.DispatcherHelper.UIDispatcher.Invoke(() => {
                    try {
                        isContinue = this.ReplaceTrueTypeObjectsCore(sourceFile, dstFileNo);
                    }
                    catch (Exception ex) {
                        innerException = ex;
                    }
                });
                if (innerException != null) {
                    throw new AggregateException(new[] { innerException });
                }
                return isContinue;
            }
            finally {
                sourceFile.IsUpdating = false;
            }
        }

        /// <summary>
        /// ファイルが参照するTTDファイルのうち編集中のものを登録します。
        /// 他のファイルからも参照されている場合は、上書きするか別名で登録するかをユーザーに確認します。
        /// </summary>
        /// <param name="sourceFile">TTDファイルを別名に切り替えるファイル</param>
        /// <param name="dstFileNo">切り替え時に参照するファイル番号</param>
        /// <returns>このメソッドの処理後に保存処理の続行が可能かどうか</returns>
        private bool ReplaceTrueTypeObjectsCore(MarkingFile sourceFile, int? dstFileNo) {
            if (sourceFile == null) {
                throw new ArgumentNullException("sourceFile");
            }

            // The destination defaults to the source file's own ID; with a dstFileNo of 12, the
            // reference check below treats file 12 as the destination instead.
            int dstFileNoImpl = sourceFile.ID;
            if (dstFileNo != null) {
                dstFileNoImpl = (int)dstFileNo;
            }
            // All TrueType objects, editing or not, are kept because the helpers below switch or
            // end editing on every object sharing a TTD name.
            var allObjects = sourceFile.FindObjects<TrueTypeObject>()
                                       .ToArray();
            var editingObjects = allObjects.Where(o => o.IsEditing).ToArray();
            if (editingObjects.Count() == 0) {
                return true;
            }

            // Collects the distinct TTD names of editing objects; List.Contains uses ordinal
            // string equality, so names differing only in case are handled separately.
            List<string> existingTrueTypeFileNames = new List<string>();
            foreach (var aObj in editingObjects) {
                if (!existingTrueTypeFileNames.Contains(aObj.DataResourceKey)) {
                    existingTrueTypeFileNames.Add(aObj.DataResourceKey);
                }
            }

            // tuple( Key=TTDファイル名, Value=対象が参照しているファイルのファイル番号の一覧 )
            var referenceTTDInfo = new List<Tuple<string, IEnumerable<int>>>();
            var logoFileRegSpec = LogoFileRegistrationSpec.GetInstance();
            // Reference lists are gathered for every name before the loop below registers
            // anything.
            foreach (var ttdName in existingTrueTypeFileNames) {
                var registedFile = logoFileRegSpec.GetRegisteredFile(ttdName);
                var referingFileNos = this.FindReferencedFileNumbers(registedFile);
                referenceTTDInfo.Add(Tuple.Create(ttdName, referingFileNos));
            }

            bool isContinue = true;
            foreach (var info in referenceTTDInfo) {
                var ttdName = info.Item1;
                var referingFileNos = info.Item2;
                // Each name goes through one branch; the first cancel or failed step breaks out,
                // leaving later names unprocessed and returning false.
                if (this.IsReferencedInMultipleFiles(referingFileNos, dstFileNoImpl)) {
                    // Yes registers the edited TTD under its current name, No opens the rename
                    // dialog, and Cancel stops.
                    var isOverwrite = this.ConfirmOverwriteForMultipleFiles(ttdName, referingFileNos, dstFileNoImpl);
                    if (isOverwrite == null) { // キャンセル
                        isContinue = false;
                        break;
                    }
                    else if (!(bool)isOverwrite) { // いいえ
                        if (this.ShowRenameDialog(dstFileNoImpl, ttdName, allObjects)) {
                        }
                        else {
                            isContinue = false;
                            break;
                        }
                    }
                    else { // はい
                        if (this.AddSoleResource(ttdName, allObjects)) {
                        }
                        else {
                            isContinue = false;
                            break;
                        }
                    }
                }
                else { // 保存先のファイルのみ参照している場合はそのまま登録する
                    // Reached when only the destination references the name, or no file at all, so
                    // it is registered under its current name without asking.
                    if (this.AddSoleResource(ttdName, allObjects)) {
                    }
                    else {
                        isContinue = false;
                        break;
                    }
                }
            }
            return isContinue;
        }

        /// <summary>
        /// 指定されたTTDファイル名を参照している編集中のTTDオブジェクトからTTDファイルを作成して登録します。
        /// </summary>
        /// <param name="targetTtdFileName">対象のTTDファイル名</param>
        /// <param name="targetObjects">対象のTTDオブジェクト</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool AddSoleResource(string targetTtdFileName, IEnumerable<TrueTypeObject> targetObjects) {
            var logoFileRegSpec = LogoFileRegistrationSpec.GetInstance();
            string errorMessage = string.Empty;
            // When ExceedsLimit returns false for the name, its out message is shown and nothing
            // is generated or registered.
            if (!logoFileRegSpec.ExceedsLimit(targetTtdFileName, out errorMessage)) {
                this.ShowError(errorMessage);
                return false;
            }

            // Matches by resource key ignoring case; for the calls in this class First always
            // finds an object, because the name came from an editing object in the same
            // collection.
            var targetPair = targetObjects.Where(o => StringHelper.CompareOrdinalIgnoreCase(o.DataResourceKey, targetTtdFileName)).ToList();
            TrueTypeObject first = targetPair.First();
            // Only the first matching object generates the TTD file, and its VECFilePath is the
            // file registered for the whole group.
            TrueTypeVecHelper.GenerateTtdFile(first);

            var fileInfo = logoFileRegSpec.CreateNewResource(first.VECFilePath, string.Empty, string.Empty);
            if (!this.AddTtdResource(fileInfo, out errorMessage)) {
                this.ShowError(errorMessage);
                return false;
            }

            // 対象に指定されていたオブジェクトの編集を保存完了とする
            foreach (var obj in targetPair) {
                // Every object sharing the name, including ones that were not editing, has its
                // editing ended once registration succeeded.
                TtdFileEditHelper.GetInstance().EndEdit(obj);
            }
            return true;
        }

        /// <summary>
        /// 指定された別名で編集中のTTDファイルを登録し、対象のTTDオブジェクトの参照先を切り替えます。
        /// </summary>
        /// <param name="targetTtdFileName">元のTTDファイル名</param>
        /// <param name="newName">新しいファイル名（拡張子なし）</param>
        /// <param name="targetObjects">対象のTTDオブジェクト</param>
        /// <param name="errorMessage">失敗時のエラーメッセージ</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool AddRenamedResource(string targetTtdFileName, string newName, IEnumerable<TrueTypeObject> targetObjects, out string errorMessage) {
            errorMessage = string.Empty;
            var logoFileRegSpec = LogoFileRegistrationSpec.GetInstance();
            MarkingDataManager manager = CommonFeatures.MarkingDataManager;

            // newName arrives without an extension; the TTD extension is appended before the limit
            // check, and a false result returns with the check's message for the rename dialog to
            // show.
            string newFileName = newName + LmFileType.TtdFile.GetFileExtension();
            if (!logoFileRegSpec.ExceedsLimit(newFileName, out errorMessage)) {
                return false;
            }

            // 登録済みのTTDファイルを新しい名前のファイルにして登録する
            ResourceFile origFileInfo = logoFileRegSpec.GetRegisteredFile(targetTtdFileName);
            // Only when the registered copy exists on disk is it duplicated under the new name in
            // the same directory and registered; otherwise this step is skipped and the objects
            // are still repointed below.
            if (origFileInfo != null && File.Exists(origFileInfo.Filepath)) {
                string logoDir = Path.GetDirectoryName(origFileInfo.Filepath);
                string newFullname = Path.Combine(logoDir, newFileName);

                // Names that differ ignoring case copy the file with overwrite, keeping the
                // original; names equal ignoring case, a case-only change, move the file instead.
                if (!StringHelper.CompareOrdinalIgnoreCase(targetTtdFileName, newFileName)) {
                    WinFileSystemHelper.Copy(origFileInfo.Filepath, newFullname, true);
                }
                else {
                    File.Move(origFileInfo.Filepath, newFullname);
                }


                // 新しい名前で TTDファイル追加登録
                ResourceFile newFileInfo = logoFileRegSpec.CreateNewResource(newFullname, string.Empty, string.Empty);
                if (!this.AddTtdResource(newFileInfo, out errorMessage)) {
                    return false;
                }
            }

            var targetPair = targetObjects.Where(o => StringHelper.CompareOrdinalIgnoreCase(o.DataResourceKey, targetTtdFileName)).ToList();

            // 新しい名前のTTDを参照するよう切替
            foreach (var obj in targetPair) {
                // Repoints every object that used the old name, matched ignoring case, to the new
                // file name.
                obj.SetDataResourceKey(newFileName, true);
            }

            // 一時フォルダにある元のTTDファイル
            var tempDir = SystemDirectory.GetTrueTypeTempDirectoryPath();
            var tempPath = Path.Combine(tempDir, targetTtdFileName);
            // For a real rename, a temporary file with the old name is added to the local marking
            // data manager and then deleted; for a case-only change this step is skipped.
            var isBeforeSave = !StringHelper.CompareOrdinalIgnoreCase(targetTtdFileName, newFileName);
            if (isBeforeSave && File.Exists(tempPath)) {
                ResourceFile fileInfo = logoFileRegSpec.CreateNewResource(tempPath, string.Empty, string.Empty);
                manager.AddResource(fileInfo);

                // 一時ファイルを削除
                WinFileSystemHelper.DeleteFile(tempPath);
            }

            // 保存完了とする
            foreach (var obj in targetPair) {
                // Editing ends only after the new name is in place; an earlier false return leaves
                // these objects still editing and unswitched.
                TtdFileEditHelper.GetInstance().EndEdit(obj);
            }

            errorMessage = string.Empty;
            return true;
        }


        /// <summary>
        /// 指定されたファイル番号リストに、指定したファイル以外のファイルが含まれるかを返します。
        /// </summary>
        /// <param name="fileNumbers">ファイル番号リスト</param>
        /// <param name="dstFileNo">判定対象から除くファイル番号</param>
        /// <returns>他のファイルからも参照されている場合はtrue</returns>
        private bool IsReferencedInMultipleFiles(IEnumerable<int> fileNumbers, int dstFileNo) {
            // With dstFileNo 5: an empty list gives false, {5} false, {7} true and {5, 7} true;
            // Count enumerates the sequence and First enumerates it again.
            int count = fileNumbers.Count();
            if (2 <= count) {
                return true;
            }

            if (1 == count) {
                if (fileNumbers.First() != dstFileNo) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 変更対象のTTDファイル名を参照しているファイルがある旨の上書き保存の確認メッセージを作成します
        /// </summary>
        /// <param name="editingFileName">変更対象のTTDファイル名</param>
        /// <param name="fileNumbers">変更対象のTTDファイル名を参照しているファイル番号</param>
        /// <param name="dstFileNo">上書き保存するファイルのファイル番号</param>
        /// <returns>メッセージ</returns>
        private ConfirmationMessage2 CreateConfirmOverwriteMessageForMultipleFiles(string editingFileName, IEnumerable<int> fileNumbers, int dstFileNo) {
            // Lists every referencing file except the destination as four digits, one per line;
            // for {5, 7, 12} with destination 5 the text is 0007 and 0012.
            var sb = fileNumbers.Where(n => n != dstFileNo)
                                .Select(n => n.ToString("D4")).ToList();
            string fileNames = string.Join(Environment.NewLine, sb);

            var msg = "E2090";
            string msgText = StringHelper.GetErrorMessage(msg, editingFileName, fileNames);
            string msgTitle = Resources.Information;
            MessageBoxImage icon = MessageIconHelper.GetMessgeIcon(msg);

            ConfirmationMessage2 info = new ConfirmationMessage2(
                msgText, msgTitle, icon, MessageBoxButton.YesNoCancel, MessageBoxResult.Cancel);
            return info;
        }

        /// <summary>
        /// 複数ファイル間でTTDファイルを共有している場合に上書きするかのユーザー確認を行います。
        /// </summary>
        /// <param name="editingFileName">変更対象のTTDファイル名</param>
        /// <param name="fileNumbers">変更対象のTTDファイル名を参照しているファイル番号</param>
        /// <param name="dstFileNo">上書き保存するファイルのファイル番号</param>
        /// <returns>はい:true, いいえ:false, キャンセル:null</returns>
        private bool? ConfirmOverwriteForMultipleFiles(string editingFileName, IEnumerable<int> fileNumbers, int dstFileNo) {
            ConfirmationMessage2 info = CreateConfirmOverwriteMessageForMultipleFiles(editingFileName, fileNumbers, dstFileNo);

            // Yes gives true, No false, and Cancel or a missing response null.
            return GetResponse(TrueTypeSaveProcessToken.Confirm, info)?.Response;
        }

        /// <summary>
        /// 指定された新しいファイル名のTTDファイルが既に登録されている場合の上書き確認メッセージを作成します。
        /// </summary>
        /// <param name="newFileName">ユーザーが指定した新しいファイル名</param>
        /// <param name="dstFileNo">上書き保存するファイルのファイル番号</param>
        /// <returns>確認メッセージ。同名のTTDファイルが登録されていない場合はnull。</returns>
        private ConfirmationMessage2 CreateConfirmOverwriteMessageWithRenamedFileName(string newFileName, int dstFileNo) {
            // newFileName comes without extension; returns null when no TTD of that name is
            // registered, reuses the shared-file message when files other than the destination
            // reference it, and otherwise builds the E2033 confirmation naming the file.
            string fileName = newFileName + LmFileType.TtdFile.GetFileExtension();

            LogoFileRegistrationSpec logoFileRegSpec = LogoFileRegistrationSpec.GetInstance();
            ResourceFile oldFileInfo = logoFileRegSpec.GetRegisteredFile(fileName);
            if (oldFileInfo != null) {
                var refFileNums = this.FindReferencedFileNumbers(oldFileInfo);
                if (this.IsReferencedInMultipleFiles(refFileNums, dstFileNo)) {
                    return this.CreateConfirmOverwriteMessageForMultipleFiles(fileName, refFileNums, dstFileNo);
                }
                else {
                    var msg = "E2033";
                    string msgText = StringHelper.GetErrorMessage(msg, fileName);
                    string msgTitle = Resources.Information;
                    MessageBoxImage icon = MessageIconHelper.GetMessgeIcon(msg);

                    ConfirmationMessage2 info = new ConfirmationMessage2(
                        msgText, msgTitle, icon, MessageBoxButton.YesNoCancel, MessageBoxResult.Cancel);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Proposes a name built from system time and the lowest free TrueType index, and lets the
        /// dialog's commit register the renamed resource.
        /// </summary>
        private bool ShowRenameDialog(int dstFileNo, string targetTtdFileName, IEnumerable<TrueTypeObject> targetObject) {
            GenericInteractionMessage<object> message;
            bool isContinue = false;

            int enabaleFileNum = GetEnabaleFileNum(SelectedHostHolder.SelectedHost); // 空き番号がなければ1を返す。
            string defaultFileName = StringHelper.CreateNameFromSystemTime(enabaleFileNum);
            using (var vm = new SimpleTextEditorViewModel(Resources.Filename)) {
                vm.InputText = defaultFileName;
                // Text validation does nothing and the precondition always passes, so all checks
                // happen in AddRenamedResource at commit.
                vm.ValidateText = (SimpleTextValidationResult result) => {
                };
                vm.CheckPrecondition = () => {
                    return true;
                };
                // Each commit attempts the rename; a failure sets IsFailed and the error text on
                // the result, and only success sets isContinue.
                vm.EditCommand = (SimpleTextCommitResult result) => {
                    string errorMessage = string.Empty;
                    if (this.AddRenamedResource(targetTtdFileName, result.InputText, targetObject, out errorMessage)) {
                        isContinue = true;
                        return;
                    }
                    else {
                        result.IsFailed = true;
                        result.ErrorMessage = errorMessage;
                    }
                };
                message = new GenericInteractionMessage<object>(vm);
                this.Raise(TrueTypeSaveProcessToken.Rename, message);
            }
            // isContinue is read after Raise returns, so only a successful commit made during that
            // call lets the save continue.
            return isContinue;
        }



        /// <summary>
        /// TTDファイルを容量を確認してから接続先に登録します。
        /// </summary>
        /// <param name="newFile">登録対象</param>
        /// <param name="errorMessage">失敗時のエラーメッセージ</param>
        /// <returns>登録できた場合はtrue</returns>
        private bool AddTtdResource(ResourceFile newFile, out string errorMessage) {
            // The capacity check applies only when the selected host is a LaserMarker; other hosts
            // go straight to AddResourceToHost, and a false result from it leaves errorMessage
            // empty.
            LaserMarker lm = SelectedHostHolder.SelectedHost as LaserMarker;
            if (lm != null) {
                if (!ClusterCapacityCheckerFacade.HasCapacity(lm, newFile)) {
                    errorMessage = ClusterCapacityCheckerFacade.BuildCapacityErrorMessage();
                    return false;
                }
            }
            errorMessage = string.Empty;
            return CommonFeatures.MarkingDataManager.AddResourceToHost(newFile);
        }

        /// <summary>
        /// 指定されたリソースを参照しているファイルのファイル番号を取得する
        /// </summary>
        /// <param name="resource">登録前または登録済みのリソース</param>
        /// <returns>参照しているファイルのファイル番号</returns>
        private IEnumerable<int> FindReferencedFileNumbers(ResourceFile resource) {
            // Returns an empty sequence when the resource is null, no host is selected, or the
            // host has no reference cache.
            var fileNumbers = Enumerable.Empty<int>();
            if (resource != null) {
                var host = SelectedHostHolder.SelectedHost;
                if (host != null) {
                    CachedResourceInfo resourceInfo = host.GetReferenceResourceList();
                    if (resourceInfo != null) {
                        fileNumbers = resourceInfo.FindReferencedFileNumbers(resource);
                    }
                }
            }
            return fileNumbers;
        }

        /// <summary>
        /// Shows an OK-only error box without an icon through the Confirm token.
        /// </summary>
        private void ShowError(string errorMessage) {
            string msgCaption = Resources.RES_Error;
            MessageBoxImage icon = MessageBoxImage.None;
            MessageBoxButton buttons = MessageBoxButton.OK;
            MessageBoxResult defaultResult = MessageBoxResult.OK;
            var msgInfo = new ConfirmationMessage2(errorMessage, msgCaption,
                icon, buttons, defaultResult);
            this.Raise(TrueTypeSaveProcessToken.Confirm, msgInfo);
        }

        /// <summary>
        /// Returns the lowest index from 1 to 9999 not used by a numbered TrueType TTD file on the
        /// host; with 1, 2 and 4 taken it returns 3, and with all taken it falls back to 1.
        /// </summary>
        internal static int GetEnabaleFileNum(IDestinationHost host) {
            int fileIndex = 1;
            string filePattern = @"\d{12}_TrueType_\d{4}" + LmFileType.TtdFile.GetFileExtension();
            // Matching ignores case and is not anchored, so the pattern may appear anywhere in the
            // file name.
            Regex reg = new Regex(filePattern, RegexOptions.IgnoreCase);
            var fileInfos = host.GetFileList()
                .Where(i =>
                    (i.FileType == LmFileType.TtdFile)
                    && (reg.IsMatch(i.Filename))
                );

            var nameIndexs = new List<int>();
            foreach (var fileInfo in fileInfos) {
                string nameWithoutExt = Path.GetFileNameWithoutExtension(fileInfo.Filename);
                int idigit = 4;
                // The last four characters of the name without extension are taken as the index; a
                // tail that does not parse is ignored.
                string subStr = nameWithoutExt.Substring(nameWithoutExt.Length - idigit, idigit);
                if (Int32.TryParse(subStr, out int index)) {
                    nameIndexs.Add(index);
                }
            }

            int fileCount = 10000;
            for (int i = 1; i < fileCount; i++) {
                if (!nameIndexs.Contains(i)) {
                    fileIndex = i;
                    break;
                }
            }
            return fileIndex;
        }
    }
}
