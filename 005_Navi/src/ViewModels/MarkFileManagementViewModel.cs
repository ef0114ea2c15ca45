/*
 * Shows the marking data files of the selected host as rows, keeps those rows in step with
 * file-change notifications, and runs import, export, remove, rename, copy, paste and jump-to-row
 * on them. When the host is online or in backup edit, every file number up to the configured
 * maximum gets a row, with empty placeholders; otherwise only one row is shown. Paste copies the
 * source files out of the local cache into a temporary folder and imports each one into a target
 * file number. A single target runs on the calling thread; several targets run on a background
 * worker behind a progress dialog. The worker and the dialog model are shared through the tags
 * "BackgroundWorker_PasteFiles" and "ProgressVM", and the paste flag in CommonFeatures is begun
 * before and ended after each paste. Filtering matches file names through a lazily created
 * factory, and the last filter condition is kept in a static property shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using LmCore;
using LmCore.Backup;
using LmCore.DataInvalidation;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels;

/// <summary>
/// 刻印データファイル管理UI用ビューモデル。
/// </summary>
public class MarkFileManagementViewModel : FileManagementViewModelBase<MarkFileRowInfo>
{
    #region Classes

    /// <summary>
    /// コピー＆ペースト処理の実行時、処理要因によって
    /// バックグラウンドスレッドからスローされる例外のラッパー
    /// </summary>
    private class PasteFilesInternalException : Exception
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">
        /// 例外へ示すメッセージ</param>
        /// <param name="innerException">
        /// この例外の原因となった例外
        /// </param>
        /// <param name="isHideProgress">
        /// 例外発生時に進捗ダイアログを外部からの操作によって閉じる振る舞いを
        /// ユーザーが行わずに自動的に閉じるかどうかを示す値
        /// </param>
        public PasteFilesInternalException(
            string message, Exception innerException, bool isHideProgress)
            : base(message, innerException)
        {
            // In this form InnerMessage stays null, so PasteCompleted and InternalPaste show only
            // Message and open no extra detail dialog.
            this.IsHideProgress = isHideProgress;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">
        /// 例外へ示すメッセージ</param>
        /// <param name="innerMessage">
        /// この例外の原因に与えるメッセージ</param>
        /// <param name="isHideProgress">
        /// 例外発生時に進捗ダイアログを外部からの操作によって閉じる振る舞いを
        /// ユーザーが行わずに自動的に閉じるかどうかを示す値
        /// </param>
        public PasteFilesInternalException(
            string message, string innerMessage, bool isHideProgress)
            : base(message)
        {
            // The detail text is kept apart from Message. PasteCompleted shows it in a separate
            // error dialog over the progress viewer, and InternalPaste shows it instead of
            // Message.
            this.InnerMessage = innerMessage;
            // PasteCompleted copies this flag into the progress dialog's IsHideProgress. The
            // capacity failure passes true; the per-file wrapper in PasteFiles passes false.
            this.IsHideProgress = isHideProgress;
        }

        #endregion

        #region Properties

        /// <summary>
        /// この例外の原因に与えるメッセージ
        /// </summary>
        public string InnerMessage { get; private set; }

        /// <summary>
        /// 例外発生時に進捗ダイアログを外部からの操作によって閉じる振る舞いを
        /// ユーザーが行わずに自動的に閉じるかどうかを示す値
        /// </summary>
        public bool IsHideProgress { get; private set; }

        #endregion
    }

    /// <summary>
    /// コピー＆ペースト処理の実行に用いる引数値両型
    /// </summary>
    private class PasteFilesArgument : BwArgumentBase
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="copyTargets">
        /// コピー元のファイル群を保持するコレクション
        /// </param>
        /// <param name="pasteTargets">
        /// ペースト先のファイル群を保持するコレクション
        /// </param>
        public PasteFilesArgument(
            IEnumerable<MarkFileRowInfo> copyTargets,
            IEnumerable<MarkFileRowInfo> pasteTargets)
        {
            // Both sequences are stored as given. PasteFiles pairs them by position, so the first
            // copy source goes to the first paste target, and so on.
            this.CopyTargets = copyTargets;
            this.PasteTargets = pasteTargets;
        }

        #endregion

        #region Properties

        /// <summary>
        /// コピー元のファイル群を保持するコレクション
        /// </summary>
        public IEnumerable<MarkFileRowInfo> CopyTargets { get; private set; }

        /// <summary>
        /// ペースト先のファイル群を保持するコレクション
        /// </summary>
        public IEnumerable<MarkFileRowInfo> PasteTargets { get; private set; }

        #endregion
    }

    /// <summary>
    /// ファイル情報を保持するモデル群に対して、任意の文字列をフィルターするための
    /// ファクトリークラス
    /// </summary>
    private class MarkFileManagementViewFilterFactory
        : FileManagementViewFilterFactoryBase<
            MarkFileRowInfo,
            MarkFileManagementViewFilterType>
    {
        #region Fields

        /// <summary>
        /// Created on the first GetInstance call and then shared by every
        /// MarkFileManagementViewModel, because the filter factory holds no per-view state.
        /// </summary>
        private static MarkFileManagementViewFilterFactory instance;

        #endregion

        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private MarkFileManagementViewFilterFactory()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// 本クラスのシングルトンインスタンスを取得する
        /// </summary>
        /// <returns>
        /// 本クラスのインスタンス
        /// </returns>
        public static MarkFileManagementViewFilterFactory GetInstance()
        {
            // The first call stores a new instance in the static field, and later calls return
            // that same instance.
            return instance ?? (instance = new MarkFileManagementViewFilterFactory());
        }

        /// <inheritdoc/>
        protected override bool IsMatch(
            MarkFileRowInfo row,
            MarkFileManagementViewFilterType type,
            string filterText)
        {
            // Stays false for rows without FileInfo and for any filter type other than
            // MarkingFileName, so empty placeholder rows are filtered out whenever this check is
            // used.
            var isMatch = false;

            if (row.FileInfo != null && type == MarkFileManagementViewFilterType.MarkingFileName)
            {
                // Hands over to the base class's string overload, which compares the filter text
                // with the row's file name.
                isMatch = IsMatch(filterText, row.FileInfo.Filename);
            }

            return isMatch;
        }

        #endregion
    }

    /// <summary>
    /// 刻印ファイルの絞込条件
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]

    private enum MarkFileManagementViewFilterType
    {
        /// <summary>
        /// 刻印ファイル名
        /// </summary>
        [LocalizedEnumDisplayName("FilterType_MarkingFileName")]
        MarkingFileName = 0,
    }

    #endregion

    #region Fields

    /// <summary>
    /// 指定ファイル行へフォーカスする機能を表すコマンド
    /// </summary>
    private ICommand focusFileRowCommand;

    /// <summary>
    /// 指定ファイルNoに紐づくファイル行へフォーカスする機能で対象とする、
    /// 刻印コード番号の文字列表現を示す値
    /// </summary>
    private string focusedFileNoText = string.Empty;

    #endregion

    #region Constructors

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MarkFileManagementViewModel()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// フィルターをかけるプロパティ群を絞込条件の種別で
    /// 束ねたコレクションから絞り込みの条件として用いる
    /// プロパティを保持したLastFilterConditionを取得・設定する
    /// </summary>
    private static Tuple<ValueType, string> LastFilterCondition { get; set; }

    /// <summary>
    /// 指定したファイルNoに紐づくファイル行へフォーカスすることを
    /// 意味するファイルNoの文字列表現を示す値
    /// </summary>
    public string FocusedFileNoText
    {
        // The getter is private, so only the command delegates below read the remembered text
        // back.
        private get => this.focusedFileNoText;
        // The setter is public so the view can preset the number.
        // CleanupSelectedHostRelatedContents writes the backing field directly to reset it to
        // empty when the host changes.
        set => this.focusedFileNoText = value;
    }

    /// <summary>
    /// 指定したファイルNoに紐づくファイル行へフォーカスする機能を表すコマンド
    /// </summary>
    public ICommand FocusFileRowCommand
    {
        get
        {
            // CreateRelayCommand caches the command in focusFileRowCommand through the ref
            // argument. Both delegates treat a null or empty parameter as "reuse the last stored
            // number".
            return this.CreateRelayCommand<string>(
                ref this.focusFileRowCommand,
                p =>
                {
                    // A non-empty parameter replaces the stored text. A null or empty one leaves
                    // it alone, so running the command again without a parameter jumps to the same
                    // number.
                    if (!string.IsNullOrEmpty(p))
                    {
                        this.FocusedFileNoText = p;
                    }

                    // FocusFileRow checks CanFocusFileRow again itself, so running the command
                    // while it is disabled does nothing.
                    this.FocusFileRow(this.FocusedFileNoText);
                },
                p =>
                {
                    // CanExecute also stores the parameter, so evaluating it alone already changes
                    // FocusedFileNoText.
                    if (!string.IsNullOrEmpty(p))
                    {
                        this.FocusedFileNoText = p;
                    }

                    // Uses the stored text rather than p, so an empty parameter is judged by the
                    // last number that was given.
                    return this.CanFocusFileRow(this.FocusedFileNoText);
                });
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// 刻印ファイル群情報を更新する処理
    /// </summary>
    /// <param name="newHost">新規選択されたホスト</param>
    /// <param name="onHostChanged">ホスト情報が変更された場合は、true。そうでなければ、false</param>
    protected override void RefreshAllFilesCore(
        IDestinationHost newHost, bool onHostChanged)
    {
        // With no bound collection there is nothing to fill, and the file list is not read at all.
        var target = this.TargetFiles;
        if (target == null)
        {
            return;
        }

        // Rows are collected here first and swapped into the target only at the end. A failure
        // while building therefore leaves the displayed rows untouched.
        var markFiles = new List<MarkFileRowInfo>();
        // A null host skips building entirely, so the target is cleared and left empty.
        if (newHost != null)
        {
            try
            {
                // Any exception from reading the list reaches the outer catch, which disposes the
                // rows built so far and rethrows.
                var lmFileInfos = newHost.GetAllMarkingFileList();

                // Online or in backup edit, one row is made for every number from 0 to
                // MarkingFileCountMax - 1. For example, if the maximum were 3 and files existed at
                // numbers 0 and 2, the rows would be file 0, an empty row for 1, and file 2.
                if (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit)
                {
                    for (var fileNo = 0; fileNo < Constants.Default.MarkingFileCountMax; fileNo++)
                    {
                        // A number with no file on the host yields null, and the row is then built
                        // from the number alone as a placeholder.
                        var fileElement = lmFileInfos.FindByFileNo(fileNo);
                        var row = (fileElement != null)
                            ? new MarkFileRowInfo(fileElement)
                            : new MarkFileRowInfo(fileNo);

                        // This row is not in markFiles yet, so the outer catch would not see it.
                        // The inner catch disposes it before rethrowing.
                        try
                        {
                            if (!row.IsEmpty)
                            {
                                // ローカルキャッシュ上のファイルを更新する際は、
                                // NAVIサーバへファイルのダウンロードへは行かないようにする
                                var cached = this.GetCachedFileInfo(row.FileInfo, newHost);
                                row.UpdateFile(cached, false);
                            }
                        }
                        catch
                        {
                            // Disposing here and rethrowing lets the outer handler dispose the
                            // rows already collected.
                            row.Dispose();
                            throw;
                        }

                        // Rows are added in ascending number order, which is the order the grid
                        // receives them in.
                        markFiles.Add(row);
                    }
                }
                else
                {
                    // オンラインではない場合は、最初に見つかった刻印データファイルのみを表示し、
                    // 見つからなければコードNo.0番の空行を表示する

                    var fileElement = lmFileInfos.FirstOrDefault();
                    // Only the first entry of the host's list is used. An empty list gives a
                    // placeholder row for file number 0.
                    var row = (fileElement != null)
                        ? new MarkFileRowInfo(fileElement)
                        : new MarkFileRowInfo(0);

                    // Same dispose-on-failure guard as the online branch, for the single offline
                    // row.
                    try
                    {
                        if (!row.IsEmpty)
                        {
                            // ローカルキャッシュ上のファイルを更新する際は、
                            // NAVIサーバへファイルのダウンロードへは行かないようにする
                            var cached = this.GetCachedFileInfo(row.FileInfo, newHost);
                            row.UpdateFile(cached, false);
                        }
                    }
                    catch
                    {
                        // The row never reached markFiles, so it is released here.
                        row.Dispose();
                        throw;
                    }

                    markFiles.Add(row);
                }
            }
            catch
            {
                // 作りかけの資源はこの時点で解放
                var allFiles = markFiles.ToArray();
                // The list is copied and cleared before disposing, so nothing keeps references to
                // rows that are being disposed.
                markFiles.Clear();

                foreach (var item in allFiles)
                {
                    // Entries are checked for null before Dispose is called.
                    item?.Dispose();
                }

                // Rethrows the original exception after cleanup, leaving TargetFiles as it was
                // before the refresh.
                throw;
            }
        }

        // Inside one Update call, ClearWithDispose disposes the old rows and the new ones are
        // added, so the old rows are released only once the new list is complete.
        target.Update((tgt) =>
        {
            tgt.ClearWithDispose();
            tgt.AddRange(markFiles);
        }, true);
    }

    /// <summary>
    /// ファイルデータ更新に用いるファイル情報を、キャッシュファイル優先で取得する
    /// </summary>
    /// <param name="lmFileInfo">
    /// ファイルの管理情報
    /// </param>
    /// <param name="host">
    /// NAVIサーバ
    /// </param>
    /// <returns>
    /// 取得処理から返ったキャッシュファイル情報
    /// 取得できなかった場合は、<c>null</c>
    /// </returns>
    private FileInfo GetCachedFileInfo(LmFileInfo lmFileInfo, IDestinationHost host)
    {
        // ローカルキャッシュ上のファイルを更新する際は、
        // NAVIサーバへファイルのダウンロードへは行かないようにする

        if (host != null)
        {
            // Returns whatever the host maps this entry to in its local cache, possibly null.
            // Every caller treats null as "no cached file" and skips the file update.
            return host.ConvertToCachedFileInfo(lmFileInfo);
        }

        return null;
    }

    /// <summary>
    /// NAVIホスト情報に関連する表示内容の更新を行う処理
    /// </summary>
    /// <param name="newHost">新規選択されたホスト</param>
    protected override void RefreshSelectedHostRelatedContents(
        IDestinationHost newHost)
    {
        // The base class refreshes first; this override only adds the permission flag.
        base.RefreshSelectedHostRelatedContents(newHost);

        // Root file editing follows the same online-or-backup-edit condition that decides whether
        // RefreshAllFilesCore builds the full numbered row list.
        var canEditRootFile = (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit);
        this.AllowEditRootFile = canEditRootFile;
    }

    /// <summary>
    /// NAVIホスト情報に関連する表示内容に関連する資源の解放を行う処理
    /// </summary>
    protected override void CleanupSelectedHostRelatedContents()
    {
        // The base cleanup runs before the paste state is torn down.
        base.CleanupSelectedHostRelatedContents();

        {
            // 実行中のファイルペースト処理をキャンセルする
            var worker = this.GetTaggedDisposable<WrappedBackgroundWorker>(
                "BackgroundWorker_PasteFiles");
            // Cancels a paste still running on the background worker. A null result means no
            // background paste was started.
            worker?.Cancel();
        }

        {
            // 表示中の進捗ダイアログを閉じる
            var progressVM = this.GetTaggedDisposable<ProgressViewModel>(
                "ProgressVM");
            // Closes the progress dialog without user action. When the dialog's ClosedAction runs,
            // it also cancels the worker and removes the tags.
            progressVM?.ForceClose(false);
        }

        // 刻印ファイル状態管理
        if (CommonFeatures.IsDoingPasteFiles)
        {
            // Checked first so the paste flag is ended only when a paste actually began it.
            CommonFeatures.EndPasteFiles();
        }

        // 資源がすでにあってもここで解放
        this.RemoveTaggedDisposable("BackgroundWorker_PasteFiles");
        // The progress model tag is removed in the same way, so the next paste can register a
        // fresh one.
        this.RemoveTaggedDisposable("ProgressVM");

        // フォーカスに用いるファイルNoも潰しておく
        this.focusedFileNoText = string.Empty;
    }

    /// <summary>
    /// ファイルデータ更新通知を元に刻印ファイル群情報を更新する処理
    /// </summary>
    /// <param name="action">
    /// ファイル操作の種類
    /// </param>
    /// <param name="newFileInfos">
    /// 新規のファイル情報
    /// </param>
    protected override void RefreshByFileDataChangedCore(
        FileActionType action, IEnumerable<LmFileInfo> newFileInfos)
    {
        // The manager gives the file currently open for editing. The three refresh steps below use
        // it to find the row that needs resyncing.
        var manager = CommonFeatures.MarkingDataManager;

        var currentFile = manager.GetCurrentFile();
        // Marking files are handled first. Their result is preferred over the logo result when
        // both point to the current file.
        var row1 = this.RefreshMarkingFileByFileDataChanged(action, newFileInfos, currentFile);
        // Font changes reload rows from the cache but never select the current file for resync.
        this.RefreshFontRelatedFileByFileDataChanged(action, newFileInfos);
        var row2 = this.RefreshLogoRelatedFileByFileDataChanged(newFileInfos, currentFile);

        // The current file is resynced once at the end, after every affected row has been
        // refreshed. It is skipped when neither step returned a matching row.
        this.ForceUpdateCurrentFile(row1 ?? row2, currentFile);
    }

    /// <summary>
    /// ファイルデータ更新通知を元に刻印データファイル情報を更新する処理
    /// </summary>
    /// <param name="action">
    /// ファイル操作の種類
    /// </param>
    /// <param name="newFileInfos">
    /// ダウンロード済ファイル情報
    /// </param>
    /// <param name="currentFile">
    /// 処理対象の刻印データファイル
    /// </param>
    /// <returns>
    /// 現在編集中のファイルと紐づく更新されたファイル行
    /// </returns>
    private MarkFileRowInfo RefreshMarkingFileByFileDataChanged(
        FileActionType action, IEnumerable<LmFileInfo> newFileInfos, MarkingFile currentFile)
    {
        // Only marking file entries are taken from the notification; font and logo entries are
        // handled by the other refresh methods.
        var markInfos = LmFileInfoListExtensionMethods.FindAllMarkFileInfo(newFileInfos);
        // Converted once into an array so the emptiness check and the loop do not enumerate the
        // source twice.
        var markInfoArray = markInfos as LmFileInfo[] ?? markInfos.ToArray();
        // A notification with no marking entries changes no rows and asks for no current file
        // resync.
        if (markInfoArray.Length <= 0)
        {
            return null;
        }

        // Without a bound collection there are no rows to update.
        var target = TargetFiles;
        if (target == null)
        {
            return null;
        }

        // The host may be null; GetCachedFileInfo then returns null, and rows are updated with no
        // cached file.
        var host = SelectedHostHolder.SelectedHost;
        MarkFileRowInfo currentRow = null;
        var isUpdatedFinalSelect = false;
        foreach (var newFileInfo in markInfoArray)
        {
            // Rows are matched by file number, so entries whose number has no row are ignored.
            var match = target.FirstOrDefault(r =>
                r != null && r.InnerFileno == newFileInfo.Fileno);
            if (match != null)
            {
                // Add, update and export reload the row from the cache, and remove empties it.
                // Other action types change nothing but still go through the current-file and copy
                // checks below.
                switch (action)
                {
                    case FileActionType.ADD:
                    case FileActionType.UPDATE:
                    case FileActionType.Export:
                        {
                            // The cache lookup runs before the export check, so its result is
                            // ready for UpdateFileInfo whichever path is taken.
                            var targetFile = this.GetCachedFileInfo(newFileInfo, host);

                            var isUpdatedFilename = false;
                            // An export whose entry equals the row's own FileInfo only changed the
                            // name, so only the displayed file name is refreshed.
                            if (FileActionType.Export == action
                                && match.FileInfo == newFileInfo)
                            {
                                // エクスポート時は名前のみ反映して抜ける
                                // （エクスポートファイルそのものを反映する必要なし）
                                match.RefreshFilename();
                                isUpdatedFilename = true;
                            }

                            // Every other add, update or export replaces the row's file info, and
                            // the row takes its file from the cache result through the delegate.
                            if (!isUpdatedFilename)
                            {
                                // The delegate ignores its argument and returns the cached file
                                // looked up above, which may be null.
                                match.UpdateFileInfo(newFileInfo,
                                    (_) => targetFile);
                            }
                        }

                        break;
                    case FileActionType.REMOVE:
                        // Empty rows are left alone on remove; only rows holding a file are
                        // cleared.
                        if (!match.IsEmpty)
                        {
                            match.UpdateFileInfo(null, null);
                        }

                        break;
                }

                // Exports change no file content, so they never mark the current file for resync.
                if (FileActionType.Export != action)
                {
                    // 現在編集中（表示中）の刻印データファイルに牽連するファイル行は
                    // 一番最後に更新したいため、覚えておく
                    if (this.NeedsUpdateCurrentFile(match, currentFile))
                    {
                        // If several matching rows qualify, the last one wins. With a single
                        // current file, at most one row matches anyway.
                        currentRow = match;
                    }
                }

                // Once one updated file is found in the copy set, the copy set is not checked
                // again for the rest of the loop.
                if (!isUpdatedFinalSelect)
                {
                    // 更新されたファイルがコピー中のファイルに含まれるかを確認し、
                    // 含まれていればコピー状態をクリアする
                    var copiedFiles = this.CopiedFiles;
                    // The "== true" turns a null CopiedFiles into false. For example, copying file
                    // 5 and then receiving an update for file 5 sets the flag.
                    isUpdatedFinalSelect = copiedFiles?.Any(f =>
                        f != null && f.InnerFileno == newFileInfo.Fileno) == true;
                }
            }
        }

        if (isUpdatedFinalSelect)
        {
            // The copy set is cleared so a later paste cannot use a copy taken before the file
            // changed.
            this.CopiedFiles?.Clear();
        }

        // Null unless an add, update or remove touched the row of the file open for editing.
        return currentRow;
    }

    /// <summary>
    /// ファイルデータ更新通知を元にフォント関連のファイル情報を更新する処理
    /// </summary>
    /// <param name="action">
    /// ファイル操作の種類
    /// </param>
    /// <param name="newFileInfos">
    /// ダウンロード済ファイル情報
    /// </param>
    private void RefreshFontRelatedFileByFileDataChanged(
        FileActionType action, IEnumerable<LmFileInfo> newFileInfos)
    {
        // Only font entries from the notification count; an empty result ends here with no work.
        var fontInfos = newFileInfos.FindAllFontFileInfo();
        var fontInfoArray = fontInfos as LmFileInfo[] ?? fontInfos.ToArray();
        if (fontInfoArray.Length <= 0)
        {
            return;
        }

        // Only add, remove and update of fonts cause a refresh; every other action, export
        // included, returns here.
        switch (action)
        {
            case FileActionType.ADD:
            case FileActionType.REMOVE:
            case FileActionType.UPDATE:
                break;
            default:
                return;
        }

        var target = TargetFiles;
        // Every non-empty row is selected, not only rows that use the changed font. The
        // null-conditionals give null when TargetFiles is null.
        var array = target
            ?.Where(r => r != null && !r.IsEmpty)
            ?.ToArray();
        if (array != null)
        {
            // フォント資源として評価されているすべてのファイル行の
            // 情報を更新する
            var host = SelectedHostHolder.SelectedHost;
            foreach (var row in array)
            {
                var targetFile = this.GetCachedFileInfo(row.FileInfo, host);
                // A row with no cached file keeps its current data.
                if (targetFile != null)
                {
                    // ローカルキャッシュ上のファイルを更新する際は、
                    // NAVIサーバへファイルのダウンロードへは行かないようにする
                    row.UpdateFile(targetFile, true);
                }
            }
        }
    }

    /// <summary>
    /// ファイルデータ更新通知を元に、刻印用リソースに紐づくファイル情報を更新する処理
    /// </summary>
    /// <param name="newFileInfos">
    /// ダウンロード済ファイル情報
    /// </param>
    /// <param name="currentFile">
    /// 処理対象の刻印データファイル
    /// </param>
    /// <returns>
    /// 現在編集中のファイルと紐づく更新されたファイル行
    /// </returns>
    private MarkFileRowInfo RefreshLogoRelatedFileByFileDataChanged(
        IEnumerable<LmFileInfo> newFileInfos, MarkingFile currentFile)
    {
        // Only logo entries are considered. Each one is mapped to the marking files that reference
        // it.
        var logoInfos = newFileInfos.FindAllLogoFileInfo();
        var logoInfoArray = logoInfos as LmFileInfo[] ?? logoInfos.ToArray();
        if (logoInfoArray.Length <= 0)
        {
            return null;
        }

        var target = TargetFiles;
        if (target == null)
        {
            return null;
        }

        var host = SelectedHostHolder.SelectedHost;

        // The manager supplies the reference list of resources used by marking files on its host.
        var manager = CommonFeatures.MarkingDataManager;
        MarkFileRowInfo currentRow = null;

        // 更新されたロゴ画像ファイルを参照している刻印データファイルの
        // ファイル行を、リソースの参照情報から特定して更新する。
        var resource = manager.Host?.GetReferenceResourceList();
        // Each logo is handled on its own, so a marking file that references two changed logos is
        // reloaded twice.
        foreach (var logoInfo in logoInfoArray)
        {
            var fileName = logoInfo.Filename;
            // The extension expected for the logo's file type, used to normalise the name before
            // the reference lookup.
            var fileExtention = LmFileTypeExtention.GetFileExtension(
                logoInfo.FileType, false);

            // ファイル名の拡張子がファイル種別と一致しない場合は付け替える
            if (!fileName.ToLower().EndsWith(fileExtention.ToLower()))
            {
                // Replaces the extension with the one for the file type. For example, a name
                // "A.old" for a type whose extension is ".new" becomes "A.new", so the lookup uses
                // the name that the reference list expects.
                fileName = PathHelper.GetFileNameWithoutExtension(logoInfo.Filename)
                    + fileExtention;
            }

            // An empty name cannot match any reference, so that logo is skipped.
            if (!String.IsNullOrEmpty(fileName))
            {
                // The resource type is derived from the normalised name, extension included.
                var resourceType = ResourceFile.GetResourceType(fileName);

                // Gives the numbers of marking files whose references include this resource, or
                // null when there are none.
                var lstFileNo = resource.FindReferencedFileNumbers(
                    resourceType, fileName);
                if (lstFileNo != null)
                {
                    var fileType = logoInfo.FileType;
                    foreach (var fileNo in lstFileNo)
                    {
                        // A referencing number with no row, or with an empty row, is skipped.
                        var fileRow = target.FirstOrDefault(r =>
                            r != null && r.InnerFileno == fileNo);
                        if (fileRow != null && !fileRow.IsEmpty)
                        {
                            // The marking file row is reloaded from the cache because the logo it
                            // uses has changed.
                            var targetFile = this.GetCachedFileInfo(fileRow.FileInfo, host);
                            if (targetFile != null)
                            {
                                // ローカルキャッシュ上のファイルを更新する際は、
                                // NAVIサーバへファイルのダウンロードへは行かないようにする
                                fileRow.UpdateFile(targetFile, true);
                            }

                            // Only logos of type Ipc can cause the open file to be resynced. Other
                            // logo types only reload the row.
                            if (LmFileType.Ipc == fileType)
                            {
                                // Skipped while the current file is being updated, so a resync
                                // does not run on top of an edit in progress.
                                if (currentFile != null && !currentFile.IsUpdating)
                                {
                                    if (this.NeedsUpdateCurrentFile(fileRow, currentFile))
                                    {
                                        currentRow = fileRow;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return currentRow;
    }

    /// <summary>
    /// 指定したファイル行が、現在編集中の刻印データファイルに紐づくファイル行であり、
    /// 更新が必要かどうかを判定する処理
    /// </summary>
    /// <param name="row">
    /// 判定対象のファイル行情報
    /// </param>
    /// <param name="currentFile">
    /// 現在編集中の刻印データファイル
    /// </param>
    /// <returns>
    /// 更新が必要な場合は、<c>true</c>。
    /// そうでなければ、<c>false</c>。
    /// </returns>
    private bool NeedsUpdateCurrentFile(MarkFileRowInfo row, MarkingFile currentFile)
    {
        // A null row never counts; this is the case when neither refresh step found a row.
        if (row == null)
        {
            return false;
        }

        // With no open file, or one without file info, no row can match.
        if (currentFile == null || currentFile.FileInfo == null)
        {
            return false;
        }

        // Only the file number is compared. For example, an open file with number 12 matches the
        // row whose InnerFileno is 12 and no other.
        if (currentFile.FileInfo.Fileno != row.InnerFileno)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 指定したファイル行に紐づく刻印データ情報を生成し、現在編集中の刻印データファイルへ反映する処理
    /// </summary>
    /// <param name="row">
    /// ファイル行情報
    /// </param>
    /// <param name="currentFile">
    /// 現在編集中の刻印データファイル
    /// </param>
    private void ForceUpdateCurrentFile(MarkFileRowInfo row, MarkingFile currentFile)
    {
        // The same check used to pick the row is repeated, since the row passed in may be null or
        // the current file may have changed.
        if (!this.NeedsUpdateCurrentFile(row, currentFile))
        {
            return;
        }

        // 刻印データファイル管理側に同期する
        var manager = CommonFeatures.MarkingDataManager;

        // Builds a marking file from the row's file info. A null result is treated as a parse
        // failure.
        var targetFile = manager.ConvertToMarkingFile(row.FileInfo, true);
        // On failure a new blank file takes the row's number, so the editor stays on the same slot
        // instead of keeping outdated content.
        if (targetFile == null)
        {
            // 刻印データ要素のパースに失敗しているので、
            // 偽物の刻印データファイルを拵える
            targetFile = manager.CreateNewFile();
            targetFile.FileInfo.Fileno = row.InnerFileno;
        }

        // Both branches above give a file here unless CreateNewFile returns null. Counters are
        // synced for this file only, and the content is then limited to the functions currently
        // allowed.
        if (targetFile != null)
        {
            // 単独で行うためにカウンタのみ同期処理の実行を
            // ここで行う必要がある
            manager.SyncCounterCurrentValues(
                CounterCurrentValueSyncMode.MarkFileOnly,
                null, targetFile, false);

            // The filter trims the file to what FunctionLimitChecker.Current allows.
            // ForceUpdateCurrentFile then receives the filtered file.
            var filter = new MarkingDataFilter(FunctionLimitChecker.Current);
            filter.FilterMarkingFile(targetFile);
        }

        // 常に更新を行う。filter に関するコードで刻印データファイルの実態が変わっていようが...
        manager.ForceUpdateCurrentFile(targetFile);
    }

    /// <summary>
    /// 指定ファイル情報に対する上書き操作を確認するダイアログを表示する
    /// </summary>
    /// <param name="filename">
    /// 対象とするファイルの名称
    /// </param>
    /// <returns>
    /// ユーザーがダイアログ上で取った行為を示す値。
    /// 上書きを行う場合は、<c>true</c>。
    /// 上書きを行わない場合は、<c>false</c>。
    /// </returns>
    private bool ConfirmOverwrite(string filename)
    {
        // Stays false unless the dialog answers true, so a missing or cancelled answer means "do
        // not overwrite".
        var isAccepted = false;

        // The message is built from an error code, with the file name as its only argument.
        var message = StringHelper.GetErrorMessage(
            "E2033", new[] { filename });
        var caption = Resources.Information;
        var icon = MessageBoxImage.None;
        var buttons = MessageBoxButton.OKCancel;
        // Cancel is the default button, so pressing Enter without a choice keeps the existing
        // file.
        var defaultResult = MessageBoxResult.Cancel;

        var confirmation = new ConfirmationMessage2(
            message,
            caption,
            icon,
            buttons,
            defaultResult);

        // A null message response or a null Response counts as a refusal.
        bool? result = MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", confirmation)?.Response;
        // Only an explicit true from the dialog gives acceptance.
        if (result ?? false)
        {
            isAccepted = true;
        }

        return isAccepted;
    }

    /// <summary>
    /// 複数ファイル情報の場合の上書き確認ダイアログを表示する
    /// </summary>
    /// <returns>
    /// ユーザーがダイアログ上で取った行為を示す値。
    /// 上書きを行う場合は、<c>true</c>。
    /// 上書きを行わない場合は、<c>false</c>。
    /// </returns>
    private bool ConfirmOverwriteMulti()
    {
        var isAccepted = false;

        // Same confirmation as ConfirmOverwrite, but for several targets the message has no file
        // name argument.
        var message = StringHelper.GetErrorMessage("E2121");
        var caption = Resources.Information;
        var icon = MessageBoxImage.None;
        var buttons = MessageBoxButton.OKCancel;
        var defaultResult = MessageBoxResult.Cancel;

        var confirmation = new ConfirmationMessage2(
            message,
            caption,
            icon,
            buttons,
            defaultResult);

        // Any missing or null answer is treated as a refusal.
        bool? result = MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", confirmation)?.Response;
        if (result ?? false)
        {
            isAccepted = true;
        }

        return isAccepted;
    }

    /// <summary>
    /// エラーダイアログを表示する
    /// </summary>
    /// <param name="errorMessage">
    /// エラーダイアログに表示するメッセージ
    /// </param>
    /// <param name="progressVM">
    /// 進捗ダイアログの表示制御モデル。
    /// ない場合は、<c>null</c>。
    /// </param>
    private void ShowError(string errorMessage, ProgressViewModel progressVM)
    {
        // The error caption and a single OK button are fixed; only the message text varies.
        var caption = Resources.RES_Error;
        var icon = MessageBoxImage.None;
        var buttons = MessageBoxButton.OK;
        var defaultResult = MessageBoxResult.OK;

        var errorDialog = new ConfirmationMessage2(
            errorMessage,
            caption,
            icon,
            buttons,
            defaultResult);

        // During a background paste the dialog is raised through the progress viewer's key, so it
        // appears over the progress dialog and not over the root window.
        if (progressVM != null)
        {
            progressVM.RaiseMessage(
                "MK_ShowMessageOnProgressViewer", errorDialog);
        }
        else
        {
            // With no progress dialog, the root messenger shows the error.
            MessengerHelper.Raise("MK_ShowMessage", errorDialog);
        }
    }

    /// <summary>
    /// 指定したファイル行群の刻印データファイルを削除する処理。
    /// ホストが選択されていない場合は、何もしない。
    /// </summary>
    /// <param name="targetFiles">
    /// ファイル群の列挙体
    /// </param>
    private void RemoveFiles(IEnumerable<MarkFileRowInfo> targetFiles)
    {
        // Only the rows' file info is passed on, in selection order.
        var array = targetFiles.Select(r => r.FileInfo).ToArray();

        var host = SelectedHostHolder.SelectedHost;
        // Nothing is removed when no host is selected or the selection is empty.
        if (array.Length > 0 && host != null)
        {
            var markingManager = CommonFeatures.MarkingDataManager;
            // The manager removes the files. The rows are updated later through the REMOVE
            // notification handled in RefreshMarkingFileByFileDataChanged.
            markingManager.RemoveMarkingFiles(array);
        }
    }

    /// <summary>
    /// 指定ファイル群と紐づくクラスタ共有資源へのコピーが可能かを判定し、
    /// マシン条件を満たさない項目を可能な限り取得する処理
    /// </summary>
    /// <param name="copyTargets">
    /// コピー元のファイル群
    /// </param>
    /// <param name="pasteTargets">
    /// ペースト先のファイル群
    /// </param>
    /// <param name="errorMessage">
    /// クラスタ共有資源へのコピーが不可能な場合であれば、
    /// マシン条件を満たさない項目を可能な限り取得する
    /// </param>
    /// <returns>
    /// クラスタ共有資源へのコピーが可能な場合は、<c>true</c>。
    /// 不可能であれば、<c>false</c>。
    /// </returns>
    private bool HasClusterCapacity(
        IEnumerable<MarkFileRowInfo> copyTargets, IEnumerable<MarkFileRowInfo> pasteTargets, out string errorMessage)
    {
        // The capacity check runs only when the control host is a LaserMarker. Any other host
        // passes with an empty message.
        if (SelectedHostHolder.SelectedControlHost is LaserMarker host)
        {
            IEnumerable<LmFileInfo> PickCopyTargets(IEnumerable<MarkFileRowInfo> targetFiles)
            {
                // Copy sources contribute their file info, including a null one for empty source
                // rows.
                return targetFiles.Select(i => i.FileInfo);
            }

            IEnumerable<int> PickPasteTargets(IEnumerable<MarkFileRowInfo> targetFiles)
            {
                // Paste targets contribute only their file numbers.
                return targetFiles.Select(i => i.InnerFileno);
            }

            IEnumerable<Tuple<LmFileInfo,int>> CreateFileNoToFileInfo(IEnumerable<int> pFileNos,
                IEnumerable<LmFileInfo> fileInfos)
            {
                // Zip pairs by position and stops at the shorter sequence. For example, three
                // sources and two targets give two pairs: source 1 to target 1 and source 2 to
                // target 2.
                return pFileNos.Zip(fileInfos, (n, i) =>
                    Tuple.Create(i, n));
            }

            var targetFiles = PickCopyTargets(copyTargets);
            var fileNos = PickPasteTargets(pasteTargets);
            var fileMaps = CreateFileNoToFileInfo(fileNos, targetFiles);

            // The registration spec decides whether the host's shared capacity can take every
            // pairing at once.
            var regulator = MarkFileRegistrationSpec.GetInstance();
            // The pairings are judged together, so a failure refuses the whole paste before any
            // file is copied.
            if (!regulator.HasClusterCapacity(host, fileMaps))
            {
                // The message is built by the facade rather than from the pairings, and is later
                // shown in the detail error dialog.
                errorMessage =
                    ClusterCapacityCheckerFacade.BuildCapacityErrorMessage();
                return false;
            }
        }

        // The out parameter is set on every successful path, even when no check was made.
        errorMessage = string.Empty;
        return true;
    }

    /// <summary>
    /// ファイルの取り込み操作に用いているものと同じ状態を保持する、
    /// NAVIファイル取り込みプロセスを生成する
    /// </summary>
    /// <param name="progressVM">
    /// プログレスモデル。
    /// 進捗ダイアログで表示が行われる場合に用いる。
    /// そうでない場合は、<c>null</c>。
    /// </param>
    /// <returns>
    /// ファイル取り込みプロセス
    /// </returns>
    private NaviFileImportProcess CreateFileImportProcessForPaste(ProgressViewModel progressVM)
    {
        MessengerProxy proxy;
        string messageKey;
        // The messenger proxy decides where confirmations appear, either over the progress dialog
        // or over the root window.
        if (progressVM != null)
        {
            // 進捗ダイアログがあればそちらで指定する
            proxy = progressVM.CreateMessengerProxy();
            // Confirmations raised while the progress dialog is open go through its own message
            // key, so they appear above it.
            messageKey = "MK_ShowMessageOnProgressViewer";
        }
        else
        {
            // Without a progress dialog, the root messenger and the plain message key are used.
            proxy = new MessengerProxy(MessengerHelper.RootMessenger);
            messageKey = "MK_ShowMessage";
        }

        // The three confirm tokens the import may raise (file import, logo import and data
        // filtering) are all sent to the same message key.
        proxy.Register(NaviFileImportProcessToken.Confirm, messageKey);
        proxy.Register(LogoFileImportProcessToken.Confirm, messageKey);
        proxy.Register(MarkingDataFilteringProcessToken.Confirm, messageKey);

        // The process keeps this proxy, so PasteFile calls through it use the same message
        // routing.
        var importProc = new NaviFileImportProcess(proxy);

        return importProc;
    }

    /// <summary>
    /// 個別貼付対象のファイル行を特定条件で処理する
    /// </summary>
    /// <param name="copyingFile">
    /// コピーを行うファイルに対する引数
    /// </param>
    /// <param name="pasteTarget">
    /// ペースト先のファイル行
    /// </param>
    /// <param name="bwContext">
    /// バックグラウンド処理の実行環境
    /// </param>
    /// <param name="importProc">
    /// NAVIファイル取り込みプロセス
    /// </param>
    private void PasteFile(
        TemporaryCopiedFile copyingFile,
        MarkFileRowInfo pasteTarget,
        BwDoWorkEventContext bwContext,
        NaviFileImportProcess importProc)
    {
        // Builds the error raised when the host can no longer be controlled in the middle of a
        // paste.
        Exception BuildException()
        {
            var errorCode = "E2125";
            var errorType = LaserMarkerException.ErrorType.Error;
            return new LaserMarkerException(errorCode, errorType, Array.Empty<string>());
        }

        // Null arguments are rejected at the start, before any cancellation check.
        ThrowIf.Null(copyingFile, nameof(copyingFile));
        ThrowIf.Null(pasteTarget, nameof(pasteTarget));
        ThrowIf.Null(importProc, nameof(importProc));

        // A null context becomes BwDoWorkEventContext.Empty, so the synchronous paste and the
        // background paste share one code path.
        bwContext = bwContext ?? BwDoWorkEventContext.Empty;
        // A paste cancelled before this file starts ends here without raising an error.
        if (bwContext.IsCancel())
        {
            return;
        }

        // A non-null LmFileInfo means the source had a cached file. A null one comes from an empty
        // source row in MakeTempCopyData.
        if (copyingFile.LmFileInfo != null)
        {
            var manager = CommonFeatures.MarkingDataManager;

            // コピーした一時ファイルから刻印データファイルを生成する
            var markFileInfo = manager.ConvertToMarkingFile(
                copyingFile.LmFileInfo,
                copyingFile.FilePath,
                false);
            // When conversion gives null, both the counter sync here and the import below are
            // skipped.
            if (markFileInfo != null)
            {
                // カウンタの現在値を同期する
                manager.SyncCounterCurrentValues(
                    CounterCurrentValueSyncMode.MarkFileOnly,
                    null, markFileInfo, false);
            }

            // オンラインになっているかどうかは、途中で切断されていないかも含めて調べる。
            if (!SelectedHostHolder.CanControlByNavi(false))
            {
                // Thrown inside PasteFiles' try, where it is wrapped with the source file number
                // when more than one target is being pasted.
                throw BuildException();
            }

            if (markFileInfo != null)
            {
                // The import service is built on the process from CreateFileImportProcessForPaste,
                // so its confirmations follow that process's routing.
                var service = MarkFileImportService.Create(importProc);

                var filter = new MarkingDataFilter(FunctionLimitChecker.Current);
                // The target row's number is used for the import, not the source's own file
                // number, so the content lands in the chosen slot.
                var param = MarkFileImportParameter.CreateForPaste(markFileInfo,
                    pasteTarget.InnerFileno, filter);

                // A null service means no import for this file, and no error is raised.
                if (service != null)
                {
                    service.Import(param, bwContext);
                }
            }
        }
        else
        {
            // 「削除」が目的である。
            // コピー元が空の際の行為はファイル行の削除に等しい。

            // 空のままであればそのまま終わらせる
            if (!pasteTarget.IsEmpty)
            {
                // オンラインになっているかどうかは、途中で切断されていないかも含めて調べる。
                if (!SelectedHostHolder.CanControlByNavi(false))
                {
                    // The connection is checked only when a file would really be removed; an empty
                    // target row with an empty source ends without a check.
                    throw BuildException();
                }

                // An empty source over a filled target removes the target's file.
                this.RemoveFiles(new[] { pasteTarget });
            }
        }
    }

    /// <summary>
    /// コピー済み引数をもとに、ファイルをペーストする処理
    /// </summary>
    /// <param name="pasteArgs">
    /// コピー＆ペースト処理の実行に用いる引数値
    /// </param>
    /// <param name="bwContext">
    /// バックグラウンド処理の実行環境
    /// </param>
    /// <param name="importProc">
    /// NAVIファイル取り込みプロセス
    /// </param>
    private void PasteFiles(
        PasteFilesArgument pasteArgs,
        BwDoWorkEventContext bwContext,
        NaviFileImportProcess importProc)
    {
        // The arguments and the import process are required; the context may be null.
        ThrowIf.Null(pasteArgs, nameof(pasteArgs));
        ThrowIf.Null(importProc, nameof(importProc));

        // A null context becomes BwDoWorkEventContext.Empty, so cancellation checks and progress
        // reports are still valid when no worker exists.
        bwContext = bwContext ?? BwDoWorkEventContext.Empty;
        // Capacity is checked before anything is copied to the temporary folder. Its failure
        // carries the detail text and asks for the progress dialog to be hidden.
        if (!this.HasClusterCapacity(pasteArgs.CopyTargets, pasteArgs.PasteTargets,
                out var errorMessage))
        {
            // 容量不足の場合は、詳細メッセージ付きの例外を投げる
            throw new PasteFilesInternalException(
                Resources.RES_Error,
                errorMessage,
                true);
        }

        // A cancellation before the copy step leaves no temporary folder behind, because the
        // folder is created only after this check.
        if (bwContext.IsCancel())
        {
            return;
        }

        // A fresh temporary path for this paste run. The finally block deletes it on every exit
        // from the try.
        var dirPath = TempDirectoryHelper.CreateTempDirectoryPath(
            TempDirectoryID.SendFile);
        // Holds the source file number currently being pasted, so the catch can name it. It is
        // reset after each file that succeeds.
        int? currentFileNo = null; // 例外発生時のファイル番号表示用
        try
        {

            // Copying happens inside the try, so a failed copy still removes the temporary folder.
            var tmpFiles = MakeTempCopyData(dirPath, pasteArgs.CopyTargets);

            // The copied files are walked in step with the paste targets, one source per target.
            var copyIter = tmpFiles.GetEnumerator();
            var currentCount = 0;
            // Progress counts paste targets, not sources.
            var totalCount = pasteArgs.PasteTargets.Count();
            // Reports "0 of total" before the first file so the dialog shows a count right away.
            var progress = String.Format(
                Resources.PastingProgress, 0, totalCount);
            bwContext.ReportProgress(
                new ProgressChangedEventArgs(0, progress));

            // Starts at -1 so the first computed percentage, even 0, is always reported.
            var lastProgValue = -1;
            foreach (var pasteTarget in pasteArgs.PasteTargets)
            {
                // Checked before each file so a cancellation stops before the next import starts.
                if (bwContext.IsCancel())
                {
                    break;
                }

                // When the sources run out before the targets, the loop stops quietly and the
                // remaining targets keep their content.
                var isMoveNext = copyIter.MoveNext();
                if (!isMoveNext)
                {
                    // 取得したファイル行数と編集可能なファイル行数が一致しない場合は、
                    // とりあえず作業は終わらせておく

                    break;
                }

                var tmpFile = copyIter.Current;

                // The number is recorded only for sources with file info when there is more than
                // one target. A single-target failure therefore keeps its plain message.
                if (tmpFile.LmFileInfo != null && 1 < totalCount)
                {
                    // ペーストに失敗した場合に、
                    // 発生元のファイルNoをエラーダイアログへ表示することを目的として、
                    // 変数に処理対象のファイルNoを保持しておく。
                    currentFileNo = tmpFile.LmFileInfo.Fileno;
                }

                // A failure here is caught below and, when a number is recorded, wrapped with that
                // number.
                this.PasteFile(tmpFile, pasteTarget, bwContext, importProc);
                // Counts only files that finished without throwing.
                currentCount++;

                // Checked again after each file, so a cancellation raised during an import stops
                // before the next one.
                if (bwContext.IsCancel())
                {
                    break;
                }

                // An integer percentage of targets done. With 1000 targets each file adds 0.1
                // percent, so only a new whole value triggers a report, giving about 100 updates
                // instead of 1000.
                var newProgValue = ProgressValueHelper.CalcPercentage(
                    currentCount, totalCount, 0, 100);
                // Reports only when the percentage rises, which caps the UI updates at about 101
                // whatever the file count.
                if (lastProgValue < newProgValue)
                {
                    // 例えば、数千単位のファイルのペーストで進捗ダイアログの表示を毎回更新すると、
                    // 表示障害が発生してしまうため、
                    // 前回の更新時よりも高い値になったタイミングで描画の更新を行うようにしている。
                    progress = String.Format(
                        Resources.PastingProgress, currentCount, totalCount);
                    bwContext.ReportProgress(
                        new ProgressChangedEventArgs(
                            newProgValue,
                            progress));
                    // Remembers the reported value so equal percentages are not sent again.
                    lastProgValue = newProgValue;
                }

                // 正常に処理できたファイルの番号はクリアしておく
                currentFileNo = null;
            }
        }
        catch (Exception ex)
        {
            // 処理中のファイルNoが分かる場合は、ファイルNoを付けた例外で包み直す
            if (currentFileNo != null)
            {
                // A file number is known only for a failure during a multi-target paste of a
                // source with file info.
                var builder = new StringBuilder();

                // The format pads the number to four digits. For example, file 7 gives the error
                // caption followed by " 0007".
                var message = builder.Append(Resources.RES_Error).AppendFormat(
                    " {0:D4}", currentFileNo.Value).ToString();
                // IsHideProgress is false, so the progress dialog stays open and shows the
                // numbered message. The original exception is kept as the inner exception.
                throw new PasteFilesInternalException(message, ex, false);
            }

            // Without a known number the exception propagates unchanged. This covers a missing
            // cache file during the copy step.
            throw;
        }
        finally
        {
            // The temporary folder is deleted on success, on cancellation and on failure alike.
            WinFileSystemHelper.DeleteDirectory(dirPath);
        }
    }

    /// <summary>
    /// コピー状態を覚えておくための一時ファイルとファイル情報を作る処理
    /// </summary>
    /// <param name="tmpDirPath">ファイルを一時記憶するフォルダのパス</param>
    /// <param name="copyTargets">コピー元のファイル情報</param>
    /// <returns>一時コピーしたファイル群</returns>
    private List<TemporaryCopiedFile> MakeTempCopyData(
        string tmpDirPath, IEnumerable<MarkFileRowInfo> copyTargets)
    {
        // One entry is added for each copy source, in order, so PasteFiles can pair entries with
        // targets by position.
        var copyingFiles = new List<TemporaryCopiedFile>();
        // The host is read once for the whole copy run.
        var host = SelectedHostHolder.SelectedHost;
        foreach (var orgFile in copyTargets)
        {
            // ローカルキャッシュ上のファイルを更新する際は、
            // NAVIサーバへファイルのダウンロードへは行かないようにする

            var targetFile = this.GetCachedFileInfo(orgFile.FileInfo, host);

            // A null cache result gives an empty entry instead of an error, and pasting that entry
            // later removes the target's file.
            if (targetFile != null)
            {
                // The copy keeps the cached file's name inside the temporary folder.
                var path = Path.Combine(tmpDirPath, targetFile.Name);

                // A cache entry that points to a missing file aborts the whole paste before any
                // import.
                if (!File.Exists(targetFile.FullName))
                {
                    // キャッシュにファイルがない場合は処理を続行できない
                    throw new InvalidOperationException(
                        "File does not exist.");
                }

                // The true argument allows an existing file at the destination path to be
                // overwritten.
                WinFileSystemHelper.Copy(targetFile.FullName, path, true);

                // ファイル情報を複製する
                var targetLmInfo = DeepCopyHelper.DeepCopy(orgFile.FileInfo);

                // 保持情報の作成
                var pack = new TemporaryCopiedFile(
                    targetLmInfo, path);
                // The entry pairs a deep copy of the source's file info with the temporary path,
                // so later changes to the source row do not affect it.
                copyingFiles.Add(pack);
            }
            else
            {
                // キャッシュファイルがない場合は空のファイルとして扱う
                copyingFiles.Add(new TemporaryCopiedFile(null, string.Empty));
            }
        }

        // The list is returned in copyTargets order, with empty entries where no cache file
        // exists.
        return copyingFiles;
    }

    /// <summary>
    /// 進捗ダイアログを表示し、バックグラウンドでファイルのペーストを開始する処理
    /// </summary>
    /// <param name="pasteArgs">
    /// コピー＆ペースト処理の実行に用いる引数値
    /// </param>
    private void PasteFilesAsync(PasteFilesArgument pasteArgs)
    {
        // Kept outside the try so the catch can dispose a model created before the failure.
        ProgressViewModel progressVM = null;
        try
        {
            // The paste flag is set before the worker starts. PasteCompleted, ClosedAction or host
            // cleanup ends it.
            CommonFeatures.BeginPasteFiles();

            progressVM = this.CreatePasteProgressViewModel();
            // Registered under a tag so DoPaste, the progress callbacks and cleanup can find the
            // same dialog model.
            this.AddTaggedDisposable("ProgressVM", progressVM);

            var worker = new WrappedBackgroundWorker();
            // Registered before RunAsync so DoPaste and the cancel actions can already find the
            // worker once it runs.
            this.AddTaggedDisposable("BackgroundWorker_PasteFiles", worker);

            // ファイルペースト処理の開始
            worker.RunAsync(pasteArgs,
                this.DoPaste, this.PasteProgressChanged, this.PasteCompleted, true);

            // The dialog is shown after the worker is started, and DoPaste finds it through the
            // tag.
            var ips = new GenericInteractionMessage<object>(progressVM);
            this.RaiseMessage("MK_ShowProgressViewer", ips);
        }
        catch
        {
            // On a setup failure the dialog model is disposed, the paste flag ended and both tags
            // removed before rethrowing.
            progressVM?.Dispose();
            CommonFeatures.EndPasteFiles();

            this.RemoveTaggedDisposable("BackgroundWorker_PasteFiles");
            this.RemoveTaggedDisposable("ProgressVM");
            throw;
        }
    }

    /// <summary>
    /// コピー＆ペーストの実行中を示す機能が
    /// 実行中の場合に進捗を表示する機能のViewModelを生成する
    /// </summary>
    /// <returns>コピー＆ペーストの実行中を示す機能のViewModel</returns>
    private ProgressViewModel CreatePasteProgressViewModel()
    {
        // Created before the try so the catch can dispose it if setting it up fails.
        var progressVM = new ProgressViewModel();
        try
        {
            // Cancel is allowed while the paste runs. Closing stays disabled until PasteCompleted
            // turns it on.
            progressVM.AllowCancel = true;
            progressVM.AllowClose = false;
            progressVM.Description = Resources.RES_ProgressMessage;

            // Cancel only signals the worker. PasteCompleted still runs and shows the cancelled
            // state.
            progressVM.CancelAction = () =>
            {
                var worker = this.GetTaggedDisposable<WrappedBackgroundWorker>(
                    "BackgroundWorker_PasteFiles");
                worker?.Cancel();
            };

            // Closing the dialog is the last cleanup step of a background paste: it cancels the
            // worker, ends the paste flag and removes both tags.
            progressVM.ClosedAction = () =>
            {
                var worker = this.GetTaggedDisposable<WrappedBackgroundWorker>(
                    "BackgroundWorker_PasteFiles");
                worker?.Cancel();

                // ペースト中の状態を終了する
                if (CommonFeatures.IsDoingPasteFiles)
                {
                    // Guarded because PasteCompleted has usually ended the flag before the user
                    // closes the dialog.
                    CommonFeatures.EndPasteFiles();
                }

                // Removing the tags here lets the next paste register a new worker and dialog
                // model.
                this.RemoveTaggedDisposable("BackgroundWorker_PasteFiles");
                this.RemoveTaggedDisposable("ProgressVM");
            };

            return progressVM;
        }
        catch (Exception)
        {
            // Disposes the half-configured model before rethrowing, so nothing registered is left
            // behind.
            progressVM.Dispose();
            throw;
        }
    }

    /// <summary>
    /// ペースト処理の実態を行うイベント
    /// </summary>
    /// <param name="bwContext">処理の実行環境</param>
    private void DoPaste(BwDoWorkEventContext bwContext)
    {
        // Runs on the worker thread, and a null context becomes Empty.
        bwContext = bwContext ?? BwDoWorkEventContext.Empty;
        var progressVM = this.GetTaggedDisposable<ProgressViewModel>(
            "ProgressVM");

        // If the argument is not a PasteFilesArgument, or the dialog model has already been
        // removed, the paste does not run and the worker finishes without error.
        if (bwContext.Argument is PasteFilesArgument args
            && progressVM != null)
        {
            // プロセスの状態を決めておく
            var importProc = this.CreateFileImportProcessForPaste(
                progressVM);

            // 下請け処理の実行
            this.PasteFiles(args, bwContext, importProc);
        }
    }

    /// <summary>
    /// バックグラウンド処理の進捗率が変化した際に行われるイベント
    ///
    /// ここではファイルペースト処理の進捗が更新された際に呼び出される
    /// </summary>
    /// <param name="e">処理の進捗情報</param>
    private void PasteProgressChanged(ProgressChangedEventArgs e)
    {
        // Runs when the worker reports progress; the dialog is looked up by tag each time.
        var progressVM =
            this.GetTaggedDisposable<ProgressViewModel>("ProgressVM");

        // After cleanup has removed the model, reports are ignored. The text is used only when
        // UserState is a string, and the percentage is copied directly.
        if (progressVM != null)
        {
            // 処理の説明を更新
            progressVM.Description = e.UserState is string ? e.UserState.ToString() : string.Empty;

            // 進捗度を更新
            progressVM.ProgressValue = e.ProgressPercentage;
        }
    }

    /// <summary>
    /// バックグラウンド処理が完了した際に行われるイベント
    ///
    /// ここでは以下の処理を行う
    /// ・引数・結果として得られた値のチェック
    ///   キャンセルされた場合は進捗ダイアログにキャンセルを表示
    ///   処理要因の分かるエラーが発生した場合は進捗ダイアログにエラーを表示
    ///   正体不明のエラーが発生した場合は進捗ダイアログを閉じて例外を再スロー
    ///   完了した場合は進捗ダイアログに完了を表示
    /// </summary>
    /// <param name="e">処理の完了情報</param>
    private void PasteCompleted(RunWorkerCompletedEventArgs e)
    {
        // 刻印データファイルコピー状態管理
        CommonFeatures.EndPasteFiles();

        // Set only for a cancellation, which keeps the copy set so the user can paste again.
        var isAllClear = false;
        // Set for an error that is not a PasteFilesInternalException; such errors are rethrown on
        // the UI thread after the dialog closes.
        var addRethrowException = false;
        // Every error is written to the log before its kind is checked.
        if (e.Error != null)
        {
            e.Error.WriteFlattenedExceptionToLog();

            // プロセス中にスローされた、処理要因に牽連した例外
            var internalEx = e.Error.FindException<PasteFilesInternalException>();
            // Only the wrapper type counts as an expected failure; anything else is treated as
            // unknown.
            if (internalEx == null)
            {
                // バックグラウンドスレッドから投げた正体不明の例外であれば、
                // こちらでも投げる
                addRethrowException = true;
            }
        }

        {
            // The dialog model may already be gone if the host changed during the paste.
            var progressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM");
            if (progressVM != null)
            {
                // For unknown errors the dialog is closed with no message, since the exception is
                // rethrown below.
                if (addRethrowException)
                {
                    // 進捗ダイアログを閉じる
                    progressVM.ForceClose(false);
                }
                else
                {
                    // 進捗ダイアログに表示する描画の更新
                    var isForceClosed = false;
                    // The completion text is shown unless an expected error or a cancellation
                    // replaces it.
                    var descriptionText = Resources.RES_CompleteMessage;
                    // An expected error takes precedence over a cancellation flag.
                    var internalEx = e.Error?.FindException<PasteFilesInternalException>();
                    if (internalEx != null)
                    {
                        // The dialog shows the wrapper's message, which is either the error
                        // caption or the caption plus the padded file number.
                        descriptionText = internalEx.Message;
                        // The capacity failure hides the progress bar; the per-file wrapper leaves
                        // it visible.
                        isForceClosed = internalEx.IsHideProgress;

                        // 詳細なエラー内容があれば表示する
                        if (!string.IsNullOrEmpty(
                            internalEx.InnerMessage))
                        {
                            // The detail text opens over the progress dialog through ShowError's
                            // progress route.
                            this.ShowError(
                                internalEx.InnerMessage, progressVM);
                        }
                    }
                    else if (e.Cancelled)
                    {
                        isAllClear = true;

                        // A cancelled paste shows the cancel text and hides the progress bar.
                        descriptionText = Resources.RES_Cancel;
                        isForceClosed = true;
                    }

                    // The finished dialog can be closed but not cancelled. Closing it runs
                    // ClosedAction, which removes the tags.
                    progressVM.Description = descriptionText;
                    progressVM.AllowClose = true;
                    progressVM.AllowCancel = false;
                    progressVM.IsHideProgress = isForceClosed;
                }
            }
        }

        // After success or an error, the copy set is cleared so the same copies are not pasted
        // again by mistake.
        if (!isAllClear)
        {
            // キャンセル以外の場合は、コピー状態を解除しておく

            CopiedFiles?.Clear();
        }

        // Rethrown as an AggregateException with the original as inner exception, on the thread
        // that runs the completion callback.
        if (addRethrowException)
        {
            // UIスレッド側で例外を再スローする
            throw new AggregateException(
                e.Error.Message, e.Error);
        }
    }

    /// <inheritdoc/>
    protected override bool CanImport()
    {
        // The base conditions must hold first.
        if (!base.CanImport())
        {
            return false;
        }

        var target = this.SelectedFiles;
        // Import needs exactly one selected row, which InternalImport takes as the target.
        if (target == null || 1 != target.Count)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 取込操作
    /// </summary>
    protected override void InternalImport()
    {
        // The selection is used without checking the count again; CanImport has already required
        // exactly one row.
        var target = this.SelectedFiles;
        if (target == null)
        {
            return;
        }

        // The row itself is passed to ImportFile, not its FileInfo.
        var fileInfo = target.First();

        // Registers every dialog the import and open processes may raise, including the old-file
        // conversion dialogs, on the root messenger.
        var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
        proxy.Register(NaviFileImportProcessToken.Confirm, "MK_ShowMessage");
        proxy.Register(NaviFileImportProcessToken.Busy, "MK_ShowBusyIndicator2");

        proxy.Register(NaviFileOpenProcessToken.Confirm, "MK_ShowMessage");
        proxy.Register(NaviFileOpenProcessToken.OpenFile, "MK_ShowOpenFileDialog");
        proxy.Register(NaviFileOpenProcessToken.CompatModel,
            "MK_ShowOldFileConversionTargetModelSelector");
        proxy.Register(NaviFileOpenProcessToken.CompatOption,
            "MK_ShowOldFileConversionOptionEditor");
        proxy.Register(NaviFileOpenProcessToken.CompatLog,
            "MK_ShowOldFileConversionLogDialog");

        proxy.Register(LogoFileImportProcessToken.Confirm, "MK_ShowMessage");
        proxy.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessage");

        // The import runs on the calling thread through this proxy.
        var importProc = new NaviFileImportProcess(proxy);
        importProc.ImportFile(fileInfo);
    }

    /// <inheritdoc/>
    protected override bool CanExport()
    {
        // No extra conditions beyond the base class.
        return base.CanExport();
    }

    /// <summary>
    /// 取出操作
    /// </summary>
    protected override void InternalExport()
    {
        var target = this.SelectedFiles;
        if (target == null)
        {
            return;
        }

        // Exports the first selected row's file info. Its completion arrives as an Export
        // notification, which only refreshes the row's name.
        var fileInfo = target.First().FileInfo;

        var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
        proxy.Register(
            WinFileSaveProcessToken.Confirm,
            "MK_ShowMessage");
        proxy.Register(
            WinFileSaveProcessToken.SaveFile,
            "MK_ShowSaveFileDialog");

        var exportProc = new NaviFileExportProcess(proxy);
        // Save confirmations and the save dialog go through the proxy registered above.
        exportProc.ExportMarkFile(fileInfo);
    }

    /// <inheritdoc/>
    protected override bool CanRemove()
    {
        // Only the base conditions apply; removing empty rows is not blocked here.
        if (!base.CanRemove())
        {
            return false;
        }

        return true;
    }

    /// <inheritdoc/>
    protected override void InternalRemove(MarkFileRowInfo[] rows)
    {
        // Removal goes to the marking data manager; rows update when the REMOVE notification
        // arrives.
        this.RemoveFiles(rows);
    }

    /// <inheritdoc/>
    protected override bool CanCopy()
    {
        // The base conditions come first, then the selection checks below.
        if (!base.CanCopy())
        {
            return false;
        }

        var target = this.SelectedFiles;
        // A null or empty selection cannot be copied.
        if (target == null || 0 >= target.Count)
        {
            return false;
        }

        if (target.All(f => f == null || f.IsEmpty))
        {
            // 実体のないファイルのみの選択状態では、
            // ファイル行のコピー操作を実行不可にする
            // （ペースト先のファイル行をすべて空にする誤操作を回避するため）
            return false;
        }

        // At least one selected row holds a file, so the copy may mix empty and filled rows.
        return true;
    }

    /// <summary>
    /// コピー操作
    /// </summary>
    protected override void InternalCopy()
    {
        // Both collections must exist; otherwise copying does nothing.
        var target = this.SelectedFiles;
        var copied = this.CopiedFiles;
        if (target == null || copied == null)
        {
            return;
        }

        // コピーしたデータをメモリー上に保持
        copied.Update((f) =>
        {
            // Replaces the whole copy set with the current selection, so an earlier copy is fully
            // dropped.
            f.ReInitialize(target);
        }, false);
    }

    /// <inheritdoc/>
    protected override bool CanPaste()
    {
        // The base conditions come first.
        if (!base.CanPaste())
        {
            return false;
        }

        var copied = this.CopiedFiles;
        // There must be something copied.
        if (copied == null || 0 >= copied.Count)
        {
            return false;
        }

        // Every copied entry must hold nothing, a FileInfo or a MarkingFile. Any other kind of
        // content disables paste.
        if (!copied.All(f =>
                f.File == null
                || f.File is FileInfo
                || f.File is MarkingFile))
        {
            // 保持していないとダメだよ
            return false;
        }

        var target = this.SelectedFiles;
        // Paste starts from exactly one selected row; the targets are then chosen from the grid's
        // order.
        if (target == null || 1 != target.Count)
        {
            // 複数ファイル行は指定できない
            return false;
        }

        return true;
    }

    /// <summary>
    /// ペースト操作
    /// </summary>
    protected override void InternalPaste()
    {
        // ペースト先選択状態の取得
        var target = this.SelectedFiles;
        // A null selection ends the paste silently.
        if (target == null)
        {
            return;
        }

        // The first selected row is where the pasted range starts in the grid.
        var startRow = target.First();

        // ペースト元（コピー済み）ファイル行の取得
        var pasteFiles = this.CopiedFiles?.ToArray();
        // Without a copy set there is nothing to paste.
        if (pasteFiles == null)
        {
            return;
        }

        var pasteFileCount = pasteFiles.Length;
        // Asks the view for as many rows as were copied, starting at the selected row in the
        // grid's current sort order. Targets therefore follow the display order, not file number
        // order.
        var requestArgs = new GetDataGridSortedDataItemsMessageArgs
        {
            StartData = startRow,
            Count = pasteFileCount,
        };
        var request = new GenericResponsiveInteractionMessage<GetDataGridSortedDataItemsMessageArgs, IList>(requestArgs);
        var sortedItems = this.GetMessageResponse<GenericResponsiveInteractionMessage<GetDataGridSortedDataItemsMessageArgs, IList>>(
            "MK_GetSortedDataItems", request)?.Response;
        // No answer from the view stops the paste without a message.
        if (sortedItems == null)
        {
            // 何かがおかしい
            return;
        }

        // Non-row items are dropped. For example, three copied rows pasted from the second-to-last
        // displayed row give only two targets, and the paste is refused with an error.
        var targetFiles = sortedItems.OfType<MarkFileRowInfo>().ToArray();
        if (targetFiles.Length < pasteFileCount)
        {
            var emsg = StringHelper.GetErrorMessage("E2120");
            this.ShowError(emsg, null);
            return;
        }

        // More than one target means the paste-target selection is shown and the paste runs in the
        // background.
        var isMoreMarkFile = 1 < targetFiles.Length;
        if (isMoreMarkFile)
        {
            // 複数行にペーストする場合はペースト先のファイル行の選択をさせる
            var prm = new GenericInteractionMessage<ICollection>(targetFiles);
            // The view receives the target rows so it can select them for the user.
            this.RaiseMessage("MK_SelectPasteFiles", prm);
        }

        // ペースト先の対象となるファイル行の中で、「空」ではない行があるのであれば、
        // 上書き確認ダイアログを出す
        var needsConfirm = targetFiles.Any(f => f != null && !f.IsEmpty);
        // Overwrite confirmation is asked only when at least one target row holds a file.
        if (needsConfirm)
        {
            // One target names its file in the question; several targets use the generic question.
            var isAccepted = isMoreMarkFile
                ? this.ConfirmOverwriteMulti()
                : this.ConfirmOverwrite(targetFiles.First().Filename);
            // A refusal ends the paste before the paste flag is set or anything is copied.
            if (!isAccepted)
            {
                return;
            }
        }

        // Sources and targets are paired in this order by PasteFiles.
        var pasteArgs = new PasteFilesArgument(pasteFiles, targetFiles);

        if (isMoreMarkFile)
        {
            // Several targets run in the background, and PasteCompleted takes over cleanup.
            this.PasteFilesAsync(pasteArgs);
        }
        else
        {
            // コピーとペーストの状態を区別
            try
            {
                // The flag marks a paste in progress, which separates it from a plain copy, during
                // the synchronous paste.
                CommonFeatures.BeginPasteFiles();

                // Null means confirmations go through the root messenger, since no progress dialog
                // exists.
                var importProc = this.CreateFileImportProcessForPaste(null);

                // Runs on the calling thread with the empty context, so it cannot be cancelled and
                // reports no progress.
                this.PasteFiles(
                    pasteArgs, BwDoWorkEventContext.Empty,
                    importProc);
            }
            catch(PasteFilesInternalException ex)
            {
                // ペースト処理の実行中にスローされる「正体がわかるエラーダイアログを出しても良い」ものの場合
                var emsg = ex.Message;
                // The detail text, when present, replaces the caption in the error dialog.
                if (!string.IsNullOrEmpty(ex.InnerMessage))
                {
                    emsg = ex.InnerMessage;
                }

                // Only expected failures are shown here; other exceptions propagate after the
                // finally block.
                this.ShowError(emsg, null);
            }
            finally
            {
                // ペーストの終了処理
                CommonFeatures.EndPasteFiles();

                // 取り込みを行ったあとはコピー状態だと混乱を招くため解除する
                this.CopiedFiles?.Clear();
            }
        }
    }

    /// <inheritdoc/>
    protected override bool CanEdit()
    {
        // The base check still runs, but its result is ignored and editing stays disabled.
        base.CanEdit();

        // 機能無効化
        return false;
    }

    /// <inheritdoc/>
    protected override void InternalEdit()
    {
    }

    /// <inheritdoc/>
    protected override bool InternalCanRename()
    {
        // Rename needs root file editing, which requires being online or in backup edit.
        if (!this.CanEditRootFile)
        {
            return false;
        }

        var target = this.SelectedFiles;
        // Rename works on exactly one selected row.
        if (target == null || 1 != target.Count)
        {
            return false;
        }

        // 取得済のファイルが対象
        var fileInfo = target.First();
        // The row must hold loaded file info and must not be empty.
        if (fileInfo == null || fileInfo.FileInfo == null || fileInfo.IsEmpty || !fileInfo.Loaded)
        {
            return false;
        }

        // The final decision is left to the edit process, based on the file number.
        return NaviFileEditProcess.CanRenameFile(fileInfo.FileInfo.Fileno);
    }

    /// <inheritdoc/>
    protected override void InternalRename()
    {
        // The selection count was checked by InternalCanRename.
        var target = this.SelectedFiles;
        if (target == null)
        {
            return;
        }

        var fileInfo = target.First().FileInfo;
        // A row without file info has nothing to rename.
        if (fileInfo == null)
        {
            return;
        }

        var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
        proxy.Register(
            NaviFileEditProcessToken.Rename,
            "MK_ShowSimpleTextEditor");

        var editProc = new NaviFileEditProcess(proxy);
        // Opens the text editor through the proxy with the current name. The new name comes back
        // through the file change notifications.
        editProc.RenameFile(fileInfo.Fileno, fileInfo.Filename, true);
    }

    /// <summary>
    /// 指定したファイルNoに紐づくファイル行へフォーカスすることを意味する文字列が
    /// 行う機能の有効かどうかを示す値
    /// </summary>
    /// <param name="filterText">指定したファイルNoに紐づくファイル行へフォーカスすることを意味する文字列</param>
    /// <returns>
    /// 文字列がファイルNoとして解釈できない場合か、
    /// ファイルNoの文字列表現からファイル行へのマッチングに成功出来た場合は、<c>true</c>。
    /// そうでなければ、<c>false</c>。
    /// </returns>
    private bool CanFocusFileRow(string filterText)
    {
        // Jumping needs root file editing to be allowed.
        if (!this.CanEditRootFile)
        {
            return false;
        }

        // オフライン中は、ファイルNoに紐づくファイル行へのフォーカス機能は使用しない
        var isOnline = SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit;
        // The same online-or-backup-edit condition that makes RefreshAllFilesCore build the
        // numbered rows.
        if (!isOnline)
        {
            return false;
        }

        // Text that is not a number leaves the command enabled. For example, "abc" returns true,
        // and FocusFileRow then shows the not-found message; "12" returns false when no row has
        // number 12.
        if (int.TryParse(filterText, out var number))
        {
            var row = this.TargetFiles?.FirstOrDefault(r => r != null && r.InnerFileno == number);
            if (row == null)
            {
                return false;
            }
        }

        // Reached for non-numeric text or for a number that has a row.
        return true;
    }

    /// <summary>
    /// 指定したファイルNoに紐づくファイル行へフォーカスする処理
    /// </summary>
    /// <param name="filterText">指定したファイルNoに紐づくファイル行へフォーカスすることを意味する文字列</param>
    private void FocusFileRow(string filterText)
    {
        // The checks are run again on execution, since the state may have changed since
        // CanExecute.
        if (!this.CanFocusFileRow(filterText))
        {
            return;
        }

        // Stays false unless the view confirms the jump, so any failure leads to the not-found
        // message.
        var res = false;

        // ファイルNoの文字列表現から、ファイルNoに紐づくファイル行へ
        // フォーカスする処理を狙うが、失敗した場合は
        // 見つからなかったことを通知する
        if (int.TryParse(filterText, out var number))
        {
            // The row lookup is the same as in CanFocusFileRow, through FindFileRow.
            var row = this.FindFileRow(number);
            if (row != null)
            {
                var message = new GenericResponsiveInteractionMessage<object, bool>(row);
                // The view answers whether it moved to the row. A missing answer counts as
                // failure.
                res = this.GetMessageResponse<GenericResponsiveInteractionMessage<object, bool>>(this.GetJumpToRowMessageKey(), message)?.Response ?? false;
            }
        }

        if (!res)
        {
            // 指定したファイルNoに紐づくファイル行へフォーカス出来なかったことを意味する通知
            var text = string.Format(Resources.RES_NotFoundSpecifiedFileRowFormat, filterText);
            // The message text puts the given string, as entered, into the not-found format.
            var caption = Resources.RES_JumpSpecifiedFileRow;
            var icon = MessageIconHelper.GetMessgeIcon("NotFoundSpecifiedFileRow");
            var buttons = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            var message = new ConfirmationMessage2(
                text,
                caption,
                icon,
                buttons,
                defaultResult);

            // Shown through a virtual method so subclasses can change how the notice appears.
            this.ShowNotFoundSpecifiedFileRow(message);
            return;
        }
    }

    /// <summary>
    /// 指定したファイルNoに紐づくファイル行群の中からファイル行を検索し、
    /// 検索結果のファイル行を返す
    /// </summary>
    /// <param name="fileNo">一致判定を行うファイルNo</param>
    /// <returns>
    /// 一致判定が取れたファイル行、その他の場合は、<c>null</c>
    /// </returns>
    protected MarkFileRowInfo FindFileRow(int fileNo)
    {
        // Returns the first row with this number, or null when TargetFiles is null or no row
        // matches.
        return this.TargetFiles?.FirstOrDefault(r => r != null && r.InnerFileno == fileNo);
    }

    /// <summary>
    /// 指定したファイルNoに紐づくファイル行へフォーカス出来なかったことを意味する通知を行う
    /// </summary>
    /// <param name="message">通知メッセージ</param>
    protected virtual void ShowNotFoundSpecifiedFileRow(ConfirmationMessage2 message)
    {
        // Sent to the root messenger with the standard message key.
        MessengerHelper.Raise("MK_ShowMessage", message);
    }

    /// <summary>
    /// フィルターをかけるプロパティ群を絞込条件の種別と紐づけた
    /// それぞれの絞込対象に対しての確認を行うための
    /// 列挙型クラスのインスタンスを生成する
    /// </summary>
    protected override void InitializeFilterTypes()
    {
        // The base types are set first and then replaced with this view's filter types.
        base.InitializeFilterTypes();

        // The shared factory lists the filter types, which here is only the file name filter.
        var list = MarkFileManagementViewFilterFactory.GetInstance().CreateFilterTypes().ToList();
        // Stored as ValueType so the base class can hold filter types of any enum.
        this.CachedFilterTypes = new List<ValueType>(list.OfType<ValueType>());
    }

    /// <summary>
    /// フィルターをかける対象のプロパティの絞込条件について確認を行うロジックを、
    /// ファイルの種別を問わずにかけるための
    /// 絞込種別の列挙型クラスのインスタンスを生成する
    /// </summary>
    /// <param name="filterType">
    /// フィルターをかけるプロパティ群を絞込条件の種別と紐づけた
    /// それぞれの絞込対象に対しての確認を行うための列挙型クラスのインスタンス
    /// </param>
    /// <param name="filterText">
    /// フィルターをかける文字列
    /// </param>
    /// <returns>
    /// フィルターをかけるプロパティの絞込条件について確認を行うための述語
    /// </returns>
    protected override Predicate<object> CreateFilterPredicate(
        ValueType filterType, string filterText)
    {
        // Only this view's filter type produces a predicate.
        if (filterType is MarkFileManagementViewFilterType type)
        {
            return MarkFileManagementViewFilterFactory.GetInstance().CreateFilter(type, filterText);
        }

        // Other filter types give null, which the base class receives as "no predicate".
        return null;
    }

    /// <summary>
    /// 指定したフィルターをかけるプロパティの絞込条件を保持する処理
    /// </summary>
    /// <param name="filterType">
    /// フィルターをかけるプロパティ群を絞込条件の種別と紐づけた
    /// それぞれの絞込対象に対しての確認を行うための列挙型クラスのインスタンス
    /// </param>
    /// <param name="filterText">
    /// フィルターをかける文字列
    /// </param>
    protected override void SetLastFilterCondition(ValueType filterType, string filterText)
    {
        // Cleared first, so an unrelated filter type leaves no condition stored.
        LastFilterCondition = null;

        if (filterType is MarkFileManagementViewFilterType)
        {
            // Stored in a static property, so the condition is shared by every instance and
            // survives replacing this view model.
            LastFilterCondition = Tuple.Create(filterType, filterText);
        }
    }

    /// <summary>
    /// フィルターをかけるプロパティ群を絞込条件の種別で束ねたコレクションから、
    /// 絞り込みの条件として用いるプロパティを保持したモデルを返す処理
    /// </summary>
    /// <returns>
    /// フィルターをかけるプロパティ群を絞込条件の種別で束ねたコレクションから
    /// 絞り込みの条件として用いるプロパティを保持したモデル
    /// </returns>
    protected override Tuple<ValueType, string> GetLastFilterCondition()
    {
        // Null when no condition of this view's type has been stored.
        if (LastFilterCondition != null)
        {
            // Returns a new tuple with the same type and text, so callers never receive the stored
            // instance.
            return Tuple.Create(LastFilterCondition.Item1, LastFilterCondition.Item2);
        }

        // Callers receive null when nothing was stored.
        return null;
    }

    /// <summary>
    /// 刻印ファイル一覧で初期状態に用いる絞込条件の種類を新規に作成し、返却する処理
    /// </summary>
    /// <returns>
    /// 刻印ファイル一覧で初期状態に用いる絞込条件の種類
    /// </returns>
    protected override ValueType GetDefaultFilterType()
    {
        // File name filtering is the only and initial filter type.
        return MarkFileManagementViewFilterType.MarkingFileName;
    }

    #endregion
}
