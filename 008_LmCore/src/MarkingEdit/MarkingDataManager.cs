/*
 * Tracks the current root file and current marking file, chooses the host to read from and write
 * to based on the edit mode, and publishes change, load and save events to the UI layer. The
 * current root and file are swapped by SetTargetRootFile and SetCurrentFile. Both clear selection
 * state, detach the previous file, prepare the new one and raise a file-changed notification.
 * Dirty flags for the marking file and the common flying and lookup-list settings keep a deep-copy
 * snapshot taken at the first unsaved change. Environment and resource queries are delegated to
 * the current host's UserEnvironment or to root-level resources. Two BackgroundWorkers, for load
 * and for file update, are created in the constructor and torn down in Dispose together with the
 * archive contexts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData;
using LmData.Properties;
using LmVect;
using Interlocked = System.Threading.Interlocked;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// ファイルのロード、セーブ等、ファイルI/Oに関して制御するクラスです。
    /// ロードは別スレッド(BackgroundWorker)で動作するため、ロード中は他のメソッドが使用できません。
    /// </summary>
    public partial class MarkingDataManager : IDisposable, IResourceFileProvider, IEnvironmentSettingProvider, IEditModeProvider, IMakeVectorCompletedEventPublisher, IVolatileMemoryDataProvider
    {
        #region フィールド
        /// <summary>
        /// カレントファイルのクラスインスタンス
        /// </summary>
        private MarkingFile _currentFile;

        /// <summary>
        /// 親ファイルへの参照を持つルートファイルのクラスインスタンス
        /// </summary>
        private RootFile _currentRoot;

        /// <summary>
        /// この マーキングファイルデータ オブジェクトの編集モードを指定します。
        /// </summary>
        private EditMode _mode;

        /// <summary>
        /// Created in the constructor and exposed through SelectionInfo. Its filters and selections
        /// are cleared on every root or file swap. Dispose disposes it and sets it to null, so
        /// SelectionInfo returns null afterwards.
        /// </summary>
        private MarkingDataSelectionInfo _selectionInfo;

        private IEnumerable<ObjectGroup> _willSelectGroupCandidates;


        /// <summary>
        /// レーザーマーカー操作クラス
        /// </summary>
        private LaserMarker _currentMarker;

        /// <summary>
        /// ローカルアーカイバのインスタンスを保持する。
        /// </summary>
        private LocalArchiver _onlineArchiver;

        /// <summary>
        /// Serves as Host in BackupEdit and OfflineEdit modes. Dispose sets it to null before
        /// disposing it.
        /// </summary>
        private ArchivedFileEditingContext _archivedFileEditingContext;

        /// <summary>
        /// true のとき、変更済みの加工データを保存すべきです。
        /// </summary>
        private bool _isNeedToSaveMarkingFile;

        /// <summary>
        /// true のとき、オンライン時にマーカーから加工データを読み込み完了
        /// </summary>
        private bool _isOnlineLoadCompleted;

        /// <summary>
        /// true のとき、再ロード中です。
        /// </summary>
        private bool _isReloading;

        /// <summary>
        /// シリアル ポートのオフセット情報
        /// </summary>
        private SerialOffsetData _serialOffsetData;

        /// <summary>
        /// Reset to -1 whenever a different marker is assigned through MyMarker.
        /// </summary>
        private int _parallelValue;

        /// <summary>
        /// Lazy cache filled on the first online call to GetCounterCurrentValues. MyMarker's setter
        /// resets it to null so that values are fetched again for a new marker.
        /// </summary>
        private CounterCurrentValueList _counterCurrentValues;

        /// <summary>
        /// Reset to false whenever MyMarker is assigned.
        /// </summary>
        private bool _isMonitorFileLoaded;

        /// <summary>
        /// GetSerialData hands this same array to callers. The MyMarker setter replaces it with a
        /// new 16-element array, so a reference obtained earlier keeps pointing at the old array.
        /// </summary>
        private string[] _serialData = new string[16]; // ComCard[0]だけ使用するため、NG-303Hに合わせて16件で固定する

        /// <summary>
        /// Accessed only through CurrentSessionId, which reads and writes it with Interlocked. It
        /// starts out as String.Empty.
        /// </summary>
        private string _currentSessionId = String.Empty;

        /// <summary>
        /// Accessed only through TargetSessionIdForWorkerLoad with Interlocked operations, like the
        /// current session id.
        /// </summary>
        private string _targetSessionIdForWorkerLoad = String.Empty;

        /// <summary>
        /// Accessed only through TargetSessionIdForWorkerFileUpdate with Interlocked operations.
        /// </summary>
        private string _targetSessionIdForWorkerFileUpdate = String.Empty;

        private LoadOperationStatistics _prevLoadStatistics;

        /// <summary>
        /// 前回保存した共通フライング設定。
        /// </summary>
        private CommonFlyingSetting _prevCommonFlyingSetting;

        /// <summary>
        /// Dirty flag for the root's flying setting. While it is true, _prevCommonFlyingSetting
        /// holds the snapshot taken when the flag was first raised.
        /// </summary>
        private bool _isNeedToSaveCommonFlyingSetting;

        /// <summary>
        /// 前回保存した共通ルックアップリスト設定。
        /// </summary>
        private LookupListSetting _prevCommonLookupListSetting;

        /// <summary>
        /// Dirty flag for the root's lookup-list setting. It is paired with the
        /// _prevCommonLookupListSetting snapshot in the same way as the flying setting.
        /// </summary>
        private bool _isNeedToSaveCommonLookupListSetting;

        /// <summary>
        /// true のとき、更新によるファイル再ロードを依頼中です。
        /// </summary>
        private bool _hasRequestedFileUpdate;

        private bool _updateMarkingFile;

        private bool _updateCommonFile;

        private bool _isNeedRefreshControl;

        private bool _isRefreshMonitor;

        private ulong _hostStatusRefreshedCount;

        private DateTime? _skippedHoldDateTime;

        private int? _skippedCommonFileModified;

        private int? _skippedFileModified;

        private int? _skippedEnvironmentModified;

        private IList<int> _skippedCounterValues;

        /// <summary>
        /// Reset to false whenever a different marker is assigned.
        /// </summary>
        private bool _isNotifiedClockConfig;

        /// <summary>
        /// Reset to false whenever a different marker is assigned.
        /// </summary>
        private bool _isNotifiedUnitSerialNoCombination;

        private bool _isNeedRevalidateGroups;

        private bool _isNeedRevalidateShapes;

        private bool _isNeedClearSelectShapeId;

        /// <summary>
        ///  前回保存されたデータ保持するフィールド
        /// </summary>
        private MarkingFile _previouslySavedData;
        #endregion

        #region プロパティ
        /// <summary>
        /// True only while RaiseEndProcessEvent is invoking EndProcess subscribers. It is reset
        /// both on normal return and when a handler throws.
        /// </summary>
        public bool IsHandlingEndProcessEvent
        {
            get;
            private set;
        }
        #endregion

        #region イベント

        /// <summary>
        /// Each event below is raised through its matching private Raise method, which hands the
        /// handlers to RaiseEvent.
        /// </summary>
        public event PropertyChangedEventHandler CurrentFilePropertyChanged;
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CurrentRootCollectionChanged;
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CurrentFileCollectionChanged;
        public event EventHandler CurrentFileHasErrorChanged;
        public event PropertyChangedEventHandler CurrentRootPropertyErrorsChanged;
        public event PropertyChangedEventHandler CurrentFilePropertyErrorsChanged;
        public event EventHandler CurrentRootInstanceErrorChanged;
        public event EventHandler CurrentFileInstanceErrorChanged;
        public event StartProcessEventHandler StartProcess;
        public event EndProcessEventHandler EndProcess;
        public event FileChangedEventHandler CurrentFileChanged;
        public event FileDataChangedEventHandler FileDataChanged;
        public event EventHandler DataLoaded;
        public event EventHandler DataSaved;
        public event EventHandler<LoadNotificationRequestedEventArgs> LoadNotificationRequested;
        public event EventHandler LoadNotificationClosed;
        public event EventHandler<MarkingObjectNumberChangedEventArgs> MarkingObjectNumberChanged;
        public event EventHandler MakeVectorCompleted;
        public event EventHandler CurrentAccessModeChanged;

        #region event raisers
        private void RaiseCurrentFilePropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            // CompareExchange with null as both the value and the comparand never changes the
            // field. It only returns the current delegate atomically, giving a snapshot that later
            // subscribe or unsubscribe calls cannot alter while it is being raised.
            PropertyChangedEventHandler handler = Interlocked.CompareExchange(ref this.CurrentFilePropertyChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentRootCollectionChangedEvent(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = Interlocked.CompareExchange(ref this.CurrentRootCollectionChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentFileCollectionChangedEvent(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = Interlocked.CompareExchange(ref this.CurrentFileCollectionChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentFileHasErrorChangedEvent(object sender, EventArgs e)
        {
            EventHandler handler = Interlocked.CompareExchange(ref this.CurrentFileHasErrorChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentRootPropertyErrorsChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = Interlocked.CompareExchange(ref this.CurrentRootPropertyErrorsChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentFilePropertyErrorsChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = Interlocked.CompareExchange(ref this.CurrentFilePropertyErrorsChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentRootInstanceErrorChangedEvent(object sender, EventArgs e)
        {
            EventHandler handler = Interlocked.CompareExchange(ref this.CurrentRootInstanceErrorChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentFileInstanceErrorChangedEvent(object sender, EventArgs e)
        {
            EventHandler handler = Interlocked.CompareExchange(ref this.CurrentFileInstanceErrorChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseStartProcessEvent(object sender, StartProcessEventArgs e)
        {
            StartProcessEventHandler handler = Interlocked.CompareExchange(ref this.StartProcess, null, null);
            RaiseEvent(handler, sender, e);
        }
        /// <summary>
        /// The flag is set before invocation and cleared on both paths, so handlers and anything
        /// they call can see that an end-process notification is in progress.
        /// </summary>
        private void RaiseEndProcessEvent(object sender, EndProcessEventArgs e)
        {
            try
            {
                this.IsHandlingEndProcessEvent = true;
                EndProcessEventHandler handler = Interlocked.CompareExchange(ref this.EndProcess, null, null);
                RaiseEvent(handler, sender, e);
                this.IsHandlingEndProcessEvent = false;
            }
            catch
            {
                // Clears the flag before rethrowing so that a failing handler does not leave the
                // manager permanently marked as handling EndProcess. The bare throw keeps the
                // original stack trace.
                this.IsHandlingEndProcessEvent = false;
                throw;
            }
        }
        private void RaiseCurrentFileChangedEvent(object sender, FileChangedEventArgs e)
        {
            FileChangedEventHandler handler = Interlocked.CompareExchange(ref this.CurrentFileChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseFileDataChangedEvent(object sender, FileDataChangedEventArgs e)
        {
            FileDataChangedEventHandler handler = Interlocked.CompareExchange(ref this.FileDataChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseDataLoadedEvent(object sender, EventArgs e)
        {
            EventHandler handler = Interlocked.CompareExchange(ref this.DataLoaded, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseDataSavedEvent(object sender, EventArgs e)
        {
            EventHandler handler = Interlocked.CompareExchange(ref this.DataSaved, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseLoadNotificationRequestedEvent(object sender, LoadNotificationRequestedEventArgs e)
        {
            EventHandler<LoadNotificationRequestedEventArgs> handler = Interlocked.CompareExchange(ref this.LoadNotificationRequested, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseLoadNotificationClosedEvent(object sender, EventArgs e)
        {
            EventHandler handler = Interlocked.CompareExchange(ref this.LoadNotificationClosed, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseMarkingObjectNumberChangedEvent(object sender, MarkingObjectNumberChangedEventArgs e)
        {
            EventHandler<MarkingObjectNumberChangedEventArgs> handler = Interlocked.CompareExchange(ref this.MarkingObjectNumberChanged, null, null);
            RaiseEvent(handler, sender, e);
        }
        /// <summary>
        /// Explicit interface implementation, so it can only be called through an
        /// IMakeVectorCompletedEventPublisher reference.
        /// </summary>
        void IMakeVectorCompletedEventPublisher.RaiseMakeVectorCompletedEvent(object sender, EventArgs e)
        {
            var handler = Interlocked.CompareExchange(ref this.MakeVectorCompleted, null, null);
            RaiseEvent(handler, sender, e);
        }
        private void RaiseCurrentAccessModeChangedEvent(object sender, EventArgs e)
        {
            EventHandler handler = Interlocked.CompareExchange(ref this.CurrentAccessModeChanged, null, null);
            RaiseEvent(handler, sender, e);
        }

        /// <summary>
        /// メッセージ転送処理を実行する
        /// </summary>
        /// <param name="handler">転送元のデリゲート</param>
        /// <param name="args">転送元への引数</param>
        private void RaiseEvent(MulticastDelegate handler, params object[] args)
        {
            // Invokes each subscriber separately with args as (sender, e). No subscribers means a
            // null handler and nothing happens. DynamicInvoke wraps a handler's exception in
            // TargetInvocationException, and any later subscribers in the list are not called.
            Delegate[] invocationList = handler == null ? null : handler.GetInvocationList();
            if (invocationList != null)
            {
                foreach (var singleCast in invocationList)
                {
                    singleCast.DynamicInvoke(args);
                }
            }
        }

        #endregion

        #endregion

        #region コンストラクタ
        /// <summary>
        /// Wires both workers to their DoWork and RunWorkerCompleted handlers and enables
        /// cancellation. The root, the current file and the marker all start as null and the mode
        /// starts at its default value.
        /// </summary>
        public MarkingDataManager()
        {
            this.WorkerLoad = new BackgroundWorker() { WorkerSupportsCancellation = true };
            this.WorkerLoad.DoWork += WorkerLoad_DoWork;
            this.WorkerLoad.RunWorkerCompleted += WorkerLoad_RunWorkerCompleted;

            this.WorkerFileUpdate = new BackgroundWorker() { WorkerSupportsCancellation = true };
            this.WorkerFileUpdate.DoWork += WorkerFileUpdate_DoWork;
            this.WorkerFileUpdate.RunWorkerCompleted += WorkerFileUpdate_RunWorkerCompleted;

            this._selectionInfo = new MarkingDataSelectionInfo();
        }
        #endregion

        #region プロパティ

        #region IsNeedToSaveAnything

        /// <summary>
        /// 変更された加工データの保存が必要かを取得
        /// true のとき、変更済みの加工データを保存すべきです。
        /// </summary>
        public bool IsNeedToSaveAnything
        {
            // Combines all three dirty flags. The flying and lookup-list getters are private, so
            // this property is how outside code learns about them.
            get { return this.IsNeedToSaveMarkingFile || this.IsNeedToSaveCommonFlyingSetting || this.IsNeedToSaveCommonLookupListSetting; }
        }
        #endregion

        #region IsNeedToSaveMarkingFile
        /// <summary>
        /// 変更された加工データの保存が必要かを取得
        /// true のとき、変更済みの加工データを保存すべきです。
        /// </summary>
        public bool IsNeedToSaveMarkingFile
        {
            // On true, a deep copy of the current file is taken only if no snapshot exists yet.
            // For example, setting true twice keeps the copy made by the first call, which
            // reflects the state before the first unsaved change. On false, the snapshot is
            // dropped and the current file is marked as saved in the marker.
            set
            {
                this._isNeedToSaveMarkingFile = value;

                var file = this.GetCurrentFile();
                if (value)
                {
                    if (this.PreviouslySavedData == null && file != null)
                    {
                        this.PreviouslySavedData = MarkingData.MarkingFile.GetDeepCopyFile(file);
                        // The copy gets the current file's saved-in-marker state assigned
                        // explicitly, so the snapshot records whether the pre-change data had
                        // already reached the marker.
                        this.PreviouslySavedData.IsAlreadySavedInMarker = file.IsAlreadySavedInMarker;
                    }
                }
                else
                {
                    this.PreviouslySavedData = null;
                    if (file != null)
                    {
                        file.IsAlreadySavedInMarker = true;
                    }
                }
            }
            get
            {
                var file = this.GetCurrentFile();
                // Also reports true when the field is false but the current file has not yet been
                // saved in the marker. Clearing the field through the setter sets
                // IsAlreadySavedInMarker to true, which turns both conditions off.
                return (file != null && !file.IsAlreadySavedInMarker) || this._isNeedToSaveMarkingFile;
            }
        }
        #endregion

        #region IsNeedToSaveCommonFlyingSetting

        public bool IsNeedToSaveCommonFlyingSetting
        {
            set
            {
                // Stores the new flag value. The snapshot logic below runs on every assignment,
                // even when the value does not change.
                if (value != this._isNeedToSaveCommonFlyingSetting)
                {
                    this._isNeedToSaveCommonFlyingSetting = value;
                }

                if (this._isNeedToSaveCommonFlyingSetting)
                {
                    // A snapshot needs a root with a flying setting. If none exists when the flag
                    // goes true, no copy is taken now, and a later true assignment takes one once
                    // a root is present.
                    if (this._prevCommonFlyingSetting == null && this.MyRoot != null && this.MyRoot.FlyingSetting != null)
                    {
                        this._prevCommonFlyingSetting = DeepCopyHelper.DeepCopy(this.MyRoot.FlyingSetting);
                    }
                }
                else
                {
                    this._prevCommonFlyingSetting = null;
                }
            }

            // The private getter means outside code can only mark or clear this flag. The combined
            // state is read through IsNeedToSaveAnything.
            private get { return this._isNeedToSaveCommonFlyingSetting; }
        }

        public bool IsNeedToSaveCommonLookupListSetting
        {
            set
            {
                if (value != this._isNeedToSaveCommonLookupListSetting)
                {
                    this._isNeedToSaveCommonLookupListSetting = value;
                }

                // Mirrors the flying-setting logic. The first true assignment with a root and a
                // lookup-list setting present deep-copies it, and false discards the copy.
                if (this._isNeedToSaveCommonLookupListSetting)
                {
                    if (this._prevCommonLookupListSetting == null && this.MyRoot != null && this.MyRoot.LookupListSetting != null)
                    {
                        this._prevCommonLookupListSetting = DeepCopyHelper.DeepCopy(this.MyRoot.LookupListSetting);
                    }
                }
                else
                {
                    this._prevCommonLookupListSetting = null;
                }
            }

            private get { return this._isNeedToSaveCommonLookupListSetting; }
        }

        /// <summary>
        ///  前回保存されたデータ保持するプロパティ
        /// </summary>
        private MarkingFile PreviouslySavedData
        {
            // Set only by the IsNeedToSaveMarkingFile setter, which creates it on the first true
            // and clears it on false.
            set { this._previouslySavedData = value; }
            get { return this._previouslySavedData; }
        }
        #endregion

        /// <summary>
        /// この加工データ オブジェクトの編集モードを取得
        /// </summary>
        [Browsable(false)]
        public EditMode Mode
        {
            get { return this._mode; }
            private set { this._mode = value; }
        }

        /// <summary>
        /// 編集モードに応じた、加工データの読込、書出先となるホストを返します。
        /// </summary>
        [Browsable(false)]
        public IDestinationHost Host
        {
            get
            {
                // Online mode reads and writes through the laser marker. Backup and offline
                // editing both go through the archived-file context. None, or any other value,
                // yields null, which makes every Host-based query below return null or its
                // default.
                switch (this.Mode)
                {
                    case EditMode.Online:
                        return this.MyMarker;
                    case EditMode.BackupEdit:
                    case EditMode.OfflineEdit:
                        return this._archivedFileEditingContext;
                    case EditMode.None:
                    default:
                        return null;
                }
            }
        }

        public bool IsUpdateHostStatusRelatedData { private get; set; }

        /// <summary>
        /// UndoRedo内での呼び出しかどうか
        /// </summary>
        public bool IsExecutingUndoRedo { private get; set; }

        /// <summary>
        /// Private setter used when switching markers. It also resets cached per-marker state such
        /// as serial data, offsets, counters and notification flags.
        /// </summary>
        [Browsable(false)]
        private LaserMarker MyMarker
        {
            get { return this._currentMarker; }
            set
            {
                this._isMonitorFileLoaded = false;

                if (this._currentMarker != null)
                {
                    // Unsubscribes from the old marker before replacing it, so status refreshes
                    // from a marker no longer in use do not reach this manager.
                    this._currentMarker.HostStatusRefreshed -= MyMarker_HostStatusRefreshed;
                }

                this._currentMarker = value;

                if (this._currentMarker != null)
                {
                    this._currentMarker.HostStatusRefreshed += MyMarker_HostStatusRefreshed;
                }

                // Per-marker volatile data is reset so that values read from the previous marker
                // are not reported for the new one.
                this._parallelValue = -1;
                this._serialData = new string[16]; // ComCard[0]だけ使用するため、NG-303Hに合わせて16件で固定する
                this._serialOffsetData = new SerialOffsetData();
                this._counterCurrentValues = null;
                this._isNotifiedClockConfig = false;
                this._isNotifiedUnitSerialNoCombination = false;
            }
        }

        /// <summary>
        /// カレントの加工データを取得
        /// </summary>
        [Browsable(false)]
        public RootFile MyRoot
        {
            // Read-only from outside. It changes only through SetTargetRootFile, which also takes
            // care of event subscriptions.
            get { return this._currentRoot; }
        }

        /// <summary>
        /// オンライン時にマーカーから加工データを読み込み完了ならば true 
        /// </summary>
        public bool IsOnlineLoadCompleted
        {
            get
            {
                // Online mode reports false while the load worker is running, even if an earlier
                // load completed. Archive editing modes always report true because nothing is
                // loaded from a marker. None reports false.
                var result = false;
                switch (this.Mode)
                {
                    case Utility.EditMode.Online:
                        if (!this.IsBusy)
                        {
                            result = this._isOnlineLoadCompleted;
                        }
                        break;
                    case Utility.EditMode.BackupEdit:
                    case Utility.EditMode.OfflineEdit:
                        result = true;
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 読込進捗通知を行い、UI層のユーザー操作（OKボタンのクリック）を待っている状態なら true
        /// </summary>
        public bool IsLoadNotificationWaiting { get; private set; }

        [Browsable(false)]
        private BackgroundWorker WorkerLoad { get; set; }

        [Browsable(false)]
        private BackgroundWorker WorkerFileUpdate { get; set; }

        /// <summary>
        /// 一度ロードしているにもかかわらずロードし直したいとき、この値をtrueにします。
        /// </summary>
        [Browsable(false)]
        public bool IsNeedReloadFileToMark { private get; set; }

        /// <summary>
        /// 現在のセッションID
        /// </summary>
        public string CurrentSessionId
        {
            // CompareExchange with String.Empty as both value and comparand leaves the field
            // unchanged and returns its current reference atomically, so this acts as an
            // interlocked read.
            get { return Interlocked.CompareExchange(ref this._currentSessionId, String.Empty, String.Empty); }
            private set { Interlocked.Exchange(ref this._currentSessionId, value); }
        }

        /// <summary>
        /// 加工ファイル読込を実行するセッションID
        /// </summary>
        private string TargetSessionIdForWorkerLoad
        {
            // Same interlocked read-and-write pattern as CurrentSessionId, for the session id the
            // load worker targets.
            get { return Interlocked.CompareExchange(ref this._targetSessionIdForWorkerLoad, String.Empty, String.Empty); }
            set { Interlocked.Exchange(ref this._targetSessionIdForWorkerLoad, value); }
        }

        private string TargetSessionIdForWorkerFileUpdate
        {
            // Same interlocked pattern, for the session id the file-update worker targets.
            get { return Interlocked.CompareExchange(ref this._targetSessionIdForWorkerFileUpdate, String.Empty, String.Empty); }
            set { Interlocked.Exchange(ref this._targetSessionIdForWorkerFileUpdate, value); }
        }

        /// <summary>
        /// true のとき、下記いずれかが書き換え済み
        /// - FileData.CurrentFile.Fileno
        /// - MarkingfileData.CurrentfileCounterSummarysetting.Valid
        /// - MarkingfileData.CurrentfileFlyingmarkingsetting.Valid
        /// - EnvironmentData.cnet.OptionMarkCnt02
        /// </summary>
        [Browsable(false)]
        public bool IsRefreshMonitor
        {
            get { return this._isRefreshMonitor; }
            set { this._isRefreshMonitor = value; }
        }
        #endregion

        #region medhod

        /// <summary>
        /// カウント値レジスト時のバリデーションで、同一加工データ上のレジスト済みのカウントの数から
        /// マシン外で使用しているレジスト済みのカウントの数を引いて、
        /// 加工データで追加できるカウントの数を算出します。
        /// </summary>
        /// <returns>算出した個数</returns>
        public uint CalcNumOfRegistrableCounterForAddingCountValidation()
        {
            // Returns 0 when there is no host, for example in None mode.
            var host = this.Host;

            if (host == null)
            {
                return 0;
            }

            // Starts from the host's available count. Without a current file or FileInfo, this raw
            // number is returned.
            var count = host.GetAvailableCountNum();

            var file = this.GetCurrentFile();
            if (file != null && file.FileInfo != null)
            {
                // The counters the host records as used by this file number are added back, and
                // the counters the file itself has registered are subtracted. For example, 10
                // available plus 4 used by the file minus 6 registered in it gives 8.
                var usedNum = host.GetUsedCountNum(file.FileInfo.Fileno);
                var registedCount = (uint)file.RegistedCounterCount;
                count += usedNum;
                count -= registedCount;
            }

            return count;
        }

        /// <summary>
        /// カレントのマーキングファイルを返します。
        /// </summary>
        /// <returns>カレントファイル</returns>
        public MarkingFile GetCurrentFile()
        {
            return this._currentFile;
        }

        #region SetCurrentFile

        private void SetCurrentFile(MarkingFile newCurrentFile)
        {
            // Filtering and the selected items are always cleared. The monitored shape id is
            // cleared only if the new file's 3D shapes do not contain it, and a null new file
            // passes null.
            var selectionInfo = this.SelectionInfo;
            selectionInfo.ClearFilteringShapeId();
            selectionInfo.ClearMonitoringShapeIdIfNotContains(newCurrentFile?.ThreeDimensionalShapes);
            selectionInfo.ClearSelectedItems();

            var prevCurrentFile = this._currentFile;
            // The previous file is detached from the root before the new one is prepared.
            prevCurrentFile.SetCurrentRoot(null);
            // Without a root, the current file becomes null whatever argument was passed.
            var markingFile = this.MyRoot != null ? newCurrentFile : null;
            // Prepares the file with the host's user environment, which is null when there is no
            // host.
            this.PrepareCurrentFile(markingFile, this.Host?.UserEnvironment);
            this._currentFile = markingFile;

            // Raised after the field is updated, so handlers that call GetCurrentFile see the new
            // file.
            this.OnCurrentFileChanged(prevCurrentFile, markingFile);
        }
        #endregion

        #region SetFileToMark

        /// <summary>
        /// 加工対象となる加工ファイルを変更します。
        /// </summary>
        /// <param name="fileno">加工ファイル番号</param>
        public void SetFileToMark(int fileno)
        {
            // Has an effect only when a marker is assigned. In archive editing modes the call does
            // nothing.
            if (this.MyMarker != null)
            {
                this.MyMarker.SelectFile(fileno);
            }
        }
        #endregion

        #region IsBusy

        /// <summary>
        /// LoadAsync、SaveAsyncのいずれかのメソッドが実行中かどうかを取得
        /// </summary>
        [Browsable(false)]
        public bool IsBusy
        {
            // Reflects only the load worker, not the file-update worker. After Dispose it is false
            // because the worker reference is null.
            get { return this.WorkerLoad != null && this.WorkerLoad.IsBusy; }
        }
        #endregion

        #region SelectionInfo

        /// <summary>
        /// 選択状態を管理するシングルトンです。
        /// </summary>
        public MarkingDataSelectionInfo SelectionInfo
        {
            get { return this._selectionInfo; }
        }
        #endregion

        #region GetSavePreventingError

        /// <summary>
        /// マーキングファイルの保存を妨げるエラーがあれば、そのエラーメッセージを返します。
        /// </summary>
        /// <param name="markingFile">マーキングファイル</param>
        /// <returns>エラーがあれば、そのエラーメッセージ、エラーが無ければ null。</returns>
        public string GetSavePreventingError(MarkingFile markingFile)
        {
            // A null file has nothing to check and reports no error.
            if (markingFile == null)
            {
                return null;
            }

            // Ids are validated on the file first and then on its parent root. The first failure's
            // message is returned.
            var markingDatas = new MarkingDataBase[] { markingFile, markingFile.GetParent<RootFile>() };
            string errorMessage;
            foreach (var markingData in markingDatas)
            {
                if (!MarkingDataIdValidationHelper.IsValidIds(markingData, out errorMessage))
                {
                    // 保存を妨げるエラーあり
                    return errorMessage;
                }
            }

            // TTF のバージョンによるエラーが生じた図形を集める
            var errorCode = "E2073";
            // The loop serves as an existence check. The first TrueType object carrying instance
            // error E2073 stops the search and produces a message with the TrueType type name.
            foreach (var obj in markingFile.FindObjects<TrueTypeObject>(
                o => o.HasInstanceError(errorCode)))
            {
                // 保存を妨げるエラーあり
                return StringHelper.GetErrorMessage(errorCode, Resources.ObjTypeTrueTypeName);
            }

            // エラーなし
            return null;
        }

        /// <summary>
        /// 環境設定情報の保存を妨げるエラーがあれば、そのエラーメッセージを返します。
        /// </summary>
        /// <param name="envSetting">エラーチェック対象の環境設定情報</param>
        /// <returns>エラーがあればそのエラーメッセージ、エラーがなければ null。</returns>
        public string GetSavePreventingError(EnvironmentSetting envSetting)
        {
            // A null setting, or one without errors, is treated as savable.
            if (envSetting == null || !envSetting.HasError)
            {
                return null;
            }

            // Falls back to an empty string so that a setting with errors but no message still
            // yields a non-null result, which callers treat as blocking.
            return envSetting.FirstError ?? String.Empty;
        }
        #endregion

        /// <summary>
        /// Replaces the whole root, so the monitored shape id is cleared unconditionally, unlike in
        /// SetCurrentFile.
        /// </summary>
        private void SetTargetRootFile(RootFile value, MarkingFile newCurrentFile, EnvironmentSetting env)
        {
            var selectionInfo = this.SelectionInfo;
            selectionInfo.ClearFilteringShapeId();
            selectionInfo.ClearMonitoringShapeId();
            selectionInfo.ClearSelectedItems();

            var prevCurrentFile = this.GetCurrentFile();
            prevCurrentFile.SetCurrentRoot(null);
            if (value == null)
            {
                // Clears indexed font data only when the root is removed. A new root supplies its
                // fonts through TakeAllFontBytes below.
                IndexedFontBytes.Current?.SetItems((RootFile)null);
            }
            // Handlers are detached from the old root before the swap and attached to the new one,
            // so events from a replaced root are not forwarded.
            this.UnsubscribeCurrentRootRelatedEvents(this._currentRoot);
            this._currentRoot = value;
            this.SubscribeCurrentRootRelatedEvents(this._currentRoot);

            VectorHelper.TakeAllFontBytes(this._currentRoot?.Fonts);

            if (this._currentRoot != null)
            {
                // When a marker is assigned, its base model name wins over the root's stored
                // target model name.
                var machineModelName = this.MyMarker != null ? this.MyMarker.BaseModelName : this._currentRoot.TargetModelName;
                ServiceLocator.Instance.GetService<ISharedEditingContextProvider>()
                    .SetCurrentMachineModelName(machineModelName);

                // Property names and ids of the new root are validated before the current file is
                // prepared and announced, so validation results are in place before file-change
                // handlers run.
                PropertyNameHelper.ValidateAllWithoutMarkingFiles(this._currentRoot);
                MarkingDataIdValidationHelper.ValidateIds(this._currentRoot);
            }

            // Without a root, the current file is forced to null, matching SetCurrentFile.
            var markingFile = this._currentRoot != null ? newCurrentFile : null;
            this.PrepareCurrentFile(markingFile, env);
            this._currentFile = markingFile;

            this.OnCurrentFileChanged(prevCurrentFile, markingFile);
            // The reloading flag is cleared only after the change notification has been raised.
            this._isReloading = false;
        }

        /// <summary>
        /// 読込進捗通知の表示を閉じ、再ロードイベント完了画面を非表示にします。
        /// </summary>
        public void CloseLoadNotification()
        {
            // The waiting flag is cleared before the closed event is raised, so handlers already
            // see that no user confirmation is pending.
            this.IsLoadNotificationWaiting = false;
            this.OnLoadNotificationClosed();
        }
        #endregion

        #region IResourceFileProvider
        ResourceFile IResourceFileProvider.GetFontResource(string key)
        {
            // Font resources come from the current root, and the result is null when no root is
            // loaded.
            return this.MyRoot?.GetResource(key);
        }

        ResourceFile IResourceFileProvider.GetLogoResource(string key)
        {
            // Logo resources come from the registration spec instance and do not depend on the
            // current root.
            var registrationSpec = LogoFileRegistrationSpec.GetInstance();
            return registrationSpec.GetRegisteredFile(key);
        }

        VecConvertParameter IResourceFileProvider.GetCachedVecConvertParameter(string key)
        {
            // Cached conversion parameters are looked up with the current root passed along, which
            // may be null.
            return CachedVecConvertParameterContainer.GetInstance().GetParameter(key, this.MyRoot);
        }

        void IResourceFileProvider.ClearCachedVecConvertParameter(string key)
        {
            CachedVecConvertParameterContainer.GetInstance().Clear(key);
        }

        void IResourceFileProvider.ClearAllCachedVecConvertParameters()
        {
            CachedVecConvertParameterContainer.GetInstance().ClearAll();
        }
        #endregion

        #region IEnvironmentSettingProvider
        EastAsianFontOptions? IEnvironmentSettingProvider.GetDefaultEastAsianFont()
        {
            // Each environment getter follows Host, then UserEnvironment, then a setting group,
            // and returns null when any link in that chain is null, for example in None mode.
            return this.Host?.UserEnvironment?.Compatibility?.DefaultEastAsianFont;
        }

        int? IEnvironmentSettingProvider.GetDefaultTextFontNumber()
        {
            return this.Host?.UserEnvironment?.Compatibility?.DefaultTextFont;
        }

        int? IEnvironmentSettingProvider.GetDefaultHumanReadableFontNumber()
        {
            return this.Host?.UserEnvironment?.Compatibility?.DefaultHumanReadableFont;
        }

        ASCIICode5C? IEnvironmentSettingProvider.GetASCIICode5COption()
        {
            return this.Host?.UserEnvironment?.Compatibility?.ASCIICode5COption;
        }

        ASCIICode60? IEnvironmentSettingProvider.GetASCIICode60Option()
        {
            return this.Host?.UserEnvironment?.Compatibility?.ASCIICode60Option;
        }

        ASCIICode7E? IEnvironmentSettingProvider.GetASCIICode7EOption()
        {
            return this.Host?.UserEnvironment?.Compatibility?.ASCIICode7EOption;
        }

        bool? IEnvironmentSettingProvider.GetAdjustCharacterWidth()
        {
            return this.Host?.UserEnvironment?.Compatibility?.AdjustCharacterWidth;
        }

        bool? IEnvironmentSettingProvider.GetUnspecifiedLogoFileWarning()
        {
            return this.Host?.UserEnvironment?.Compatibility?.UnspecifiedLogoFileWarning;
        }

        bool? IEnvironmentSettingProvider.GetIsEnableDXFPathCheck()
        {
            return this.Host?.UserEnvironment?.Compatibility?.IsEnableDXFPathCheck;
        }

        bool? IEnvironmentSettingProvider.GetIsEnableWarningNoMarkingData()
        {
            return this.Host?.UserEnvironment?.Compatibility?.IsEnableWarningNoMarkingData;
        }

        bool? IEnvironmentSettingProvider.GetIsDisableTriggerDistance()
        {
            return this.Host?.UserEnvironment?.Compatibility?.IsDisableTriggerDistance;
        }

        PlatformCompatibleMode? IEnvironmentSettingProvider.GetPlatformCompatibleMode()
        {
            // Unlike the compatibility getters, this one reads from the marker action setting
            // group.
            return this.Host?.UserEnvironment?.MarkerActionSetting?.PlatformCompatibleMode;
        }

        EnvironmentSysOffsetSetting IEnvironmentSettingProvider.GetSystemOffsetSetting()
        {
            return this.Host?.UserEnvironment?.EnvironmentSysOffsetSetting;
        }

        SystemInfo IEnvironmentSettingProvider.GetSystemInfo()
        {
            return this.Host?.UserEnvironment?.SystemInfoSetting;
        }
        #endregion

        #region IVolatileMemoryDataProvider
        string[] IVolatileMemoryDataProvider.GetSerialData()
        {
            // Returns the field itself, so callers see later writes to this array until a marker
            // change replaces it.
            return _serialData;
        }

        CounterCurrentValueList IVolatileMemoryDataProvider.GetCounterCurrentValues()
        {
            switch (this.Mode)
            {
                case EditMode.Online:
                    // Fetches values only while the cache is empty, using the current file number
                    // and the marker's file manager.
                    if (_counterCurrentValues == null)
                    {
                        var fileNo = this.GetCurrentFile()?.FileInfo?.Fileno;
                        if (fileNo.HasValue)
                        {
                            var values = this.MyMarker?.FileManager?.GetCounterCurrentValues(fileNo.Value);
                            // If any link in the chain is null, the cache stays null and the next
                            // call tries again. Until then the default list is returned.
                            _counterCurrentValues = values?.ToValueList();
                        }
                    }
                    return _counterCurrentValues ?? CounterCurrentValueList.Default;

                case EditMode.OfflineEdit:
                case EditMode.BackupEdit:
                default:
                    // Archive editing modes and None have no live marker, so they always get the
                    // default list.
                    return CounterCurrentValueList.Default;
            }
        }
        #endregion

        #region Dispose パターンの実装

        /// <summary>
        /// 使用中のすべてのリソースを解放します。 
        /// </summary>
        public void Dispose()
        {
            // Selection info is disposed and set to null, so SelectionInfo returns null
            // afterwards.
            this._selectionInfo?.Dispose();
            this._selectionInfo = null;

            if (this.WorkerLoad != null)
            {
                // Handlers are detached before the worker is disposed. The reference is then set
                // to null, which makes IsBusy report false.
                this.WorkerLoad.DoWork -= this.WorkerLoad_DoWork;
                this.WorkerLoad.RunWorkerCompleted -= this.WorkerLoad_RunWorkerCompleted;
                this.WorkerLoad.Dispose();
                this.WorkerLoad = null;
            }

            if (this.WorkerFileUpdate != null)
            {
                this.WorkerFileUpdate.DoWork -= this.WorkerFileUpdate_DoWork;
                this.WorkerFileUpdate.RunWorkerCompleted -= this.WorkerFileUpdate_RunWorkerCompleted;
                this.WorkerFileUpdate.Dispose();
                this.WorkerFileUpdate = null;
            }

            // Both references are captured and the fields set to null before disposing, so the
            // fields never point at disposed objects while disposal runs. Afterwards Host returns
            // null in archive editing modes.
            var onlineArchiver = this._onlineArchiver;
            var archivedFileEditingContext = this._archivedFileEditingContext;
            this._onlineArchiver = null;
            this._archivedFileEditingContext = null;
            onlineArchiver?.Dispose();
            archivedFileEditingContext?.Dispose();
        }
        #endregion
    }
}
