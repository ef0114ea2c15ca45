/*
 * Provides the shared view-model logic for file-list screens, including the bound row collections,
 * command gating, host-driven refreshes and view-side filtering. InitializeContexts subscribes to
 * host connect and disconnect; those events and the MarkingDataManager's DataLoaded and
 * FileDataChanged events then call RefreshAllFiles and RefreshByFileDataChanged, which derived
 * classes implement. Each public command runs a private method that rechecks its Can* guard before
 * calling an abstract Internal* hook. Filtering joins an optional permanent predicate with the
 * user's active predicate and sends the result to the view under a message key. The file also
 * holds a factory base that builds per-column predicates and a row base that wraps an LmFileInfo
 * plus its loaded content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ファイル管理ビューモデルの基底クラスです。
    /// </summary>
    public abstract class FileManagementViewModelBase<T>
        : ViewModelBase
        , ISupportContentActivation, ISupportContentDeactivation, ISupportContentAbandon
        where T : FileRowInfoBase
    {
        #region プライベートフィールド

        /// <summary>
        /// Each setter gives SetPropertyValue a callback that calls Abandon on the collection in
        /// the field and nulls it. TargetFiles passes true to Abandon, while SelectedFiles and
        /// CopiedFiles pass false.
        /// </summary>
        private DispatcherCollectionEx<T> _targetFiles;
        private DispatcherCollectionEx<T> _selectedFiles;
        private DispatcherCollectionEx<T> _copiedFiles;
        /// <summary>
        /// Stays null unless a derived class assigns CachedFilterTypes. While it is null, CanFilter
        /// returns false, so FilterCommand is disabled.
        /// </summary>
        private IList<ValueType> _cachedFilterTypes;
        /// <summary>
        /// Holds the user-entered predicate most recently sent to the view, without the permanent
        /// predicate. Null means no user filter, which also keeps CanClearFilter false.
        /// </summary>
        private Predicate<object> _activeFilter;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Creates all three collections up front so bindings and CanExport or CanRemove find empty
        /// lists rather than null.
        /// </summary>
        protected FileManagementViewModelBase()
        {
            this.TargetFiles = new DispatcherCollectionEx<T>();
            this.SelectedFiles = new DispatcherCollectionEx<T>();
            this.CopiedFiles = new DispatcherCollectionEx<T>();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// ビューにバインドされる、表示対象のファイル情報の集合を取得します。
        /// </summary>
        public DispatcherCollectionEx<T> TargetFiles
        {
            get
            {
                return this._targetFiles;
            }

            private set
            {
                this.SetPropertyValue(
                    value,
                    ref this._targetFiles,
                    () => this._targetFiles.Abandon(() => this._targetFiles = null, true));
            }
        }

        /// <summary>
        /// ビューにバインドされる、選択されたファイル情報の集合を取得します。
        /// </summary>
        public DispatcherCollectionEx<T> SelectedFiles
        {
            get
            {
                return this._selectedFiles;
            }

            private set
            {
                this.SetPropertyValue(
                    value,
                    ref this._selectedFiles,
                    () => this._selectedFiles.Abandon(() => this._selectedFiles = null, false));
            }
        }

        /// <summary>
        /// ビューにバインドされる、コピー状態のファイル情報の集合を取得します。
        /// </summary>
        public DispatcherCollectionEx<T> CopiedFiles
        {
            get
            {
                return this._copiedFiles;
            }

            private set
            {
                this.SetPropertyValue(
                    value,
                    ref this._copiedFiles,
                    () => this._copiedFiles.Abandon(() => this._copiedFiles = null, false));
            }
        }

        /// <summary>
        /// ビューにバインドされる、サムネイルの表示を許可するか否かをあらわす、論理値を取得または設定します。
        /// </summary>
        public bool AllowDispThumbnail
        {
            get { return this._allowDispThumbnail; }
            private set { SetPropertyValue(value, ref this._allowDispThumbnail); }
        }
        /// <summary>
        /// Starts true, but RefreshSelectedHostRelatedContents and
        /// CleanupSelectedHostRelatedContents overwrite it whenever the host changes.
        /// </summary>
        private bool _allowDispThumbnail = true;

        /// <summary>
        /// ルートファイルの編集を許可するか否かをあらわす、論理値を取得または設定します。
        /// </summary>
        public bool AllowEditRootFile
        {
            get { return this._allowEditRootFile; }
            protected set { SetPropertyValue(value, ref this._allowEditRootFile); }
        }
        private bool _allowEditRootFile = true;

        /// <summary>
        /// ルートファイルの編集を許可するか否かをあらわす、論理値を取得または設定します。
        /// </summary>
        protected bool CanEditRootFile
        {
            get { return this._canEditRootFile; }
            private set { this._canEditRootFile = value; }
        }
        /// <summary>
        /// Starts true, is set false on host disconnect and is recomputed from host status for
        /// control hosts. Import, export, remove, copy, paste, edit, filter and clear-filter all
        /// return false while it is false.
        /// </summary>
        private bool _canEditRootFile = true;

        /// <summary>
        /// 絞り込み条件の入力項目に対応する、絞込み単位の一覧を取得または設定します。
        /// </summary>
        protected IList<ValueType> CachedFilterTypes
        {
            get { return this._cachedFilterTypes; }
            set { this._cachedFilterTypes = value; }
        }

        /// <summary>
        /// ビューにバインドされる、絞込み条件の文字列を取得または設定します。
        /// </summary>
        public string FilterText
        {
            get { return this._filterText; }
            set { this.SetPropertyValue(value, ref this._filterText); }
        }
        private string _filterText = string.Empty;

        /// <summary>
        /// ビューにバインドされる、サムネイルコンテナを取得または設定します。
        /// </summary>
        public ThumbnailViewerViewModel ThumbnailContainer
        {
            // Stored through GetChildren and SetChildren rather than a field, and assigned only in
            // InitializeContexts.
            get { return this.GetChildren<ThumbnailViewerViewModel>(); }
            private set { this.SetChildren(value); }
        }

        /// <summary>
        /// このビューモデルが有効な状態であるか否かをあらわす、論理値を取得または設定します。
        /// </summary>
        /// <remarks>
        /// 操作不能にする場合には、<see cref="System.Windows.UIElement.IsEnabled"/>ではなく、こちらのプロパティを使用して下さい。
        /// </remarks>
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            private set { this.SetPropertyValue(value, ref this._isEnabled); }
        }
        /// <summary>
        /// Starts false, so the view stays inoperable until Activate sets it true. Deactivate sets
        /// it false, and ExecuteFilter lowers it temporarily.
        /// </summary>
        private bool _isEnabled;

        #endregion

        #region コマンド プロパティ

        /// <summary>
        /// ビューにバインドされる、読込を実行する操作を取得します。
        /// </summary>
        public ICommand ImportCommand
        {
            get
            {
                // Passes the backing field by ref to CreateRelayCommand. CanExecute goes to
                // CanImport, and Import checks it again itself.
                return this.CreateRelayCommand(
                    ref this._importCommand,
                    p => this.Import(),
                    p => this.CanImport());
            }
        }
        private ICommand _importCommand;

        /// <summary>
        /// ビューにバインドされる、出力を実行する操作を取得します。
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._exportCommand,
                    p => this.Export(),
                    p => this.CanExport());
            }
        }
        private ICommand _exportCommand;

        /// <summary>
        /// ビューにバインドされる、削除を実行する操作を取得します。
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._removeCommand,
                    p => this.Remove(),
                    p => this.CanRemove());
            }
        }
        private ICommand _removeCommand;

        /// <summary>
        /// ビューにバインドされる、コピーを実行する操作を取得します。
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._copyCommand,
                    p => this.Copy(),
                    p => this.CanCopy());
            }
        }
        private ICommand _copyCommand;

        /// <summary>
        /// ビューにバインドされる、貼り付けを実行する操作を取得します。
        /// </summary>
        public ICommand PasteCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._pasteCommand,
                    p => this.Paste(),
                    p => this.CanPaste());
            }
        }
        private ICommand _pasteCommand;

        /// <summary>
        /// ビューにバインドされる、編集を実行する操作を取得します。
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._editCommand,
                    p => this.Edit(),
                    p => this.CanEdit());
            }
        }
        private ICommand _editCommand;

        /// <summary>
        /// ビューにバインドされる、名前変更を実行する操作を取得します。
        /// </summary>
        public ICommand RenameCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._renameCommand,
                    p => this.Rename(),
                    p => this.CanRename());
            }
        }
        private ICommand _renameCommand;

        /// <summary>
        /// ビューにバインドされる、絞込み条件に一致する詳細ビューの行のみを表示する操作を取得します。
        /// </summary>
        public ICommand FilterCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._filterCommand,
                    (string p) =>
                    {
                        // A non-empty command parameter replaces FilterText. A null or empty one
                        // keeps the text already bound from the input box.
                        if (!string.IsNullOrEmpty(p)) this.FilterText = p;
                        // Uses the derived class's default filter type, which is null in this
                        // base. ExecuteFilter disables the view for the duration of the filter.
                        this.ExecuteFilter(() => this.Filter(this.GetDefaultFilterType(), this.FilterText));
                    },
                    (string p) => this.CanFilter());
            }
        }
        private ICommand _filterCommand;

        /// <summary>
        /// ビューにバインドされる、絞込み条件をクリアして、全てのファイルを表示する操作を取得します。
        /// </summary>
        public ICommand ClearFilterCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._clearFilterCommand,
                    p => this.ExecuteFilter(this.ClearFilter),
                    p => this.CanClearFilter());
            }
        }
        private ICommand _clearFilterCommand;

        /// <summary>
        /// ビューにバインドされる、対象ディレクトリに接続した際に行われるべき一連の処理を実行する操作を取得します。
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                // No CanExecute predicate is given, so activation is always executable.
                return this.CreateRelayCommand(
                    ref this._activateCommand,
                    p => this.Activate());
            }
        }
        private ICommand _activateCommand;

        /// <summary>
        /// ビューにバインドされる、コンテンツが現在アクティブか否かをあらわす論理値を取得します。
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return this._isActivated;
            }

            set
            {
                this._isActivated = value;
            }
        }
        /// <summary>
        /// Deactivate sets this false, but nothing in this class sets it true.
        /// </summary>
        private bool _isActivated;

        /// <summary>
        /// ビューにバインドされる、対象ディレクトリから切断する際に行われるべき一連の処理を実行する操作を取得します。
        /// </summary>
        public ICommand DeactivateCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this._deactivateCommand,
                    p => this.Deactivate());
            }
        }
        private ICommand _deactivateCommand;

        #endregion

        /// <summary>
        /// The order matters: the thumbnail container and filter types are set before any filter
        /// can run. Global connect and disconnect listeners go in next. If a host is already
        /// selected, the same steps as OnHostConnected run immediately, because no connect event
        /// will arrive for it.
        /// </summary>
        internal virtual void InitializeContexts(ThumbnailViewerViewModel thumbnailContainer)
        {
            this.ThumbnailContainer = thumbnailContainer;

            this.InitializeFilterTypes();

            this.SubscribeHostDisconnected(this.OnHostDisconnected);
            this.SubscribeHostConnected(this.OnHostConnected);

            var host = SelectedHostHolder.SelectedHost;

            if (host != null)
            {
                // A full refresh is skipped while the MarkingDataManager is busy. The DataLoaded
                // listener subscribed below refreshes the list, with onHostChanged false, when
                // that event fires.
                if (!CommonFeatures.MarkingDataManager.IsBusy) this.RefreshAllFiles(host, true);

                var ctrlHost = host as IControlHost;

                // A host that is not an IControlHost can always edit root files. For a control
                // host the flag keeps its current value until OnHostStatusRefreshed recomputes it.
                if (ctrlHost == null) this.CanEditRootFile = true;

                this.RefreshSelectedHostRelatedContents(host);

                this.SubscribeDataLoaded(host);
                this.SubscribeFileDataChanged(host);

                if (ctrlHost != null)
                {
                    this.SubscribeHostStatusRefreshed(ctrlHost);
                }
            }
        }

        /// <summary>
        /// Removing the keyed disposable first means at most one status listener exists at a time.
        /// Passing null only unsubscribes.
        /// </summary>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            const string key = "IControlHost_HostStatusRefreshed";

            this.RemoveTaggedDisposable(key);

            if (ctrlHost != null)
            {
                var disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(key, disposable);
            }
        }

        /// <summary>
        /// Drops all three listeners, blocks editing, turns off host-related contents and then
        /// refreshes with a null host so the derived class can empty its lists.
        /// </summary>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            this.SubscribeHostStatusRefreshed(null);

            this.SubscribeFileDataChanged(null);
            this.SubscribeDataLoaded(null);

            this.CanEditRootFile = false;

            this.CleanupSelectedHostRelatedContents();
            this.RefreshAllFiles(null, false);
        }

        /// <summary>
        /// Mirrors the host branch of InitializeContexts. RefreshSelectedHostRelatedContents and
        /// the two Subscribe calls also run for a null host, which turns thumbnails off and only
        /// removes the listeners.
        /// </summary>
        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            var host = e.NewHost;

            if (host != null)
            {
                if (!CommonFeatures.MarkingDataManager.IsBusy) this.RefreshAllFiles(host, true);

                if (!(host is IControlHost)) this.CanEditRootFile = true;
            }

            this.RefreshSelectedHostRelatedContents(host);

            this.SubscribeDataLoaded(host);
            this.SubscribeFileDataChanged(host);

            if (host is IControlHost ctrlHost)
            {
                this.SubscribeHostStatusRefreshed(ctrlHost);
            }
        }

        /// <summary>
        /// For control hosts, editability follows CommonFeatures.CanEditMarkerData(false) each time
        /// the host reports a status refresh.
        /// </summary>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            if (CommonFeatures.CanEditMarkerData(false))
            {
                this.CanEditRootFile = true;
            }
            else
            {
                this.CanEditRootFile = false;
            }
        }

        /// <summary>
        /// The listener is attached to the global MarkingDataManager, not to the host. The host
        /// argument only decides whether to subscribe or just unsubscribe.
        /// </summary>
        private void SubscribeDataLoaded(IDestinationHost host)
        {
            const string key = "DataLoaded";

            this.RemoveTaggedDisposable(key);

            if (host != null)
            {
                var editManager = CommonFeatures.MarkingDataManager;
                var disposable = EventListenerFactory.CreateDataLoadedEventListener(editManager, this.OnDataLoaded);
                this.AddTaggedDisposable(key, disposable);
            }
        }

        /// <summary>
        /// Rebuilds the whole list against whichever host is selected when the event arrives,
        /// without treating it as a host change.
        /// </summary>
        private void OnDataLoaded(object sender, EventArgs e)
        {
            this.RefreshAllFiles(SelectedHostHolder.SelectedHost, false);
        }

        private void SubscribeFileDataChanged(IDestinationHost host)
        {
            const string key = "FileDataChanged";

            this.RemoveTaggedDisposable(key);

            if (host != null)
            {
                var editManager = CommonFeatures.MarkingDataManager;
                var disposable = EventListenerFactory.CreateFileDataChangedEventListener(editManager, this.OnFileDataChanged);
                this.AddTaggedDisposable(key, disposable);
            }
        }

        /// <summary>
        /// Receiving this while no host is selected triggers a debug assertion and is otherwise
        /// ignored.
        /// </summary>
        private void OnFileDataChanged(object sender, FileDataChangedEventArgs e)
        {
            if (SelectedHostHolder.SelectedHost == null)
            {
                Debug.Fail("接続していないのにデータの変更部分の再構築要求が送られている。");
                return;
            }

            // Only ADD, Export, REMOVE and RENAME are forwarded for an incremental refresh. Any
            // other action type is ignored here.
            switch (e.Action)
            {
                case FileActionType.ADD:
                case FileActionType.Export:
                case FileActionType.REMOVE:
                case FileActionType.RENAME:
                    this.RefreshByFileDataChanged(e.Action, e.Files);
                    break;
            }
        }

        protected void RefreshAllFiles(IDestinationHost newHost, bool onHostChanged)
            => this.RefreshAllFilesCore(newHost, onHostChanged);

        protected abstract void RefreshAllFilesCore(IDestinationHost newHost, bool onHostChanged);

        protected virtual void RefreshSelectedHostRelatedContents(IDestinationHost newHost)
        {
            // Thumbnails are allowed only with a connected host whose function limits report
            // FLK_THUMBNAIL as supported.
            this.AllowDispThumbnail = (newHost != null && FunctionLimitChecker.Current.IsSupported(LmCore.MarkingData.FunctionLimitKeys.FLK_THUMBNAIL));
        }

        protected virtual void CleanupSelectedHostRelatedContents()
        {
            this.AllowDispThumbnail = false;
        }

        protected void RefreshByFileDataChanged(FileActionType action, IEnumerable<LmFileInfo> list)
            => this.RefreshByFileDataChangedCore(action, list);

        protected abstract void RefreshByFileDataChangedCore(FileActionType action, IEnumerable<LmFileInfo> list);

        #region コマンド メソッド

        #region Import

        /// <summary>
        /// Requires editable root files, a selected host and CommonFeatures.CanSave(true, false).
        /// Paste uses the same rule.
        /// </summary>
        protected virtual bool CanImport()
        {
            if (!this.CanEditRootFile) return false;

            return
                SelectedHostHolder.SelectedHost != null &&
                CommonFeatures.CanSave(true, false);
        }

        private void Import()
        {
            // The guard is repeated because the command can be executed without a prior CanExecute
            // query, and the state may have changed since.
            if (!this.CanImport()) return;

            this.InternalImport();
        }

        protected abstract void InternalImport();

        #endregion

        #region Export

        /// <summary>
        /// Requires exactly one selected row that is non-null, not empty and loaded, meaning its
        /// File is set. For example, two selected rows, or one row whose content has not been
        /// loaded yet, return false. Unlike import, no host check is made.
        /// </summary>
        protected virtual bool CanExport()
        {
            if (!this.CanEditRootFile) return false;

            var selected = this.SelectedFiles;
            if (selected == null || 1 != selected.Count) return false;

            if (selected.Any(f => f == null || f.IsEmpty || !f.Loaded)) return false;

            return true;
        }

        private void Export()
        {
            if (!this.CanExport()) return;

            this.InternalExport();
        }

        protected abstract void InternalExport();

        #endregion

        #region Remove

        /// <summary>
        /// Requires a host, saving permission and at least one selected row that is non-null and
        /// has FileInfo. A selection made only of empty placeholder rows disables removal.
        /// </summary>
        protected virtual bool CanRemove()
        {
            if (!this.CanEditRootFile) return false;

            if (
                SelectedHostHolder.SelectedHost == null ||
                !CommonFeatures.CanSave(true, false))
                return false;

            var selected = this.SelectedFiles;
            if (selected == null || selected.All(f => f == null || f.IsEmpty)) return false;

            return true;
        }

        private void Remove()
        {
            if (!this.CanRemove()) return;

            var selected = this.SelectedFiles;
            if (selected == null) return;

            // Null and empty rows are dropped so that the confirmation count and InternalRemove
            // only see rows backed by a file.
            var rows = selected
                .Where(r => r != null && !r.IsEmpty)
                .ToArray();

            // If the user cancels, InternalRemove is never called and nothing is removed.
            if (!this.ConfirmRemovingFiles(rows)) return;

            this.InternalRemove(rows);
        }

        /// <summary>
        /// Builds the E2032 text from the rows. One row inserts its Filename, several rows insert
        /// the "MultiFile" message with the count, and zero rows insert an empty string. For
        /// example, three rows give GetErrorMessage("MultiFile", "3") inside the E2032 message. The
        /// result is true only when the shown dialog answers true.
        /// </summary>
        private bool ConfirmRemovingFiles(T[] nonEmptyRows)
        {
            int count = nonEmptyRows.Length;
            string filename = string.Empty;
            if (1 == count)
            {
                filename = nonEmptyRows.First().Filename;
            }
            else if (1 < count)
            {
                filename = StringHelper.GetErrorMessage(
                    "MultiFile",
                    count.ToString());
            }
            var result = false;
            var content = StringHelper.GetErrorMessage("E2032", filename);
            var caption = Resources.Information;
            var icon = MessageIconHelper.GetMessgeIcon("E2032");
            var button = System.Windows.MessageBoxButton.OKCancel;
            var defaultResult = System.Windows.MessageBoxResult.Cancel;
            var message = new ConfirmationMessage2(content, caption, icon, button, defaultResult);
            var confirm = this.ShowConfirmRemovingFiles(message);
            if (confirm == true)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sends the message under "MK_ShowMessage" and reads the reply. A missing response or a
        /// null Response counts as cancel. Derived classes can override this to show the dialog
        /// differently.
        /// </summary>
        protected virtual bool ShowConfirmRemovingFiles(ConfirmationMessage2 message)
        {
            var response = MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", message);
            return response?.Response ?? false;
        }

        protected abstract void InternalRemove(T[] nonEmptyRows);

        /// <summary>
        /// Helper for derived InternalRemove implementations. Rows without FileInfo are skipped,
        /// and the manager is called only when at least one file remains and a host is selected.
        /// </summary>
        protected void RemoveSelectedResourceFiles(T[] rows)
        {
            var files = rows
                .Select(r => r.FileInfo)
                .Where(i => i != null)
                .ToArray();

            var host = SelectedHostHolder.SelectedHost;
            if (files.Length != 0 && host != null)
            {
                CommonFeatures.MarkingDataManager.RemoveResourceFiles(files);
            }
        }

        #endregion

        #region Copy

        /// <summary>
        /// Depends only on root-file editability; it checks neither host nor selection.
        /// </summary>
        protected virtual bool CanCopy()
        {
            return this.CanEditRootFile;
        }

        private void Copy()
        {
            if (!this.CanCopy()) return;

            this.InternalCopy();
        }

        protected abstract void InternalCopy();

        #endregion

        #region Paste

        protected virtual bool CanPaste()
        {
            if (!this.CanEditRootFile) return false;

            return
                SelectedHostHolder.SelectedHost != null &&
                CommonFeatures.CanSave(true, false);
        }

        private void Paste()
        {
            if (!this.CanPaste()) return;

            this.InternalPaste();
        }

        protected abstract void InternalPaste();

        #endregion

        #region Edit

        protected virtual bool CanEdit()
        {
            return this.CanEditRootFile;
        }

        private void Edit()
        {
            if (!this.CanEdit()) return;

            this.InternalEdit();
        }

        protected abstract void InternalEdit();

        #endregion

        #region Rename

        /// <summary>
        /// Delegates to InternalCanRename, which returns false here, so renaming stays disabled
        /// unless a derived class overrides it.
        /// </summary>
        protected virtual bool CanRename()
        {
            return this.InternalCanRename();
        }

        private void Rename()
        {
            if(!this.CanRename()) return;

            this.InternalRename();
        }

        protected abstract void InternalRename();

        protected virtual bool InternalCanRename()
        {
            return false;
        }

        #endregion

        #region Filter

        private bool CanFilter()
        {
            if (!this.CanEditRootFile) return false;

            return (this.CachedFilterTypes != null);
        }

        /// <summary>
        /// Saves the previous user predicate, builds the new one and clears the field. If both are
        /// null and there is no permanent predicate, nothing is sent. Otherwise the new predicate
        /// is stored, combined with the permanent one and sent to the view. For example, clearing
        /// the text so that the factory returns null, after a real filter had been active, sends a
        /// null condition. The last condition is recorded in every case.
        /// </summary>
        private void Filter(ValueType filterType, string filterText)
        {
            if (!this.CanFilter()) return;

            var lastPredicate = this._activeFilter;
            var activeCondition = this.CreateFilterPredicate(filterType, filterText);
            // Clearing here means that when no message is sent the field stays null, which equals
            // the new null predicate anyway.
            this._activeFilter = null;

            bool requireChange = true;
            if (lastPredicate == null && activeCondition == null)
            {
                requireChange = false;
            }

            List<Predicate<object>> predicates = new List<Predicate<object>>();
            var permanent = this.CreatePermanentFilterPredicate();
            if (permanent != null)
            {
                predicates.Add(permanent);
                requireChange = true;
            }

            if (requireChange)
            {
                this._activeFilter = activeCondition;

                predicates.Add(activeCondition);
                var condition = this.CombineFilterPredicate(predicates);

                var message = new GenericInteractionMessage<Predicate<object>>(condition);
                this.RaiseMessage(this.GetFilterItemsMessageKey(), message); // Do NOT send as response message!
            }

            this.SetLastFilterCondition(filterType, filterText);
        }

        /// <summary>
        /// Restores the previous IsEnabled value rather than forcing true, so a view that was
        /// disabled before activation stays disabled after the filter runs.
        /// </summary>
        private void ExecuteFilter(Action filter)
        {
            // Note: IsEnabledであれば、フィルタ処理中であることをあらわすため、
            //     : ビューを操作不能にしておく。
            var enabled = this.IsEnabled;
            this.IsEnabled = false;
            filter?.Invoke();
            this.IsEnabled = enabled;
        }

        /// <summary>
        /// Derived views can override these keys to route messages to their own list controls.
        /// </summary>
        protected virtual string GetFilterItemsMessageKey() => "MK_FilterItems";

        protected virtual string GetJumpToRowMessageKey() => "MK_JumpToRow";
        #endregion

        #region ClearFilter

        /// <summary>
        /// A permanent predicate alone does not enable clearing; only a user filter does.
        /// </summary>
        protected virtual bool CanClearFilter()
        {
            if (!this.CanEditRootFile) return false;

            return (this._activeFilter != null);
        }

        /// <summary>
        /// Clears the user predicate and text, then resends only the permanent predicate, or null
        /// when there is none. It records a null type with empty text as the last condition.
        /// </summary>
        private void ClearFilter()
        {
            if (!this.CanClearFilter()) return;

            this._activeFilter = null;

            this.FilterText = string.Empty;

            List<Predicate<object>> predicates = new List<Predicate<object>>();
            var permanent = this.CreatePermanentFilterPredicate();
            if (permanent != null)
            {
                predicates.Add(permanent);
            }
            var condition = this.CombineFilterPredicate(predicates);

            var message = new GenericInteractionMessage<Predicate<object>>(condition);
            this.RaiseMessage(this.GetFilterItemsMessageKey(), message); // Do NOT send as response message!

            this.SetLastFilterCondition(null, string.Empty);
        }
        #endregion

        /// <summary>
        /// Together with the hooks below, the base defaults return null or do nothing, so filtering
        /// is inert until a derived class overrides them.
        /// </summary>
        protected virtual void InitializeFilterTypes()
        {
        }

        protected virtual Predicate<object> CreateFilterPredicate(ValueType filterType, string filterText)
        {
            return null;
        }

        protected virtual Predicate<object> CreatePermanentFilterPredicate()
        {
            return null;
        }

        protected virtual void SetLastFilterCondition(ValueType filterType, string filterText)
        {
        }

        protected virtual Tuple<ValueType, string> GetLastFilterCondition()
        {
            return null;
        }

        protected virtual ValueType GetDefaultFilterType()
        {
            return null;
        }

        /// <summary>
        /// Null entries are dropped. Zero predicates give null, one predicate is returned as-is,
        /// and more predicates are joined with a short-circuit logical AND in list order. For
        /// example, with permanent and active predicates an item shows only when both return true.
        /// The filtered sequence is a lazy query re-evaluated on each call.
        /// </summary>
        private Predicate<object> CombineFilterPredicate(IEnumerable<Predicate<object>> predicates)
        {
            if (predicates == null)
                return null;

            var resolved = predicates.Where(p => p != null);
            if (resolved.Count() == 0)
                return null;
            if (1 == resolved.Count())
                return resolved.First();

            return item =>
            {
                foreach (var predicate in resolved)
                    if (!predicate(item))
                        return false;

                return true;
            };
        }

        /// <summary>
        /// Reapplies the saved filter while the view is disabled, then enables the view
        /// permanently.
        /// </summary>
        protected virtual void Activate()
        {
            this.ExecuteFilter(() => this.ApplyLastFilter());

            this.IsEnabled = true;
        }

        /// <summary>
        /// When a derived class returns a saved condition, it is reapplied and FilterText is synced
        /// to it. With no saved condition but a permanent predicate, Filter runs with a null type
        /// and the current text, so at least the permanent predicate reaches the view.
        /// </summary>
        private void ApplyLastFilter()
        {
            var condition = this.GetLastFilterCondition();
            if (condition != null)
            {
                var filterText = condition.Item2;
                this.Filter(condition.Item1, filterText);

                // The comparison ignores case, so text that differs only in case is not
                // overwritten, although the saved text was already used for filtering.
                if (!StringHelper.CompareOrdinalIgnoreCase(filterText, this.FilterText))
                {
                    this.FilterText = filterText;
                }
            }
            else
            {
                var permanent = this.CreatePermanentFilterPredicate();
                if (permanent != null)
                {
                    this.Filter(null, this.FilterText);
                }
            }
        }

        /// <summary>
        /// Filters are left in place here; Activate restores them through GetLastFilterCondition.
        /// </summary>
        private void Deactivate()
        {
            this.IsActivated = false;

            this.IsEnabled = false;
        }
        #endregion

        /// <summary>
        /// Explicit interface implementation that routes to the overridable InternalAbandon.
        /// </summary>
        void ISupportContentAbandon.Abandon()
            => this.InternalAbandon();

        /// <summary>
        /// ClearFilter still checks CanClearFilter, so nothing happens without an active user
        /// filter or while root editing is blocked.
        /// </summary>
        protected virtual void InternalAbandon()
        {
            this.ExecuteFilter(() => this.ClearFilter());
        }
    }

    /// <summary>
    /// ファイル管理ビューモデルにおいて使用される、フィルタ制御提供機能の基底クラスです。
    /// </summary>
    /// <typeparam name="TRow">フィルタの対象とする、行の型</typeparam>
    /// <typeparam name="TFilterType">フィルタ対象とする列の情報をあらわす型</typeparam>
    internal abstract class FileManagementViewFilterFactoryBase<TRow, TFilterType>
        where TRow : ViewModelBase
        where TFilterType : struct, IComparable, IFormattable, IConvertible
    {
        #region プロテクテッドメソッド

        /// <summary>
        /// 指定された情報が、指定された絞込み単位に対して条件に一致するか否かを評価します。
        /// </summary>
        /// <param name="row">絞込み条件に使用する値を提供する行情報</param>
        /// <param name="type">絞込み条件の対象とする、値の単位</param>
        /// <param name="filterText">絞込み条件の値</param>
        /// <returns>絞込み条件に一致する場合は<see langword="true"/>、それ以外は<see langword="false"/></returns>
        protected abstract bool IsMatch(TRow row, TFilterType type, string filterText);

        #endregion

        /// <summary>
        /// 絞込み条件の入力項目に対応する、絞込み単位の一覧を作成します。
        /// </summary>
        /// <returns>絞込み条件の一覧</returns>
        public IEnumerable<TFilterType> CreateFilterTypes()
        {
            // Asks the TypeDescriptor converter for standard values and keeps only those of
            // TFilterType. When TFilterType is an enum, the standard EnumConverter reports its
            // defined values. If values are unsupported or null, the result is an empty sequence.
            var converter = TypeDescriptor.GetConverter(typeof(TFilterType));
            if (converter != null)
            {
                bool supports = converter.GetStandardValuesSupported();
                if (supports)
                {
                    var values = converter.GetStandardValues();
                    if (values != null)
                    {
                        return values.OfType<TFilterType>();
                    }
                }
            }

            return Enumerable.Empty<TFilterType>();
        }

        /// <summary>
        /// 指定された絞込み条件に基づいて、項目をフィルタリングするための述語を作成します。
        /// </summary>
        /// <param name="type">絞込み条件の対象とする、値の単位</param>
        /// <param name="filterText">絞込み条件の値</param>
        /// <returns>項目のフィルタリングに使用される述語</returns>
        public Predicate<object> CreateFilter(TFilterType type, string filterText)
        {
            // Returns null for empty text unless the type allows empty text. That null reaches
            // FileManagementViewModelBase.Filter as no active user filter.
            if (!this.CanFilterEmptyText(type) && string.IsNullOrEmpty(filterText))
                return null;

            // Items that are not TRow never match, so other objects in the view's collection are
            // hidden while the filter is active.
            Predicate<object> filter = x =>
            {
                if (x is TRow row)
                {
                    return this.IsMatch(row, type, filterText);
                }
                else
                {
                    return false;
                }
            };
            return filter;
        }

        protected virtual bool CanFilterEmptyText(TFilterType type) => false;

        /// <summary>
        /// Performs a case-insensitive substring test by lowercasing both strings with the current
        /// culture, then runs an ordinal Contains. For example, filter "ABC" matches "xabcx". An
        /// empty source never matches, while empty filter text matches any non-empty source.
        /// </summary>
        protected bool IsMatch(string filterText, string sourceText)
        {
            if (!string.IsNullOrEmpty(filterText))
            {
                filterText = filterText.ToLower();
            }
            if (!string.IsNullOrEmpty(sourceText))
            {
                sourceText = sourceText.ToLower();
                return sourceText.Contains(filterText);
            }
            return false;
        }
    }

    /// <summary>
    /// ファイル管理ビューで使用される、行情報の基底を定義します。
    /// </summary>
    public abstract class FileRowInfoBase : ViewModelBase
    {
        // Note: このクラスの対象は、ファイルの基本情報。
        //     : その他のポリシーについては、別途、ファイルの種類ごとの拡張情報が必要となるので、
        //     : そのために、抽象クラスとして提供する。

        #region プライベートフィールド

        private Guid _thumbnailKey = Guid.Empty;
        /// <summary>
        /// A null _fileInfo marks the row as an empty placeholder. _file holds the loaded content,
        /// and while it is null the row counts as not loaded.
        /// </summary>
        private LmFileInfo _fileInfo;
        private object _file;
        private bool _isFileSelected;

        #endregion

        #region コンストラクタ

        protected FileRowInfoBase()
        {
        }

        protected FileRowInfoBase(LmFileInfo fileinfo)
            : this()
        {
            this.FileInfo = fileinfo;
        }

        #endregion

        #region プロパティ

        #region 公開プロパティ

        /// <summary>
        /// 行情報における、ファイル番号を取得します。
        /// </summary>
        [LocalizedDisplayName("FileNo"), PropertyOrder(0)]
        public virtual string Fileno
        {
            // Each display property returns null for an empty row instead of reading FileInfo.
            get { return this.IsEmpty ? null : this.FileInfo.Fileno.ToString(); }
        }

        /// <summary>
        /// 行情報における、ファイル名を取得します。
        /// </summary>
        [ReadOnly(true), LocalizedDisplayName("Filename"), PropertyOrder(1)]
        public virtual string Filename
        {
            get { return this.IsEmpty ? null : this.FileInfo.Filename; }
            // Setting this base property always throws InvalidOperationException. After FileInfo
            // changes, the view learns of the new name through RefreshFilename or RefreshAll.
            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// 行情報における、ファイルの形式を取得します。
        /// </summary>
        [LocalizedDisplayName("FileType"), PropertyOrder(2)]
        public virtual string FileType
        {
            get { return this.IsEmpty ? null : EnumHelper.GetDisplayName(this.FileInfo.FileType); }
        }

        /// <summary>
        /// 行情報における、ファイルのサイズを取得します。
        /// </summary>
        [LocalizedDisplayName("FileSize"), PropertyOrder(3)]
        public virtual uint? FileSize
        {
            get { return this.IsEmpty ? null : new uint?(this.FileInfo.FileSize); }
        }

        /// <summary>
        /// 行情報における、ファイルの日付を取得します。
        /// </summary>
        [LocalizedDisplayName("DateModified"), PropertyOrder(4)]
        public virtual DateTime? DateModified
        {
            get { return this.IsEmpty ? null : new DateTime?(this.FileInfo.DateModified); }
        }

        /// <summary>
        /// ビューで表示されているリストにおいて、選択を許可している項目を取得します。
        /// </summary>
        [Browsable(false)]
        public bool IsFileSelected
        {
            get
            {
                return this._isFileSelected;
            }

            set
            {
                // Skips notification when the value is unchanged.
                if (value == this._isFileSelected) return;
                this.SetPropertyValue(value, ref this._isFileSelected);
            }
        }

        /// <summary>
        /// ビューにバインドされる、サムネイル画像のキーを取得します。
        /// </summary>
        [Browsable(false)]
        public Guid ThumbnailKey
        {
            get { return this._thumbnailKey; }
            // ForceRefreshThumbnail resets this to Guid.Empty before requesting a new thumbnail.
            internal set
            {
                this.SetPropertyValue(
                    value,
                    ref this._thumbnailKey);
            }
        }

        #endregion

        #region 内部プロパティ

        /// <summary>
        /// 行情報の元となっている、ファイル情報を取得または設定します。
        /// </summary>
        [Browsable(false)]
        internal LmFileInfo FileInfo
        {
            get { return this._fileInfo; }
            private set { this._fileInfo = value; }
        }

        /// <summary>
        /// このインスタンスが空白状態であるか否かをあらわす論理値を取得します。
        /// </summary>
        [Browsable(false)]
        internal bool IsEmpty
        {
            get { return this.FileInfo == null; }
        }

        /// <summary>
        /// 行情報が対応する、ファイルの内容を取得します。
        /// </summary>
        [Browsable(false)]
        internal object File
        {
            get { return this._file; }
            private set { this._file = value; }
        }

        /// <summary>
        /// このファイルが対応する行情報が、読み込み状態であるか否かをあらわす論理値を取得します。
        /// </summary>
        [Browsable(false)]
        internal bool Loaded
        {
            get { return this.File != null; }
        }
        #endregion

        #endregion

        #region イベント

        /// <summary>
        /// Raised by ForceRefreshThumbnail, which runs after every RefreshAll.
        /// </summary>
        internal event EventHandler RefreshThumbnailRequested;

        #endregion

        /// <summary>
        /// Acts only when the reference changes. A null info clears File; otherwise the converter's
        /// result becomes File, and with no converter File is kept. UpdateFile returns true once it
        /// has refreshed, so RefreshAll runs exactly once either way. For example, replacing the
        /// info while the converter yields the same object makes UpdateFile return false, and
        /// RefreshAll then runs here.
        /// </summary>
        internal void UpdateFileInfo(LmFileInfo newFileInfo, Func<FileRowInfoBase, object> converter)
        {
            if (this.FileInfo != newFileInfo)
            {
                this.FileInfo = newFileInfo;

                var forceRefresh = false;
                if (newFileInfo == null)
                {
                    forceRefresh = this.UpdateFile(null, false);
                }
                else
                {
                    if (converter != null)
                    {
                        forceRefresh = this.UpdateFile(converter(this), false);
                    }
                }

                if (!forceRefresh)
                {
                    this.RefreshAll();
                }
            }
        }

        internal bool UpdateFile(object newFile, bool forceRefresh = false)
        {
            bool refreshed = false;

            // Returns false without notifying when the reference is unchanged and no refresh is
            // forced.
            if (!(this.File != newFile) && !forceRefresh)
                return refreshed;

            this.File = newFile;
            this.RefreshAll();

            refreshed = true;
            return refreshed;
        }

        /// <summary>
        /// The key is reset before raising the event, so the bound thumbnail is cleared first and
        /// any listener sees the reset key.
        /// </summary>
        protected void ForceRefreshThumbnail()
        {
            this.ThumbnailKey = Guid.Empty;
            this.RaiseRefreshThumbnailRequested();
        }

        private void RaiseRefreshThumbnailRequested()
        {
            this.RefreshThumbnailRequested?.Invoke(this, EventArgs.Empty);
        }

        internal void RefreshFilename()
        {
            this.RaisePropertyChanged("Filename");
        }

        /// <summary>
        /// Notifies the five display columns, then forces a thumbnail refresh because the
        /// underlying file may have changed.
        /// </summary>
        private void RefreshAll()
        {
            this.RaisePropertyChanged("Fileno");
            this.RaisePropertyChanged("Filename");
            this.RaisePropertyChanged("FileType");
            this.RaisePropertyChanged("FileSize");
            this.RaisePropertyChanged("DateModified");

            this.ForceRefreshThumbnail();
        }
    }
}
