/*
 * Drives the operation monitor page. On page entry it builds child view models for the selected
 * control host: an image viewer, a layer filter, and a tab collection of limited data, block info
 * and lookup list views. It also subscribes to host, file, access mode, credential mode, monitor
 * refresh and selection events. Each subscription is kept under a string tag, so a later call with
 * the same tag replaces the earlier one. Host connect, disconnect, file change and mode change
 * handlers rebuild or tear down the children. Two guard flags keep the layer filter selection and
 * the data manager's monitoring shape id in step without echoing changes back.
 */
using Livet;
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Navi.Commands;
using Navi.Process;
using Navi.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// OperationMonitorPageの ViewModel
    /// </summary>
    public class OperationMonitorPageViewModel : PageCompositeContentViewModel
    {
        #region Fields
        /// <summary>
        /// Set only by RefreshIoCheckMonitorAllowable, and false whenever no control host is
        /// selected.
        /// </summary>
        bool allowIoCheckMonitor;
        /// <summary>
        /// Holds the inverse of MonitorRefreshSettings.IsAutoRefresh, recomputed whenever those
        /// settings raise PropertyChanged.
        /// </summary>
        bool allowManualRefresh;
        /// <summary>
        /// Written by the lock state dialog's ApplyAction, and forced back to false by
        /// OnHostStatusRefreshed when the refreshed status has IsKadoStatus false.
        /// </summary>
        bool isUnLocked;
        /// <summary>
        /// Backing fields for the relay commands, passed by ref to CreateRelayCommand from the
        /// command getters; showMarkFileSelectorCommand is instead replaced each time
        /// SetNewShowMarkFileSelectorCommand runs.
        /// </summary>
        ICommand showIoCheckMonitorCommand;
        ICommand showMarkFileSelectorCommand;
        ICommand monitorRefreshCommand;
        ICommand showLockStateChangeDialogCommand;
        /// <summary>
        /// Set by UpdateFunctionEnable from the SingleAxisFunction limit key.
        /// </summary>
        bool canOnlyUseFlyingFunction;
        private bool _allowLayerFiltering;
        /// <summary>
        /// True while OnLayerFilterSelectedChanged writes to the data manager's selection info.
        /// OnDataManagerSelectedMonitoringShapeIdChanged returns early while it is set, so the
        /// change event that write raises is not pushed back into the layer filter.
        /// </summary>
        private bool _isLayerFilteringActive = false;
        /// <summary>
        /// True while OnDataManagerSelectedMonitoringShapeIdChanged pushes the manager's shape id
        /// into the layer filter. OnLayerFilterSelectedChanged returns early while it is set, so
        /// that selection is not written back to the manager.
        /// </summary>
        private bool _isLayerFilterSelectionActive = false;
        #endregion


        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OperationMonitorPageViewModel()
        {
        }
        #endregion


        #region Properties
        /// <summary>
        /// 画像ビューワVM
        /// </summary>
        public ImageViewerViewModel MarkingObjectImages
        {
            // Read and written through the base class's GetChildren/SetChildren; CreateChildren
            // assigns a new instance, or null when there is no control host.
            get { return GetChildren<ImageViewerViewModel>(); }
            private set { SetChildren(value); }
        }
        /// <summary>
        /// レイヤフィルター用のリストVM
        /// </summary>
        public LayerFilterViewModel LayerFilterItems
        {
            // Same child storage as MarkingObjectImages; null while no control host is connected,
            // which OnDataManagerSelectedMonitoringShapeIdChanged checks before syncing.
            get { return GetChildren<LayerFilterViewModel>(); }
            private set { SetChildren(value); }
        }
        /// <summary>
        /// 入出力モニター可能状態
        /// </summary>
        public bool AllowIoCheckMonitor
        {
            get { return allowIoCheckMonitor; }
            private set
            {
                SetPropertyValue(value, ref allowIoCheckMonitor);
            }
        }
        /// <summary>
        /// モニター手動更新可能状態
        /// </summary>
        public bool AllowManualRefresh
        {
            get { return allowManualRefresh; }
            private set
            {
                SetPropertyValue(value, ref allowManualRefresh);
            }
        }
        /// <summary>
        /// Starts empty and is rebuilt from the selected host and the current file's FileInfo in
        /// InitializeContexts, OnHostConnected and OnDataManagerCurrentFileChanged.
        /// </summary>
        private string currentFileHeader = string.Empty;
        /// <summary>
        /// CurrentFileHeader
        /// </summary>
        public string CurrentFileHeader
        {
            get { return currentFileHeader; }
            private set
            {
                SetPropertyValue(value, ref currentFileHeader);
            }
        }
        /// <summary>
        /// IsUnLocked
        /// </summary>
        public bool IsUnLocked
        {
            get { return isUnLocked; }
            private set
            {
                SetPropertyValue(value, ref isUnLocked);
            }
        }
        /// <summary>
        /// ShowMarkFileSelectorCommand
        /// </summary>
        public ICommand ShowMarkFileSelectorCommand
        {
            get { return showMarkFileSelectorCommand; }
            private set
            {
                // Only SetNewShowMarkFileSelectorCommand and the cleanup it reserves assign this,
                // so the bound command is swapped as a whole rather than created lazily like the
                // other commands.
                SetPropertyValue(value, ref showMarkFileSelectorCommand);
            }
        }
        #endregion


        #region Commands
        /// <summary>
        /// ShowIoCheckMonitorCommand
        /// </summary>
        public ICommand ShowIoCheckMonitorCommand
        {
            get
            {
                // The field is passed by ref so the helper can keep the command in it; can-execute
                // reads the cached AllowIoCheckMonitor flag.
                return this.CreateRelayCommand(ref showIoCheckMonitorCommand,
                    p => ShowIoCheckMonitor(),
                    p => CanShowIoCheckMonitor());
            }
        }
        /// <summary>
        /// MonitorRefreshCommand
        /// </summary>
        public ICommand MonitorRefreshCommand
        {
            get
            {
                // Can-execute re-reads MonitorRefreshSettings on each query rather than using the
                // AllowManualRefresh field.
                return this.CreateRelayCommand(ref monitorRefreshCommand,
                    p => MonitorRefresh(),
                    p => CanMonitorRefresh());
            }
        }
        /// <summary>
        /// ShowLockStateChangeDialogCommand
        /// </summary>
        public ICommand ShowLockStateChangeDialogCommand
        {
            get
            {
                // No can-execute delegate is given, unlike the two commands above.
                return this.CreateRelayCommand(ref showLockStateChangeDialogCommand,
                    p => ShowLockStateChangeDialog());
            }
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// Has a public setter, unlike the other state properties; within this class it is set only
        /// by UpdateFunctionEnable.
        /// </summary>
        public bool CanOnlyUseFlyingFunction
        {
            get => canOnlyUseFlyingFunction;
            set => SetPropertyValue(value, ref canOnlyUseFlyingFunction);
        }
        /// <summary>
        /// レイヤーフィルター機能の使用可否
        /// </summary>
        public bool AllowLayerFiltering {
            // Recomputed by LayerFilterViewModel.GetAllowable with false and the current file's
            // General data, or with null when there is no file or the host disconnects.
            get => _allowLayerFiltering;
            private set => SetPropertyValue(value, ref _allowLayerFiltering);
        }
        #endregion


        #region Methods
        #region Override
        /// <summary>
        /// Turns on the data manager's IsUpdateHostStatusRelatedData flag at session start; nothing
        /// in this class turns it off again.
        /// </summary>
        protected override void BeginPageSession()
        {
            MarkingDataManager dataManager = CommonFeatures.MarkingDataManager;
            dataManager.IsUpdateHostStatusRelatedData = true;
        }

        /// <summary>
        /// The allow flags are computed before CreateChildren, and the file selector command and
        /// header after it. The file, access mode, selection and host status listeners are attached
        /// only when a control host exists. EnterRefreshControl and the connect, disconnect, mode
        /// and refresh settings listeners are always set up, so OnHostConnected can later attach
        /// the rest.
        /// </summary>
        protected override void InitializeContexts(bool isDefaultPage)
        {
            var host = SelectedHostHolder.SelectedHost;
            var ctrl = SelectedHostHolder.SelectedControlHost;
            // May be null when no file is current; every use below goes through ?. so the header
            // and the layer filter flag take their null-file form.
            MarkingFile currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

            RefreshIoCheckMonitorAllowable(ctrl);
            AllowLayerFiltering = LayerFilterViewModel.GetAllowable(false, currentFile?.General);
            CreateChildren(ctrl);
            RefreshManualRefreshAllowable();
            SubscribeMonitorRefreshSettingsPropertyChanged();
            SetNewShowMarkFileSelectorCommand(ctrl);

            LocalFileInfo header = currentFile?.FileInfo;
            CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, header);
            UpdateFunctionEnable();

            if (ctrl != null)
            {
                MarkingDataManager dataManager = CommonFeatures.MarkingDataManager;
                SubscribeCurrentFileChanged(dataManager);
                SubscribeCurrentAccessModeChanged(dataManager);
                SubscribeMarkingDataSelectionChanged(dataManager);
                SubscribeHostStatusRefreshed(ctrl);
            }
            // Paired with ExitRefreshControl in AbandonContexts.
            CommonFeatures.MarkingDataManager.EnterRefreshControl();
            SubscribeHostDisconnected(OnHostDisconnected);
            SubscribeHostConnected(OnHostConnected);
            SubscribeModeChanged();
        }

        /// <summary>
        /// Undoes page-level state before the base cleanup. Clearing the monitoring shape id leaves
        /// no selection set once the page is left, ExitRefreshControl balances the
        /// EnterRefreshControl from InitializeContexts, and the image viewer's toolbar info is
        /// reset through a static call.
        /// </summary>
        protected override void AbandonContexts()
        {
            CommonFeatures.MarkingDataManager.SelectionInfo.ClearMonitoringShapeId();
            CommonFeatures.MarkingDataManager.ExitRefreshControl();
            ImageViewerViewModel.InitializeToolBarInfo();
            base.AbandonContexts();
        }
        #endregion

        #region Child VM
        /// <summary>
        /// 子のVMを作成する
        /// </summary>
        /// <remarks>
        /// ホスト非接続状態のとき、すべての子のVMを破棄してnullを設定する
        /// </remarks>
        private void CreateChildren(IControlHost ctrlHost)
        {
            // With a host, a full new set of children is built before any property is assigned, so
            // the previous set stays in place if construction throws.
            if (ctrlHost is not null)
            {
                var layerFilterVM = CreateLayerFilterItems();
                ImageViewerViewModel imageViewerVM = CreateImageViewerVM();
                // Items are added through the Update callback, and each factory result is added
                // only when it is non-null.
                DispatcherCollectionEx<ViewModelBase> contents = new();
                try
                {
                    // 表示できる項目だけ追加した DispatcherCollectionEx を作成する。
                    contents.Update(target =>
                    {
                        LimitedDataViewerViewModel limitedDataViewerVM = CreateLimitedDataViewerVM();
                        if (limitedDataViewerVM != null)
                        {
                            target.Add(limitedDataViewerVM);
                        }

                        // Checked on every rebuild, so the block info tab appears or disappears
                        // according to support at the time CreateChildren runs.
                        if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.BlockInfo))   // ブロック情報
                        {
                            MonitoringInfoViewerViewModel infoViewerVM = CreateMonitoringInfoVM();
                            if (infoViewerVM != null)
                            {
                                // ブロック情報
                                target.Add(infoViewerVM);
                            }
                        }
                        // The as-cast yields null when the control host does not implement
                        // IDestinationHost; that null is passed on unchanged.
                        var host = ctrlHost as IDestinationHost;
                        var lookupListEditorVM = CreateLookupListEditorVM(host);
                        if (lookupListEditorVM != null)
                        {
                            target.Add(lookupListEditorVM);
                        }
                    });
                }
                catch
                {
                    // The image viewer is disposed before rethrowing; since no property has been
                    // assigned yet, the page keeps its previous children.
                    imageViewerVM.Dispose();
                    throw;
                }

                this.MarkingObjectImages = imageViewerVM;
                this.LayerFilterItems = layerFilterVM;
                this.Contents = contents;
                // Single requires exactly one LimitedDataViewerViewModel in the collection.
                // CreateLimitedDataViewerVM returns a new instance or throws, so the limited data
                // tab, added first, becomes the selection.
                SelectedContent = contents.OfType<LimitedDataViewerViewModel>().Single();
            }
            else
            {
                // 複数回呼び出されても問題ないように書いています。
                SelectedContent = null;
                // The selection is cleared first, then the collection and both child view models;
                // repeated calls just assign null again.
                this.Contents = null;
                this.MarkingObjectImages = null;
                this.LayerFilterItems = null;
            }
        }
        /// <summary>
        /// 本物の加工対象物画像ビューワVMを作成する。
        /// </summary>
        /// <remarks>
        /// この VM は差し替えに際して破棄と生成のタイミングを間違えると簡単にデッドロックを引き起こすので対策しています。
        /// </remarks>
        /// <returns>新規作成した VM。</returns>
        private ImageViewerViewModel CreateImageViewerVM()
        {
            // デッドロックを起こすかもしれないので ViewModel の初期化を別出ししています。
            var result = new ImageViewerViewModel(ImageViewerType.Monitor);
            // If Initialize throws, the half-built view model is disposed and the exception
            // rethrown; on success the caller takes ownership.
            try
            {
                result.Initialize(false, false, false);
                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }
        /// <summary>
        /// 本物の限定公開情報ビューワVMを作成する。
        /// </summary>
        /// <remarks>
        /// この VM は差し替えに際して破棄と生成のタイミングを間違えると簡単にデッドロックを引き起こすので対策しています。
        /// </remarks>
        /// <returns>新規作成した VM。</returns>
        private LimitedDataViewerViewModel CreateLimitedDataViewerVM()
        {
            // デッドロックを起こすかもしれないので ViewModel の初期化を別出ししています。
            var result = new LimitedDataViewerViewModel();
            // Same dispose-on-failure pattern as CreateImageViewerVM; this factory never returns
            // null, which the Single call in CreateChildren depends on.
            try
            {
                result.Initialize();
                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }
        /// <summary>
        /// 本物のモニタリング情報ビューワVMを作成する。
        /// </summary>
        /// <remarks>
        /// この VM は差し替えに際して破棄と生成のタイミングを間違えると簡単にデッドロックを引き起こすので対策しています。
        /// </remarks>
        /// <returns>新規作成した VM。</returns>
        private MonitoringInfoViewerViewModel CreateMonitoringInfoVM()
        {
            // デッドロックを起こすかもしれないので ViewModel の初期化を別出ししています。
            var result = new MonitoringInfoViewerViewModel();
            // Same dispose-on-failure pattern; the result is either an initialized instance or an
            // exception.
            try
            {
                result.Initialize();
                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }
        /// <summary>
        /// 本物のルックアップリストエディタVMを作成する。
        /// </summary>
        /// <remarks>
        /// この VM は差し替えに際して破棄と生成のタイミングを間違えると簡単にデッドロックを引き起こすので対策しています。
        /// </remarks>
        /// <param name="host">IDestinationHost</param>
        /// <returns>新規作成した VM。表示する設定がない場合は null を返す。</returns>
        private LookupListEditorViewModel CreateLookupListEditorVM(in IDestinationHost host)
        {
            // The current file is read here rather than passed in, so the editor reflects the file
            // at the moment CreateChildren runs.
            MarkingFile mf = CommonFeatures.MarkingDataManager.GetCurrentFile();
            var result = new LookupListEditorViewModel(isMonitoring: true, isOperator: true);
            try
            {
                result.Initialize(host, mf);
                // The editor is kept only when AllowDispIndSettings or AllowDispCmnSettings is
                // true; otherwise it is disposed, and the null result makes CreateChildren leave
                // out the tab.
                if (result.AllowDispIndSettings|| result.AllowDispCmnSettings) return result;

                // 表示する設定がないので破棄する。参照元で表示するしないを制御する
                result.Dispose();
                return null;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }
        /// <summary>
        /// レイヤーフィルター画面のアイテムを生成する。
        /// </summary>
        private LayerFilterViewModel CreateLayerFilterItems()
        {
            LayerFilterViewModel viewModel = new LayerFilterViewModel();
            try
            {
                // The filter is initialized from the manager's current monitoring shape id, so a
                // rebuilt filter starts on the existing selection.
                int? currentSelectShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedMonitoringShapeId;
                viewModel.Initialize(currentSelectShapeId);
                // The callback is attached after Initialize, so any selection made during
                // initialization does not reach OnLayerFilterSelectedChanged.
                viewModel.SelectedChangedAction = i => OnLayerFilterSelectedChanged(i);
                return viewModel;
            }
            catch
            {
                viewModel.Dispose();
                throw;
            }
        }
        /// <summary>
        /// レイヤフィルターの選択肢が変更されたときの動き
        /// </summary>
        /// <param name="selectedShapeId">PCに送信するシェイプID</param>
        private void OnLayerFilterSelectedChanged(int? selectedShapeId)
        {
            if (_isLayerFilterSelectionActive) return;  // ターゲット保持中の場合は同期をしない
            try
            {
                // Set before writing to the manager so the SelectedMonitoringShapeIdChanged
                // handler ignores the change this write raises; it is reset on both success and
                // failure.
                _isLayerFilteringActive = true;
                MarkingDataManager dataManager = CommonFeatures.MarkingDataManager;
                MarkingDataSelectionInfo selectionInfo = dataManager.SelectionInfo;

                // Null maps to -1, and any negative id clears the monitoring shape while zero or
                // more is set as is. For example, null gives -1 and a clear, while 3 calls
                // SetMonitoringShapeId(3).
                int selectedId = selectedShapeId ?? -1; // PCに送信するシェイプId
                if (0 > selectedId)
                {
                    selectionInfo.ClearMonitoringShapeId(); // (-1)
                }
                else
                {
                    selectionInfo.SetMonitoringShapeId(selectedId);
                }
                _isLayerFilteringActive = false;
            }
            catch
            {
                _isLayerFilteringActive = false;
                throw;
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// ShowMarkFileSelectorCommand のプロパティを修正し、子VMの破棄にも適切に対応する。
        /// </summary>
        /// <param name="ctrlHost">接続中のホスト。ホスト非接続の場合は null を指定する。</param>
        private void SetNewShowMarkFileSelectorCommand(in IControlHost ctrlHost)
        {
            // The tag is fixed for this class, so each call finds and removes the cleanup
            // registered by the previous call before adding a new one.
            string commandTag = $"{nameof(OperationMonitorPageViewModel)}_ShowMarkFileSelectorCommand";

            // 予約済みの破棄処理を最初に実行する。
            RemoveTaggedDisposable(commandTag);

            if (ctrlHost is null)
            {
                // ホスト非接続状態ならコマンドを用意する必要はないのでそうする。
                ShowMarkFileSelectorCommand = null;
                return;
            }

            // Created through MarkerOperationCommands with this page's execute and can-execute
            // delegates; a null result leaves the property null and reserves no cleanup.
            ShowFileSelectorCommand cmd = MarkerOperationCommands.GetInstance().CreateCommand<ShowFileSelectorCommand>(
                // ShowFileSelectorCommand のメイン処理
                status => ShowMarkFileSelector(),
                // ShowFileSelectorCommand の実行可能判定処理
                status => CanShowMarkFileSelector());
            if (cmd is not null)
            {
                // ShowMarkFileSelectorCommand の参照を外す処理を予約する。
                AddTaggedDisposable(commandTag, new AnonymousDisposable(() =>
                {
                    // The reserved cleanup first clears the bound property and then calls Abandon
                    // on the old command, so the view no longer holds it when it is abandoned.
                    ICommand oldValue = ShowMarkFileSelectorCommand;
                    ShowMarkFileSelectorCommand = null;
                    (oldValue as ShowFileSelectorCommand)?.Abandon();
                }));
            }
            ShowMarkFileSelectorCommand = cmd;  // コマンドを配置
        }
        /// <summary>
        /// 加工データを表示可能かどうかを取得する。
        /// </summary>
        /// <returns>加工データを表示可能なら true、そうでなければ false</returns>
        private bool CanShowMarkFileSelector()
        {
            // True only while the selected host is online and the data manager reports the
            // SelectFile operation as allowed.
            return SelectedHostHolder.IsOnline
                && CommonFeatures.MarkingDataManager.CanOperate(ExecutableOperationId.SelectFile);
        }
        /// <summary>
        /// カレント加工データ選択ダイアログを表示する。
        /// </summary>
        private void ShowMarkFileSelector()
        {
            // The guard is repeated at execution time because host or operation state can change
            // between the can-execute query and the call.
            if (!CanShowMarkFileSelector())
            {
                return;
            }

            // The using declaration disposes the selector view model when this method returns,
            // after Raise has handed it to the view.
            using var viewModel = new MarkFileSelectorViewModel(true);
            viewModel.Initialize(true);
            viewModel.SelectFileAction = result =>
            {
                // A fresh proxy on the root messenger is built for each selection. The Confirm
                // token is registered against the MK_ShowMessage key before the proxy is handed to
                // the file selection process.
                MessengerProxy messenger = new MessengerProxy(MessengerHelper.RootMessenger);
                messenger.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessage");

                // ファイル選択処理Process作成
                CurrentFileSelectionProcess currentFileSelectionProcess = new(messenger);

                // ファイル選択
                currentFileSelectionProcess.SelectFile(result.FileNo, result.FileInfo);
            };

            var message = new GenericInteractionMessage<object>(viewModel);
            // Raised through MessengerHelper rather than this view model's RaiseMessage, unlike
            // the I/O monitor and lock state dialogs.
            MessengerHelper.Raise("MK_ShowMarkFileSelector", message);
        }
        /// <summary>
        /// IControlHost.HostStatusRefreshed を購読し、適切に購読解除処理を予約する。
        /// </summary>
        /// <remarks>
        /// 呼び出し時点で登録されていた処理はすべて破棄されます。
        /// </remarks>
        /// <param name="ctrlHost">接続したホスト。ホスト非接続の場合は <c>null</c> を指定する。</param>
        private void SubscribeHostStatusRefreshed(in IControlHost ctrlHost)
        {
            // The tag is built from the interface and event names. Removing it first means
            // repeated calls keep a single listener.
            string tag = $"{nameof(IControlHost)}_{nameof(IControlHost.HostStatusRefreshed)}";
            RemoveTaggedDisposable(tag);    // まずこれまでの購読を解除

            // Subscribed from InitializeContexts and OnHostConnected while a control host is
            // present.
            IDisposable disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
            AddTaggedDisposable(tag, disposable);   // 処理を予約する
        }
        /// <summary>
        /// CredentialManager.ModeChanged を購読し、適切に購読解除処理を予約する。
        /// </summary>
        /// <remarks>
        /// 呼び出し時点で登録されていた処理はすべて破棄されます。
        /// </remarks>
        private void SubscribeModeChanged()
        {
            // The handler rebuilds children and allow flags on credential mode changes, whether or
            // not a host is connected.
            string tag = "ModeChanged";
            RemoveTaggedDisposable(tag);    // まずこれまでの購読を解除

            IDisposable disposable = EventListenerFactory.CreateCredentialManagerModeChangedEventListener(OnCredentialManagerModeChanged);
            AddTaggedDisposable(tag, disposable);   // 処理を予約する
        }
        /// <summary>
        /// MarkingDataManager.CurrentFileChanged を購読し、適切に購読解除処理を予約する。
        /// </summary>
        /// <remarks>
        /// 呼び出し時点で登録されていた処理はすべて破棄されます。
        /// </remarks>
        /// <param name="mgr">LmCore.MarkingEdit.MarkingDataManager のインスタンス。<c>null</c> なら MarkingDataManager.CurrentFileChanged の古い購読解除処理をすべて解除するに等しい。</param>
        private void SubscribeCurrentFileChanged(in MarkingDataManager mgr)
        {
            string tag = "DataManagerCurrentFileChanged";
            RemoveTaggedDisposable(tag);    // 古い購読の根絶

            // A null manager only removes the old listener; OnHostDisconnected uses this to
            // detach.
            if (mgr != null)
            {
                IDisposable disposable = EventListenerFactory.CreateCurrentFileChangedEventListener(mgr, OnDataManagerCurrentFileChanged);
                AddTaggedDisposable(tag, disposable);   // 購読解除処理を予約
            }
        }
        /// <summary>
        /// MonitorRefreshSettings.PropertyChanged を購読し、適切に購読解除処理を予約する。
        /// </summary>
        private void SubscribeMonitorRefreshSettingsPropertyChanged()
        {
            string tag = "MonitorRefreshSettingsPropertyChanged";
            RemoveTaggedDisposable(tag);    // 古い購読の根絶

            // Attached regardless of host state, so the manual refresh flag keeps tracking the
            // settings while disconnected.
            IDisposable disposable = EventListenerFactory.CreatePropertyChangedEventListener(CommonFeatures.MonitorRefreshSettings, OnMonitorRefreshSettingsChanged, throwIfMarkingData: true);
            AddTaggedDisposable(tag, disposable);
        }
        /// <summary>
        /// MarkingDataManager.CurrentAccessModeChanged を購読し、適切に購読解除処理を予約する。
        /// </summary>
        /// <remarks>
        /// 呼び出し時点で登録されていた処理はすべて破棄されます。
        /// </remarks>
        /// <param name="mgr">LmCore.MarkingEdit.MarkingDataManager のインスタンス。<c>null</c> なら MarkingDataManager.CurrentAccessModeChanged の古い購読解除処理をすべて解除するに等しい。</param>
        private void SubscribeCurrentAccessModeChanged(in MarkingDataManager mgr)
        {
            string tag = $"{nameof(MarkingDataManager)}_{nameof(MarkingDataManager.CurrentAccessModeChanged)}";
            RemoveTaggedDisposable(tag);    // 古い購読の根絶

            // Same null-means-detach rule as SubscribeCurrentFileChanged.
            if (mgr != null)
            {
                IDisposable disposable = EventListenerFactory.CreateCurrentAccessModeChangedEventListener(mgr, OnCurrentAccessModeChanged);
                AddTaggedDisposable(tag, disposable);   // 購読解除処理を予約
            }
        }
        /// <summary>
        /// MarkingDataManager.SelectedMonitoringShapeIdChanged を購読し、適切に購読解除処理を予約する
        /// </summary>
        /// <remarks>
        /// 呼び出し時点で登録されていた処理はすべて破棄されます。
        /// </remarks>
        /// <param name="mgr">購読対象の MarkingDataManager <br/>
        /// <c>null</c> なら MarkingDataManager.SelectedMonitoringShapeIdChanged の古い購読解除処理をすべて解除 </param>
        private void SubscribeMarkingDataSelectionChanged(in MarkingDataManager mgr)
        {
            string tag = "DataManagerSelectedMonitoringShapeIdChanged";
            RemoveTaggedDisposable(tag);    // 古い購読の根絶
            // Null only detaches; with a manager, shape id changes are mirrored into the layer
            // filter.
            if (mgr != null)
            {
                IDisposable disposable = EventListenerFactory.CreateSelectedMonitoringShapeIdChangedEventListener(mgr, OnDataManagerSelectedMonitoringShapeIdChanged);
                AddTaggedDisposable(tag, disposable);   // 購読解除処理を予約
            }
        }
        #endregion

        #region Event Listener
        /// <summary>
        /// プロパティが変更されたときの動き
        /// </summary>
        private void OnMonitorRefreshSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change recomputes the flag, not only a change to IsAutoRefresh.
            RefreshManualRefreshAllowable();
        }
        /// <summary>
        /// ホストが切断されたときの動き
        /// </summary>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // Passing null removes the three data manager listeners. The host status listener is
            // replaced by SubscribeHostStatusRefreshed on the next connect with a control host.
            SubscribeCurrentFileChanged(null);
            SubscribeCurrentAccessModeChanged(null);
            SubscribeMarkingDataSelectionChanged(null);

            AllowLayerFiltering = LayerFilterViewModel.GetAllowable(false, null);
            RefreshIoCheckMonitorAllowable(null);
            // Tears down the children and then the file selector command, leaving LayerFilterItems
            // and MarkingObjectImages null.
            CreateChildren(null);
            SetNewShowMarkFileSelectorCommand(null);
        }
        /// <summary>
        /// ホストが接続されたときの動き
        /// </summary>
        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            var host = e.NewHost;
            // The as-cast gives null when the new host is not a control host. In that case
            // children are torn down and no data manager listeners are attached, as when
            // disconnected.
            var ctrl = host as IControlHost;

            MarkingFile currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

            RefreshIoCheckMonitorAllowable(ctrl);
            AllowLayerFiltering = LayerFilterViewModel.GetAllowable(false, currentFile?.General);
            CreateChildren(ctrl);
            SetNewShowMarkFileSelectorCommand(ctrl);

            LocalFileInfo header = CommonFeatures.MarkingDataManager.GetCurrentFile()?.FileInfo;
            CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, header);
            UpdateFunctionEnable();

            if (ctrl != null)
            {
                MarkingDataManager dataManager = CommonFeatures.MarkingDataManager;
                SubscribeCurrentFileChanged(dataManager);
                SubscribeCurrentAccessModeChanged(dataManager);
                SubscribeMarkingDataSelectionChanged(dataManager);
                SubscribeHostStatusRefreshed(ctrl);
            }
        }
        /// <summary>
        /// ホストのステータスが変更されたときの動き
        /// </summary>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // Relocks when the refreshed status has IsKadoStatus false; an already locked page is
            // left as it is.
            if (!e.NewStatus.IsKadoStatus && IsUnLocked)
            {
                IsUnLocked = false;
            }
        }
        /// <summary>
        /// モードが切り替わったときの動き
        /// </summary>
        private void OnCredentialManagerModeChanged(object sender, EventArgs e)
        {
            // The selected control host is re-read because the event carries no host. Children are
            // rebuilt so BlockInfo support and the lookup list settings are evaluated again.
            var ctrl = SelectedHostHolder.SelectedControlHost;
            RefreshIoCheckMonitorAllowable(ctrl);

            MarkingFile currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
            AllowLayerFiltering = LayerFilterViewModel.GetAllowable(false, currentFile?.General);
            CreateChildren(ctrl);
        }
        /// <summary>
        /// カレントファイルが変更されたときの動き
        /// </summary>
        private void OnDataManagerCurrentFileChanged(object sender, FileChangedEventArgs e)
        {
            var host = SelectedHostHolder.SelectedHost;
            MarkingFile currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

            var header = currentFile?.FileInfo;
            CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, header);
            AllowLayerFiltering = LayerFilterViewModel.GetAllowable(false, currentFile?.General);
            // Children are rebuilt because the lookup list editor reads the current file when it
            // is created.
            CreateChildren(SelectedHostHolder.SelectedControlHost);
        }
        /// <summary>
        /// カレントファイルのアクセスモードが変更されたときの動き
        /// </summary>
        private void OnCurrentAccessModeChanged(object sender, EventArgs e)
        {
            MarkingFile currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
            // Only the layer filter flag is recomputed here; the children and the header are left
            // as they are.
            AllowLayerFiltering = LayerFilterViewModel.GetAllowable(false, currentFile?.General);
        }
        /// <summary>
        /// モニタリングしたいシェイプIDの値が変更されたときの動き
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">変更対象のイベント</param>
        private void OnDataManagerSelectedMonitoringShapeIdChanged(object sender, EventArgs e)
        {
            // Skips the change raised by OnLayerFilterSelectedChanged's own write to the manager.
            if (_isLayerFilteringActive) return;

            var layerFilterVM = LayerFilterItems;
            // Null while no control host is connected, since CreateChildren(null) clears it.
            if (layerFilterVM is null) return;

            int? selectedShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedMonitoringShapeId; // PCに送信するシェイプId
            try
            {
                // Set while pushing the id into the filter so the filter's SelectedChangedAction
                // does not write it back; cleared on both success and failure.
                _isLayerFilterSelectionActive = true;
                layerFilterVM.SelectByShapeId(selectedShapeId);
                _isLayerFilterSelectionActive = false;
            }
            catch
            {
                _isLayerFilterSelectionActive = false;
                throw;
            }
        }
        #endregion

        #region Other
        /// <summary>
        /// 入出力モニター可能状態を更新する
        /// </summary>
        private void RefreshIoCheckMonitorAllowable(in IControlHost ctrlHost)
        {
            // Defaults to false, so a missing host disables the monitor; with a host, the
            // FLK_IOCHECKMONITOR function limit decides.
            bool allow = false;
            if (ctrlHost != null)
            {
                allow = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_IOCHECKMONITOR);
            }
            AllowIoCheckMonitor = allow;
        }
        /// <summary>
        /// モニター手動更新可能状態を更新する。
        /// </summary>
        private void RefreshManualRefreshAllowable()
        {
            MonitorRefreshSettings mrs = CommonFeatures.MonitorRefreshSettings;
            // Null settings count as not auto refresh, so manual refresh is allowed; IsAutoRefresh
            // true gives false.
            bool canManual = !(mrs?.IsAutoRefresh ?? false);
            AllowManualRefresh = canManual;
        }
        /// <summary>
        /// 入出力モニター画面を表示する
        /// </summary>
        private void ShowIoCheckMonitor()
        {
            // Disposed here only if Initialize throws; otherwise it is passed to the view without
            // a using, unlike the file selector and lock state dialogs.
            var vm = new IoCheckMonitorViewModel();
            try
            {
                vm.Initialize();
            }
            catch
            {
                vm.Dispose();
                throw;
            }

            var message = new GenericInteractionMessage<object>(vm);
            RaiseMessage("MK_ShowIoCheckMonitor", message);
        }
        /// <summary>
        /// 入出力モニター画面を表示できるかどうか
        /// </summary>
        private bool CanShowIoCheckMonitor()
        {
            // Reads the cached flag, so the result changes only when
            // RefreshIoCheckMonitorAllowable runs.
            return AllowIoCheckMonitor;
        }
        /// <summary>
        /// モニター手動更新を実行する
        /// </summary>
        private void MonitorRefresh()
        {
            MarkingDataManager mgr = CommonFeatures.MarkingDataManager;
            // Only raises the manager's IsRefreshMonitor flag; the refresh itself is not performed
            // in this method.
            mgr.IsRefreshMonitor = true;
        }
        /// <summary>
        /// モニター手動更新を実行できるかどうか
        /// </summary>
        private bool CanMonitorRefresh()
        {
            MonitorRefreshSettings mrs = CommonFeatures.MonitorRefreshSettings;
            // Same rule as RefreshManualRefreshAllowable, evaluated fresh on each can-execute
            // query.
            return !(mrs?.IsAutoRefresh ?? false);
        }
        /// <summary>
        /// 公開停止状態変更画面を表示する
        /// </summary>
        private void ShowLockStateChangeDialog()
        {
            // Both the initial and the editable state start from IsUnLocked. The value passed to
            // ApplyAction is written back to IsUnLocked, and the view model is disposed when the
            // method returns.
            using var vm = new LockStateChangeDialogViewModel();
            vm.InitialUnLocked = IsUnLocked;
            vm.IsUnLocked = IsUnLocked;
            vm.ApplyAction = isLocked => IsUnLocked = isLocked;

            var message = new GenericInteractionMessage<object>(vm);
            RaiseMessage("MK_ShowLockStateChangeDialog", message);
        }
        /// <summary>
        /// 加工機の機能制限によって、フライング機能のみ使用可能かどうかを更新する。
        /// </summary>
        private void UpdateFunctionEnable()
        {
            // True when the SingleAxisFunction limit key is not supported; recomputed only on page
            // entry and host connect.
            bool canOnlyUseFlyingFunction
                = FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.SingleAxisFunction);
            this.CanOnlyUseFlyingFunction = canOnlyUseFlyingFunction;
        }

        #endregion
        #endregion
    }
}
