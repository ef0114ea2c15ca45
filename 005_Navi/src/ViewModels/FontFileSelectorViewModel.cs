/*
 * Backs the font selector window, which lists offline fonts by slot and lets the user import,
 * export, remove and paste them. On context initialization it reads the offline fonts into
 * fontResources, turns each into file info keyed by slot number, and builds the rows through
 * RefreshFontList. Each operation that changes files rebuilds fontResources and then updates only
 * the affected rows. Its Can* overrides do not call the base checks. Instead they apply the
 * editable-root and CommonFeatures.CanSave conditions plus selection counts. CloseCommand raises
 * WindowCloseRequest for the window to act on.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// フォント選択画面のViewModel。
    /// オフラインフォントの取込・エクスポート・削除・コピー・貼り付けなどのファイル操作を提供する。
    /// </summary>
    public class FontFileSelectorViewModel : FontFileManagementViewModelBase, IWindowCloseRequester
    {
        #region IWindowCloseRequesterが要求するイベント
        public event CancelEventHandler WindowCloseRequest;
        #endregion // IWindowCloseRequesterが要求するイベント

        #region 編集完了確認ダイアログ連携プロパティ
        /// <summary>
        /// ウィンドウを閉じることで処理完了判定するなら <c>true</c> 。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                // Returns a constant true.
                return true;
            }
        }
        #endregion // 編集完了確認ダイアログ連携プロパティ

        #region DelegateCommandセット
        /// <summary>
        /// ウィンドウを閉じるコマンドを取得する。
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // closeCommand is passed by reference so that the helper can keep the command it
                // creates in that field.
                return this.CreateRelayCommand(ref this.closeCommand,
                    p => this.CloseWindow(),
                    p => this.CanCloseWindow());
            }
        }
        #endregion // DelegateCommandセット

        /// <summary>
        /// ウィンドウを閉じるコマンド。
        /// </summary>
        private ICommand closeCommand = null;

        /// <summary>
        /// オフラインフォント一覧。
        /// </summary>
        private List<ResourceFile> fontResources = null;

        /// <summary>
        /// FontFileSelectorViewModelクラスのインスタンスを初期化する。
        /// </summary>
        public FontFileSelectorViewModel()
        {
        }

        #region コンテキスト処理
        /// <summary>
        /// FontFileSelectorViewModelクラスのデータコンテキストを初期化する。
        /// </summary>
        /// <param name="thumbnailContainer">サムネイル情報を持つサムネイルビューアのVM。</param>
        internal override void InitializeContexts(ThumbnailViewerViewModel thumbnailContainer)
        {
            // MakeOfflineFontList returns early when TargetFiles is null, so it runs only after
            // the base initialization.
            base.InitializeContexts(thumbnailContainer);
            // オフラインフォント一覧の初期化
            this.MakeOfflineFontList();
        }
        #endregion // コンテキスト処理

        #region 位置依存コマンド継承用メソッド

        /// <summary>
        /// 全ファイル情報のリフレッシュ実施。
        /// </summary>
        /// <param name="newHost">情報更新の指示があるホスト機器。</param>
        /// <param name="onHostChanged">ホスト機器が変更となった場合の更新であれば <c>true</c> 。</param>
        protected override void RefreshAllFilesCore(IDestinationHost newHost, bool onHostChanged)
        {
        }

        /// <summary>
        /// データ変更授受要求に紐づくファイル情報のリフレッシュ実施。
        /// </summary>
        /// <param name="action">データ変更授受要求の操作タイプ。</param>
        /// <param name="newFileInfos">指定操作により更新されたファイル情報。</param>
        protected override void RefreshByFileDataChangedCore(FileActionType action, IEnumerable<LmFileInfo> newFileInfos)
        {
        }
        #endregion // 位置依存コマンド継承用メソッド

        #region 実装

        /// <summary>
        /// フォントファイルのインポートを実装する。
        /// </summary>
        protected override void InternalImport()
        {
            // Only the first selected row is used. CanImport allows only a single selection.
            var selectedRows = this.SelectedFiles;
            if (null == selectedRows)
            {
                return;
            }

            // 複数選択行は考慮しない。
            var first = selectedRows.First();

            NaviToolFontImportProcess process = this.CreateFontImportProcess();

            // The import process receives the current fontResources list and reports whether it
            // changed anything. Nothing is refreshed when it reports no change.
            bool isChanged = process.ImportFontFile(first);

            // fontResources is rebuilt before the row is updated, because UpdateSelectedRowInfo
            // reads the row's resource from that list.
            if (isChanged)
            {
                // フォント情報一覧を更新(ファイルサイズなどの情報もあるため)
                this.RefreshOfflineFontList();

                // 選択行を更新
                this.UpdateSelectedRowInfo(first);
            }
        }

        /// <summary>
        /// フォントファイルのエクスポートを実装する。
        /// </summary>
        protected override void InternalExport()
        {
            // 保存対象の行の取得
            var selectedRows = this.SelectedFiles;
            if(selectedRows==null)
            {
                return;
            }

            // 複数選択行は考慮しない。
            var first=selectedRows.First();
            // The base CanExport admits only a first row that carries a font ResourceFile, so
            // fontFile is set whenever this runs through the command.
            LmFileInfo fileInfo = first.FileInfo;
            ResourceFile fontFile = first.File as ResourceFile;

            MessengerProxy messenger = this.CreateMessengerProxy();

            // フォント選択画面用のダイアログを表示するようキーを切り替える。
            messenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnFontSelector");
            // These registrations route the save process's confirm and save-file tokens to this
            // screen's message keys.
            messenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnFontSelector");

            NaviFileExportProcess process = new NaviFileExportProcess(messenger);
            // エクスポート
            process.ExportOfflineFontFile(fileInfo, fontFile);
        }

        /// <summary>
        /// フォントファイル情報の削除を実施する。
        /// </summary>
        /// <param name="rows">操作対象となる行情報。</param>
        protected override void InternalRemove(FontFileRowInfo[] rows)
        {
            // removeFiles takes every row's FileInfo, while removeResources keeps only rows whose
            // File is a ResourceFile.
            LmFileInfo[] removeFiles = rows.Select((r) => r.FileInfo).ToArray();
            ResourceFile[] removeResources = rows.Where((r) => r.File is ResourceFile).Select((r) => r.File as ResourceFile).ToArray();

            if (removeFiles.Length != 0)
            {
                // The offline directory is touched only when there is at least one row.
                OfflineFontHelper.GetInstance().RemoveFromOfflineDirectory(removeFiles);
            }

            // In offline editing the resources are also removed from the marking data manager, not
            // only from the directory.
            if (SelectedHostHolder.IsOfflineEdit && removeResources.Length != 0)
            {
                // オフライン編集の場合は編集データからもリソースを削除する。

                MarkingDataManager mdm = CommonFeatures.MarkingDataManager;
                foreach(ResourceFile res in removeResources)
                {
                    mdm.RemoveResource(res);
                }
            }

            // フォント情報一覧を更新(ファイルサイズなどの情報もあるため)
            this.RefreshOfflineFontList();

            // 選択行を更新
            foreach(FontFileRowInfo r in rows)
            {
                // After the list has been rebuilt, each removed row's file info is cleared with no
                // lookup callback, so the row shows as an empty slot.
                r.UpdateFileInfo(null, null);
            }
        }

        #region コピー・貼り付け実装

        /// <summary>
        /// フォントファイル情報の貼り付けを実施する。
        /// </summary>
        protected override void InternalPaste()
        {
            var selectedRows = this.SelectedFiles;
            var cachedRows = this.CopiedFiles;
            // Does nothing unless both the selection and the copied list exist. CanPaste allows
            // only one row in each.
            if((null == selectedRows) || (null == cachedRows))
            {
                return;
            }

            // 貼り付け先
            var first = selectedRows.First();

            // 複数選択行は考慮しない。
            var firstSrc = cachedRows.First();

            ResourceFile fontResource = firstSrc.File as ResourceFile;

            var process = this.CreateFontImportProcess();

            // The first copied row's resource is pasted into the first selected row. The process
            // reports whether anything changed.
            bool isChanged = process.PasteFontFile(first, fontResource);

            if(isChanged)
            {
                // The copied list is emptied after a successful paste, so CanPaste, which needs
                // exactly one copied row, stays false until the next copy.
                cachedRows.Clear();

                // フォント情報一覧を更新(ファイルサイズなどの情報もあるため)
                this.RefreshOfflineFontList();

                // 選択行を更新
                this.UpdateSelectedRowInfo(first);
            }
        }

        #endregion // コピー・貼り付け実装

        #region 条件チェック

        /// <summary>
        /// アイテムのインポートが可能かどうか判定する。
        /// </summary>
        protected override bool CanImport()
        {
            // 編集対象として扱えるデータかどうか
            if( this.CanEditRootFile == false)
            {
                // The base check is not called. Import needs an editable root file,
                // CommonFeatures.CanSave(true, false), and exactly one selected row, which may be
                // an empty slot.
                return false;
            }
            // 画面共通の条件に抵触しているかどうか
            if(CommonFeatures.CanSave(true, false) == false)
            {
                return false;
            }

            // 選択行数をチェック
            var selectedRows = this.SelectedFiles;
            if((selectedRows == null) || (selectedRows.Count != 1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// アイテムの削除が可能かどうか判定する。
        /// </summary>
        protected override bool CanRemove()
        {
            // 編集対象として扱えるデータかどうか
            if( this.CanEditRootFile == false)
            {
                // Like CanImport, this skips the base check and applies the editable-root and save
                // conditions.
                return false;
            }
            // 画面共通の条件に抵触しているかどうか
            if(CommonFeatures.CanSave(true, false) == false)
            {
                return false;
            }

            // 選択行数をチェック

            var selectedRows = this.SelectedFiles;
            // Removal is allowed when at least one selected row is non-null and filled. For
            // example, two empty rows plus one filled row give true.
            if((selectedRows == null) || selectedRows.All((FontFileRowInfo f) => (f == null) || f.IsEmpty))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// オフラインフォントのリソース情報のリストを取得する。
        /// </summary>
        protected override IEnumerable<ResourceFile> GetRelatedResourceFiles()
        {
            var generator = this.fontResources;
            // Before the first refresh fontResources is null, and callers get an empty sequence
            // instead.
            return generator ?? Enumerable.Empty<ResourceFile>();
        }

        #region コピー・貼り付け

        /// <summary>
        /// アイテムの貼り付けが可能かどうか判定する。
        /// </summary>
        /// <returns>可能な場合は <c>true</c>、そうでない場合は <c>false</c> 。</returns>
        protected override bool CanPaste()
        {
            // 編集対象として扱えるデータかどうか
            if( this.CanEditRootFile == false)
            {
                // This replaces the base paste check. It adds the editable-root and save
                // conditions to the same copied-row and selected-row counts.
                return false;
            }
            // 画面共通の条件に抵触しているかどうか
            if(CommonFeatures.CanSave(true, false) == false)
            {
                return false;
            }

            // 以下、コピー元フィールド値の解析
            var copiedRows = this.CopiedFiles;
            if((copiedRows == null) || (copiedRows.Count != 1))
            {
                return false;
            }

            // 貼り付け対象として格納しているデータの種別チェック
            if(copiedRows.First().File is ResourceFile == false)
            {
                return false;
            }

            // 以下、選択行情報フィールド値の解析

            var selectedRows = this.SelectedFiles;
            if((selectedRows == null) || (selectedRows.Count != 1))
            {
                return false;
            }

            return true;
        }
        #endregion // コピー・貼り付け

        /// <summary>
        /// フォント選びダイアログ画面の文面検索テキストボックス用ヒント文言のリソース名を取得する。
        /// </summary>
        protected override string GetFilterItemsMessageKey()
        {
            return "MK_FilterItemsOnFontSelector";
        }
        #endregion // 条件チェック

        #endregion // 実装

        #region ウィンドウを閉じる

        /// <summary>
        /// ウィンドウを閉じられるかどうかを取得する。
        /// </summary>
        /// <returns>可能な場合は <c>true</c> 。</returns>
        private bool CanCloseWindow()
        {
            return true;
        }

        /// <summary>
        /// ウィンドウを閉じる。
        /// </summary>
        private void CloseWindow()
        {
            // A new CancelEventArgs is sent and its Cancel flag is not read here. Whether the
            // window closes is up to the subscribers.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs());
        }

        /// <summary>
        /// ウィンドウを閉じる要求をかける。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント情報。</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion // ウィンドウを閉じる

        private void MakeOfflineFontList()
        {
            // Without a target row collection there is nowhere to put rows, so the list is not
            // built.
            var rows = this.TargetFiles;
            if(null == rows)
            {
                return;
            }

            // スロットの最新情報を取得
            this.RefreshOfflineFontList();

            List<KeyValuePair<int, LmFileInfo>> d = new List<KeyValuePair<int, LmFileInfo>>();

            // LmFileInfoを作る
            foreach(ResourceFile item in this.fontResources)
            {
                // Null resources are skipped. Each remaining resource is paired with the slot
                // number derived from its Key, which RefreshFontList uses to place it.
                if(null != item)
                {
                    LmFileInfo fInfo = CreateLmFileInfoFromResource(item);

                    // 表示行リストを作成
                    d.Add(new KeyValuePair<int, LmFileInfo>(FontSlot.ConvertToSlotNumber(item.Key), fInfo));
                }
            }

            // Rows are fully built before the displayed collection is touched. If building throws,
            // the displayed rows are left unchanged.
            var calculatedRows = this.RefreshFontList(d);
            rows.Update((target) =>
            {
                // The old rows are disposed before the new ones are added, and the update is told
                // that it may dispose items.
                target.ClearWithDispose();
                target.AddRange(calculatedRows);
            }, doDisposeItems: true);
        }

        /// <summary>
        /// オフラインフォント一覧を更新する。
        /// </summary>
        private void RefreshOfflineFontList()
        {
            // Each result entry pairs a slot number with a path. The slot number becomes the
            // resource key, and the path supplies both the file and its directory.
            var result = OfflineFontHelper.GetInstance().CreateOfflineFonts();

            // A new list is assigned on every refresh instead of the old list being modified.
            this.fontResources = new List<ResourceFile>();

            FontFileRegistrationSpec spec = FontFileRegistrationSpec.GetInstance();

            foreach(KeyValuePair<int, string> item in result)
            {
                // スロットキーを取得
                string key = FontSlot.ConvertToSlotKey(item.Key);
                // リソース情報を作成
                ResourceFile fontFile = spec.CreateNewResource(key, item.Value, System.IO.Path.GetDirectoryName(item.Value));
                this.fontResources.Add(fontFile);
            }
        }

        /// <summary>
        /// 行データを更新する。
        /// </summary>
        /// <param name="row">対象行。</param>
        private void UpdateSelectedRowInfo(FontFileRowInfo row)
        {
            IEnumerable<ResourceFile> relatedFiles = this.GetRelatedResourceFiles();
            // This lookup uses == on the keys, while the callback passed below goes through
            // FindRelatedResourceFile over the same list.
            ResourceFile resource = relatedFiles.FirstOrDefault(font => font.Key == row.Slotkey);
            LmFileInfo newInfo = CreateLmFileInfoFromResource(resource);
            row.UpdateFileInfo(newInfo, (FileRowInfoBase f) => this.FindRelatedResourceFile((FontFileRowInfo)f, relatedFiles));
        }

        /// <summary>
        /// リソース情報からLmFileInfoのインスタンスを作成する。
        /// </summary>
        /// <param name="resourceFile">対象のリソース情報。</param>
        /// <returns>作成したインスタンス。</returns>
        private static LmFileInfo CreateLmFileInfoFromResource(ResourceFile resourceFile)
        {
            // Number, size, type and name are copied from the resource's inner info, and the date
            // comes from the resource's DateModified.
            LmFileInfo result = new LmFileInfo(resourceFile.InnerFileInfo.Fileno,
                                               resourceFile.InnerFileInfo.FileSize,
                                               resourceFile.InnerFileInfo.FileType,
                                               resourceFile.InnerFileInfo.Filename,
                                               resourceFile.DateModified,
                                               null,
                                               -1);
            return result;
        }

        /// <summary>
        /// フォント取込処理の機能インスタンスを作成する。
        /// </summary>
        /// <returns>作成したインスタンス。</returns>
        private NaviToolFontImportProcess CreateFontImportProcess()
        {
            // A fresh messenger is created for each process. Its confirm, rename and open-file
            // tokens are mapped to this screen's message keys.
            MessengerProxy messenger = this.CreateMessengerProxy();

            // 取り込みのダイアログの内容を書き換える
            messenger.Register(MarkerFontImportProcessToken.Confirm, "MK_ShowMessageOnFontSelector");
            messenger.Register(MarkerFontImportProcessToken.Rename, "MK_ShowSimpleTextEditorOnFontSelector");
            messenger.Register(MarkerFontImportProcessToken.OpenFile, "MK_ShowOpenFileDialogOnFontSelector");

            // The process receives the fontResources list as it stands at the moment of this call.
            return new NaviToolFontImportProcess( messenger, this.fontResources );
        }
    }
}
