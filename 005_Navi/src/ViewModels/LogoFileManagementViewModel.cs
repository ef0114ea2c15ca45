/*
 * Backs a logo file list screen. It builds or patches a collection of LogoFileRowInfo rows from a
 * destination host's file list, keeping only the file types that LogoFileRegistrationSpec reports
 * as supported. Each non-empty row is paired with the ResourceFile of the same name in
 * MarkingDataManager.MyRoot.Logos so the view can show a thumbnail. The command overrides gate and
 * run import, export, copy, paste, edit and remove, mostly on the first selected row, and hand the
 * work to LogoFileImportProcess or NaviFileExportProcess objects whose messengers route dialogs to
 * message keys. Copy keeps one row in CopiedFiles; a successful paste, or a change notification
 * for that row's name, empties it. A nested singleton factory turns the filter enum into
 * predicates, and the last filter condition lives in a static property so it carries over to the
 * next instance.
 */
namespace Navi.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Livet;
    using LmCore;
    using LmCore.MarkingData;
    using LmCore.MarkingEdit;
    using LmCore.Session;
    using LmCore.Utility;
    using Navi.Process;
    using Navi.Utilities;

    /// <summary>
    /// ロゴファイル管理画面のViewModelです。
    /// </summary>
    public class LogoFileManagementViewModel : FileManagementViewModelBase<LogoFileRowInfo>
    {
        /// <summary>
        /// <see cref="LmCore.Utility.EnumDisplayNameConverter"/>を使用して、
        /// <see cref="ValueConverters.BindingValueConverter"/>で変換できるようにする
        /// フィルター条件を表します。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        internal enum LogoFileManagementViewFilterType
        {
            /// <summary>
            /// ロゴファイル名を表します。
            /// </summary>
            [LocalizedEnumDisplayName("FilterType_LogoFileName")]
            LogoFileName,

            /// <summary>
            /// ロゴ編集画面から到達不能な専用ロゴを除外することを表します。
            /// </summary>
            ExcludeTtdFile,
        }

        /// <summary>
        /// このオブジェクトに渡されたフィルター条件を保持します。
        /// </summary>
        private static Tuple<ValueType, string> LastFilterCondition { get; set; }

        /// <summary>
        /// 既定のオブジェクトを使用して、オブジェクトのインスタンスを初期化します。
        /// </summary>
        public LogoFileManagementViewModel()
        {
        }

        /// <summary>
        /// 現在ファイル一覧に表示しているファイルを、新しいホストに対応した内容に更新します。
        /// </summary>
        /// <param name="newHost">データソースとして使用する、新しいホスト</param>
        /// <param name="onHostChanged">新しいホストが接続されているかどうか</param>
        protected override void RefreshAllFilesCore(IDestinationHost newHost, bool onHostChanged)
        {
            var source = this.TargetFiles;
            if (source == null)
            {
                // 何らかのリソースを解放しているなど、使われていないタイミング。
                return;
            }

            // 更新内容は溜めておいて、最後にソースのファイル一覧を置き換える。
            var filteredList = new List<LogoFileRowInfo>();
            // ロゴファイル以外は除外
            if (newHost != null)
            {
                // The same supported-type query is used by RefreshByFileDataChangedCore, so a full
                // refresh and an incremental change admit exactly the same rows.
                var managedFileTypes = LogoFileRegistrationSpec.GetInstance().GetSupportedTypes(true);
                // Where is deferred, so the host list is actually walked inside the try below, and
                // a failure while enumerating it also goes through the cleanup path.
                var filtered = newHost.GetFileList().Where(info => managedFileTypes.Contains(info.FileType));
                try
                {
                    foreach (var f in filtered)
                    {
                        // Until it is added to filteredList, the new row is owned only by this
                        // iteration, which is why the inner catch disposes it itself before
                        // rethrowing.
                        var newRow = new LogoFileRowInfo(f);
                        try
                        {
                            // Empty rows are not associated, because GetResourceFile reads
                            // row.FileInfo.Filename and is only given rows whose IsEmpty is false.
                            if (!newRow.IsEmpty)
                            {
                                // サムネイル取得できるように関連付ける
                                newRow.UpdateFile(this.GetResourceFile(newRow), false);
                            }
                        }
                        catch
                        {
                            newRow.Dispose();
                            // Rethrowing hands control to the outer catch, which disposes the rows
                            // already collected in earlier iterations.
                            throw;
                        }

                        filteredList.Add(newRow);
                    }
                }
                catch
                {
                    // 不整合を起こさない様にクリアしてから再度例外を投げる
                    var pendings = filteredList.ToArray();
                    // The list is cleared before the snapshot is disposed, so no disposed row can
                    // remain reachable through filteredList; because the exception is rethrown,
                    // source.Update is never reached and the displayed list keeps its previous
                    // rows.
                    filteredList.Clear();
                    foreach (var pending in pendings)
                    {
                        pending?.Dispose();
                    }

                    throw;
                }
            }

            // The whole list is replaced in one Update call. When newHost is null, filteredList is
            // empty and the displayed list simply ends up cleared.
            source.Update(target =>
            {
                // Old rows are disposed here and the new rows pass to the target collection, which
                // from now on is responsible for disposing them.
                target.ClearWithDispose();
                target.AddRange(filteredList);
            }, true);
        }

        /// <summary>
        /// ファイルに関するデータの変更を通知します。
        /// </summary>
        /// <param name="action">変更が行われたファイルに対する操作</param>
        /// <param name="newFileInfos">新規に追加したファイル情報のコレクション</param>
        protected override void RefreshByFileDataChangedCore(FileActionType action, IEnumerable<LmFileInfo> newFileInfos)
        {
            // Only logo types count; a notification carrying other file kinds ends at the early
            // return below without touching the list.
            var supportedTypes = LogoFileRegistrationSpec.GetInstance().GetSupportedTypes(true);
            // targetInfo stays a deferred query, so each later loop re-runs the type filter over
            // newFileInfos.
            var targetInfo = (newFileInfos != null) ? newFileInfos.Where(i => supportedTypes.Contains(i.FileType)) : null;
            if (targetInfo == null)
            {
                targetInfo = Enumerable.Empty<LmFileInfo>();
            }

            // Null input was turned into an empty sequence above, so both a null and an empty
            // notification return here.
            if (0 >= targetInfo.Count())
            {
                // ロゴファイル以外の変更は無視します。
                return;
            }

            var source = this.TargetFiles;
            if (source == null)
            {
                // 何らかのリソースを解放しているなど、使われていないタイミング。
                return;
            }

            // Only the first copied row is considered, and its name is read before the list
            // changes so the comparisons below use the name as it was when the notification
            // arrived.
            var copiedFile = this.CopiedFiles?.FirstOrDefault();
            var copiedFileName = string.Empty;
            if (copiedFile != null && copiedFile.FileInfo != null)
            {
                copiedFileName = copiedFile.FileInfo.Filename;
            }

            // The flag is set inside the Update callback but read after it, so CopiedFiles is
            // cleared only once the target list has finished changing.
            bool sameNameChanged = false;
            source.Update(target =>
            {
                switch (action)
                {
                    // ADD and UPDATE share one path. For each incoming file, a row with the same
                    // name replaces the existing row in place, and the old row is disposed; a file
                    // with no matching row is appended.
                    case FileActionType.ADD:
                    case FileActionType.UPDATE:
                        {
                            string focusfilename = string.Empty;
                            foreach (var newFileInfo in targetInfo)
                            {
                                // The match uses the raw FileInfo.Filename with an ordinal,
                                // case-insensitive comparison, not the display Filename, whose
                                // extension is rebuilt from the file type.
                                var oldRow = target.FirstOrDefault(f => f != null && f.FileInfo != null &&
                                                                            StringHelper.CompareOrdinalIgnoreCase(f.FileInfo.Filename, newFileInfo.Filename));

                                var newRow = new LogoFileRowInfo(newFileInfo);
                                try
                                {
                                    if (!newRow.IsEmpty)
                                    {
                                        // サムネイル取得できるように関連付ける
                                        newRow.UpdateFile(this.GetResourceFile(newRow), false);
                                    }
                                }
                                catch
                                {
                                    // A failed association disposes the half-built row and lets
                                    // the exception propagate out of the Update callback.
                                    newRow.Dispose();
                                    throw;
                                }

                                if (oldRow != null)
                                {
                                    // ReplaceWithDispose keeps the row's position, so the list
                                    // order does not change on UPDATE.
                                    var index = target.IndexOf(oldRow);
                                    if (0 <= index)
                                    {
                                        target.ReplaceWithDispose(index, newRow);
                                    }
                                }
                                else
                                {
                                    target.Add(newRow);
                                }

                                // Example: if the copied row's file is named "Logo1" and an update
                                // arrives for "LOGO1", the case-insensitive match sets the flag,
                                // and CopiedFiles is cleared after Update because the cached row
                                // no longer reflects the stored file.
                                if (!sameNameChanged &&
                                    !string.IsNullOrEmpty(copiedFileName) &&
                                    StringHelper.CompareOrdinalIgnoreCase(copiedFileName, newFileInfo.Filename))
                                {
                                    // キャッシュしているロゴファイルの実体が書き換わった
                                    sameNameChanged = true;
                                }

                                // The row is looked up again after the replace or add so its
                                // display Filename can be recorded; with several files in one
                                // batch, the last one found decides where the focus goes.
                                var matchItem = target.FirstOrDefault(f => f != null && f.FileInfo != null &&
                                                                           StringHelper.CompareOrdinalIgnoreCase(f.FileInfo.Filename, newFileInfo.Filename));
                                if (matchItem != null)
                                {
                                    focusfilename = matchItem.Filename;
                                }
                            }

                            // 取り込んだファイルにフォーカスを移動
                            var focusRow = this.FindFileRow(focusfilename);
                            // FindFileRow compares against display names, which is why
                            // focusfilename holds matchItem.Filename rather than the raw name. An
                            // empty focusfilename yields null, and no focus request is sent.
                            if (focusRow != null)
                            {
                                // BeginInvoke queues the jump-to-row message on the UI dispatcher,
                                // so it runs after the current update has returned and the view
                                // has taken the new rows.
                                DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                                {
                                    var msg = new Livet.Messaging.GenericResponsiveInteractionMessage<object, bool>(focusRow);
                                    this.RaiseMessage(this.GetJumpToRowMessageKey(), msg);
                                }));
                            }

                            break;
                        }

                    case FileActionType.REMOVE:
                        {
                            // Each removal overwrites this with the index the row had just before
                            // it was removed, so the last removed row decides where the focus
                            // moves; if nothing matches, it stays 0.
                            var lastRemovedIndex = 0;
                            foreach (var newFileInfo in targetInfo)
                            {
                                // ToArray takes a snapshot, so RemoveWithDispose does not change
                                // the collection while it is being enumerated.
                                var removedRows = target.Where(f => f != null && f.FileInfo != null && StringHelper.CompareOrdinalIgnoreCase(f.FileInfo.Filename, newFileInfo.Filename)).ToArray();
                                foreach (var removed in removedRows)
                                {
                                    lastRemovedIndex = target.IndexOf(removed);
                                    target.RemoveWithDispose(removed);

                                    if (!sameNameChanged &&
                                        !string.IsNullOrEmpty(copiedFileName) &&
                                        StringHelper.CompareOrdinalIgnoreCase(copiedFileName, newFileInfo.Filename))
                                    {
                                        sameNameChanged = true;
                                    }
                                }
                            }

                            // ファイルがひとつしかない状態で削除した場合、0件になる。
                            if (!target.IsNullOrEmpty())
                            {
                                // 削除したファイルの一つ上の行にフォーカスを移動
                                DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Example: if the last removed row was at index 3, the focus
                                    // is tried on index 2; if it was at 0, Math.Max keeps the
                                    // index at 0, which is now the row that moved up.
                                    // FocusToVisibleRow then walks further up if the view
                                    // declines.
                                    this.FocusToVisibleRow(Math.Max(0, lastRemovedIndex - 1));
                                }));
                            }

                            break;
                        }

                    // Other actions leave the row list unchanged, but the flag check after Update
                    // still runs.
                    default:
                        {
                            // ファイル情報画面の更新にしか関与しないActionが渡された場合はここに到達。
                            break;
                        }
                }
            }, true);

            if (sameNameChanged)
            {
                // The copied row is dropped after its file was replaced or removed, which also
                // disables paste until something is copied again.
                this.CopiedFiles?.Clear();
            }
        }

        /// <summary>
        /// Finds the loaded logo whose inner file name matches the row's raw file name, using the
        /// same ordinal, case-insensitive comparison. It returns null for a null row, a missing
        /// root or logo list, or no match. Callers only pass rows whose IsEmpty is false.
        /// </summary>
        private ResourceFile GetResourceFile(LogoFileRowInfo row)
        {
            if (row != null)
            {
                var rootFile = LmCore.CommonFeatures.MarkingDataManager.MyRoot;
                if (rootFile != null && rootFile.Logos != null)
                {
                    return rootFile.Logos.FirstOrDefault(f => f.InnerFileInfo != null &&
                                                              StringHelper.CompareOrdinalIgnoreCase(f.InnerFileInfo.Filename, row.FileInfo.Filename));
                }
            }

            return null;
        }

        /// <summary>
        /// ファイル名からロゴファイル一覧の行を特定します。
        /// </summary>
        /// <param name="fileName">対象のロゴファイル名</param>
        /// <returns>対象の行</returns>
        protected LogoFileRowInfo FindFileRow(string fileName)
        {
            // A null or empty name returns null without scanning the list; the change handler
            // relies on this when no row was matched.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // Rows that are null or have a null Filename compare as an empty string, which can
            // never equal the non-empty name checked above.
            return this.TargetFiles?.FirstOrDefault(r => StringHelper.CompareOrdinalIgnoreCase(fileName, r?.Filename ?? string.Empty));
        }

        /// <summary>
        /// 対象の行を表示するように、リストをスクロールさせます。
        /// </summary>
        /// <param name="index">対象の行</param>
        private void FocusToVisibleRow(int index)
        {
            // Recursion walks upward. Example: a request for index 2 that the view declines, or
            // leaves unanswered, retries 1, then 0, and stops at -1. An index past the end yields
            // a null row and also stops.
            if (0 <= index)
            {
                var row = this.TargetFiles?.ElementAtOrDefault(index);
                if (row != null)
                {
                    var msg = new Livet.Messaging.GenericResponsiveInteractionMessage<object, bool>(row);
                    // A missing message or a null Response counts as false, which triggers the
                    // retry one row higher.
                    var result = this.GetMessageResponse<Livet.Messaging.GenericResponsiveInteractionMessage<object, bool>>(this.GetJumpToRowMessageKey(), msg)?.Response ?? false;
                    if (false == result)
                    {
                        this.FocusToVisibleRow(index - 1);
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.ImportCommand"/>のCanExecuteが
        /// 呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        protected override bool CanImport()
        {
            // Logos add no import condition of their own beyond the base check.
            if (!base.CanImport())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.InternalImport"/>のオーバーライドです。
        /// </summary>
        protected override void InternalImport()
        {
            // The factory method is virtual, so the selector subclass can supply a process whose
            // dialogs go to its own message keys.
            var proc = this.CreateFileImportProcess();
            proc.ImportLogoFile();
        }

        /// <summary>
        /// ファイルのインポート処理を行う<see cref="LogoFileImportProcess"/>を生成します。
        /// </summary>
        /// <returns>ファイルのインポート処理を行う<see cref="LogoFileImportProcess"/></returns>
        internal virtual LogoFileImportProcess CreateFileImportProcess()
        {
            // Each import process token is mapped to a message key on a proxy over the root
            // messenger, and the process raises its confirmation, file-open, model-selection,
            // conversion and rename dialogs through these keys.
            var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
            messenger.Register(LogoFileImportProcessToken.Confirm, "MK_ShowMessage");
            messenger.Register(LogoFileImportProcessToken.OpenFile, "MK_ShowOpenFileDialog");
            messenger.Register(LogoFileImportProcessToken.CompatModel, "MK_ShowOldFileConversionTargetModelSelector");
            messenger.Register(LogoFileImportProcessToken.LogoConv, "MK_ShowVecExFileConverter");
            messenger.Register(LogoFileImportProcessToken.Rename, "MK_ShowSimpleTextEditor");
            var proc = new LogoFileImportProcess(messenger);

            return proc;
        }

        /// <summary>
        /// ファイルのエクスポート処理を行う<see cref="NaviFileExportProcess"/>を生成します。
        /// </summary>
        /// <returns>ファイルのエクスポート処理を行う<see cref="NaviFileExportProcess"/></returns>
        internal virtual NaviFileExportProcess CreateFileExportProcess()
        {
            // Export needs only a confirmation dialog and a save-file dialog, routed through the
            // root messenger in the same way.
            var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
            messenger.Register(Navi.Process.WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            messenger.Register(Navi.Process.WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");
            var proc = new NaviFileExportProcess(messenger);

            return proc;
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.ExportCommand"/>のCanExecuteが
        /// 呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        protected override bool CanExport()
        {
            if (!base.CanExport())
            {
                return false;
            }

            var selected = this.SelectedFiles;
            // If any selected row is a TtdFile, export is disabled even when other rows are
            // selected. The enum values are compared as ints, and every selected row is assumed to
            // have a FileInfo.
            if (selected == null || selected.Any(f => ((int)LmFileType.TtdFile) == ((int)f.FileInfo.FileType)))
            {
                // 専用ロゴは除外する
                return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.InternalExport"/>のオーバーライドです。
        /// </summary>
        protected override void InternalExport()
        {
            var selected = this.SelectedFiles;
            if (selected == null)
            {
                return;
            }

            // 先頭の選択項目を使用。
            var target = selected.First().FileInfo;
            var proc = this.CreateFileExportProcess();
            proc.ExportResourceFile(target);
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.RemoveCommand"/>のCanExecuteが
        /// 呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        protected override bool CanRemove()
        {
            // Remove has no logo-specific condition beyond the base check.
            if (!base.CanRemove())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.InternalRemove"/>のオーバーライドです。
        /// </summary>
        /// <param name="rows">削除対象</param>
        protected override void InternalRemove(LogoFileRowInfo[] rows)
        {
            // Deletion is delegated to the base helper, which receives the rows chosen for
            // removal.
            this.RemoveSelectedResourceFiles(rows);
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.CopyCommand"/>のCanExecuteが
        /// 呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        protected override bool CanCopy()
        {
            if (!base.CanCopy())
            {
                return false;
            }

            // 先頭の選択項目を使用。
            var selected = this.SelectedFiles;
            // Copy needs exactly one selected row; zero or several disable it.
            if (selected == null || 1 != selected.Count)
            {
                return false;
            }

            // 専用ロゴはVectex用外部形式で保存できない
            var resource = selected.First().File as ResourceFile;
            // resource is null when the row's File is not a ResourceFile, and that value is passed
            // straight to IsCopyableFileType.
            return LogoFileImportProcess.IsCopyableFileType(resource);
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.InternalCopy"/>のオーバーライドです。
        /// </summary>
        protected override void InternalCopy()
        {
            var selected = this.SelectedFiles;
            var dest = this.CopiedFiles;
            if (selected == null || dest == null)
            {
                return;
            }

            // 内部データとして保持するので件数の制限はしないことにしました。
            dest.Update(target =>
            {
                target.Clear();

                // 先頭の選択項目を使用。
                target.Add(selected.First());
            }, false);
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.PasteCommand"/>のCanExecuteが
        /// 呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        protected override bool CanPaste()
        {
            if (!base.CanPaste())
            {
                return false;
            }

            // 先頭の選択項目を使用。
            var copied = this.CopiedFiles;
            // Paste mirrors copy: exactly one copied row must exist.
            if (copied == null || 1 != copied.Count)
            {
                return false;
            }

            if (!(copied.First().File is ResourceFile))
            {
                // 外部出力が可能な形式でなければ貼り付けできない。
                return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.InternalPaste"/>のオーバーライドです。
        /// </summary>
        protected override void InternalPaste()
        {
            var copied = this.CopiedFiles;
            if (copied == null)
            {
                return;
            }

            // 先頭の選択項目を使用。
            var f = copied.First().File as ResourceFile;
            var proc = this.CreateFileImportProcess();
            // Only a successful registration clears CopiedFiles; any other result keeps the copied
            // row so the paste can be tried again.
            var ret = proc.PasteLogoFile(f);
            if (ret != LogoFileRegistrationResult.IsSucceeded)
            {
                return;
            }

            copied.Clear();
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.EditCommand"/>のCanExecuteが
        /// 呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        protected override bool CanEdit()
        {
            if (!base.CanEdit())
            {
                return false;
            }

            // 先頭の選択項目を使用。
            var selected = this.SelectedFiles;
            // Editing works on a single file, so exactly one row must be selected.
            if (selected == null || 1 != selected.Count)
            {
                return false;
            }

            var resource = selected.First().File as ResourceFile;
            // As with copy, a non-resource row gives null here, and IsEditableFileType makes the
            // decision.
            return LogoFileImportProcess.IsEditableFileType(resource);
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.InternalEdit"/>のオーバーライドです。
        /// </summary>
        protected override void InternalEdit()
        {
            var selected = this.SelectedFiles;
            if (selected == null)
            {
                return;
            }

            // 先頭の選択項目を使用。
            var file = selected.First().File as ResourceFile;
            var proc = this.CreateFileImportProcess();
            // Editing goes through the import process, so its dialogs use the same message keys as
            // import.
            proc.EditLogoFile(file);
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.RenameCommand"/>のCanExecuteが
        /// 呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        protected override bool CanRename()
        {
            // The base check is called but its result is not used; rename stays disabled whatever
            // it returns.
            base.CanRename();

            // ロゴは、ファイル名を変更しても表示は変わらないため、使用不可とする
            return false;
        }

        /// <summary>
        /// <see cref="FileManagementViewModelBase{T}.InternalRename"/>のオーバーライドです。
        /// </summary>
        protected override void InternalRename()
        {
        }

        /// <summary>
        /// フィルター条件のコンボボックスアイテム初期化を行います。
        /// </summary>
        protected override void InitializeFilterTypes()
        {
            base.InitializeFilterTypes();

            // The factory supplies the enum values shown in the filter combo box.
            var types = LogoFileManagementViewFilterFactory.GetInstance()
                        .CreateFilterTypes()
                        .ToList();
            // OfType<ValueType> boxes each enum value, so the base class holds them as ValueType
            // and casts them back in CreateFilterPredicate.
            this.CachedFilterTypes = types.OfType<ValueType>().ToList();
        }

        /// <summary>
        /// 指定の条件でフィルタリングを行うPredicateを作成します。
        /// </summary>
        /// <param name="filterType">選択された条件</param>
        /// <param name="filterText">入力された文言</param>
        /// <returns>フィルタリング処理</returns>
        protected override Predicate<object> CreateFilterPredicate(ValueType filterType, string filterText)
        {
            LogoFileManagementViewFilterType type;
            // A value of any other type yields a null predicate instead of throwing.
            if (filterType is LogoFileManagementViewFilterType)
            {
                type = (LogoFileManagementViewFilterType)filterType;
            }
            else
            {
                // 想定外の条件の場合はnullを返す
                return null;
            }

            return LogoFileManagementViewFilterFactory.GetInstance().CreateFilter(type, filterText);
        }

        /// <summary>
        /// 条件を、次回画面を起動した時に引き継げる形で保持します。
        /// </summary>
        /// <param name="filterType">初期フィルタリング条件</param>
        /// <param name="filterText">初期フィルタ文言</param>
        protected override void SetLastFilterCondition(ValueType filterType, string filterText)
        {
            // Resetting first means an unknown filter type leaves no condition at all rather than
            // an older one. The property is static, so the value survives after this instance is
            // gone.
            LastFilterCondition = null;
            if (filterType is LogoFileManagementViewFilterType)
            {
                LastFilterCondition = Tuple.Create(filterType, filterText);
            }
        }

        /// <summary>
        /// 次回画面を起動した時に引き継ぐ条件を取得します。
        /// </summary>
        /// <returns>前回起動時のフィルター条件。なければnull。</returns>
        protected override Tuple<ValueType, string> GetLastFilterCondition()
        {
            if (LastFilterCondition != null)
            {
                // A new tuple with the same two items is returned, not the stored one.
                return Tuple.Create(LastFilterCondition.Item1, LastFilterCondition.Item2);
            }

            return null;
        }

        /// <summary>
        /// 基本フィルター条件を取得します。
        /// </summary>
        /// <returns>基本フィルター条件</returns>
        protected override ValueType GetDefaultFilterType()
        {
            // Filtering by logo file name is the default choice in the combo box.
            return LogoFileManagementViewFilterType.LogoFileName;
        }

        /// <summary>
        /// <see cref="FileManagementViewFilterFactoryBase{T, U}"/>の派生クラスです。
        /// フィルタリング、条件のコンボボックスリソース作成を行うためのメソッド群を提供します。
        /// </summary>
        internal class LogoFileManagementViewFilterFactory : FileManagementViewFilterFactoryBase<LogoFileRowInfo, LogoFileManagementViewFilterType>
        {
            /// <summary>
            /// インスタンス
            /// </summary>
            private static LogoFileManagementViewFilterFactory instance;

            /// <summary>
            /// 非公開のコンストラクタです。
            /// </summary>
            private LogoFileManagementViewFilterFactory()
            {
            }

            /// <summary>
            /// 唯一のオブジェクトを取得します。
            /// </summary>
            /// <returns>唯一のオブジェクト</returns>
            public static LogoFileManagementViewFilterFactory GetInstance()
            {
                // The factory is created on the first call and reused by every later call,
                // including the selector's permanent filter.
                return instance ?? (instance = new LogoFileManagementViewFilterFactory());
            }

            /// <summary>
            /// フィルタリングを行います。
            /// </summary>
            /// <param name="row">行データ</param>
            /// <param name="type">フィルター条件</param>
            /// <param name="filterText">フィルター文言</param>
            /// <returns>文言と比較して、フィルター条件にマッチするか。</returns>
            protected override bool IsMatch(LogoFileRowInfo row, LogoFileManagementViewFilterType type, string filterText)
            {
                bool match = false;
                // Rows whose File is not a ResourceFile never match, whatever the filter type.
                if (row.File is ResourceFile resource)
                {
                    switch (type)
                    {
                        case LogoFileManagementViewFilterType.LogoFileName:
                            // The filter text is matched against the resource's own Filename, not
                            // the row's display name.
                            match = IsMatch(filterText, resource.Filename);
                            break;

                        case LogoFileManagementViewFilterType.ExcludeTtdFile:
                            // This condition ignores filterText and keeps every row whose type is
                            // not TtdFile.
                            match = !(((int)LmFileType.TtdFile) == ((int)resource.FileType));
                            break;

                        default:
                            break;
                    }
                }

                return match;
            }

            /// <summary>
            /// フィルター文言が空文字列の場合でもフィルタリングを行うかどうか
            /// </summary>
            /// <param name="type">フィルター条件</param>
            /// <returns>フィルター文言が空文字列の場合でもフィルタリングを行えるのであれば<see langword="true"/></returns>
            protected override bool CanFilterEmptyText(LogoFileManagementViewFilterType type)
            {
                // Only ExcludeTtdFile may run with empty text; this is what lets the selector
                // build its permanent filter with string.Empty.
                return LogoFileManagementViewFilterType.ExcludeTtdFile == type;
            }
        }
    }
}
