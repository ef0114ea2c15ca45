/*
 * Drives the start screen for choosing a marker and for opening or creating marking files. Each
 * file command builds a fresh NaviFileOpenProcess whose messenger routes its prompts to view
 * message keys, and runs it while the IsDoingOpenFile flag is set. The can-execute checks refuse
 * new work while that flag or NaviFileOpenProcess.IsDoingAsyncOpenFile is set. Initialize must run
 * first: it creates the model and recent-file collections and subscribes to LastAccessFileHelper,
 * so that LastAccessFiles changes rebuild the recent-file list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーカー選択およびファイルを開く処理を行う画面の制御機能を提供します。
    /// </summary>
    public partial class HostConnectorViewModel : ViewModelBase
    {
        #region フィールド

        /// <summary>
        /// マーカー選択画面を表示するコマンド。
        /// </summary>
        private ICommand showMarkerSelectorCommand;

        /// <summary>
        /// 新しいファイルを作成するコマンド。
        /// </summary>
        private ICommand createNewFileCommand;

        /// <summary>
        /// 新しいバックアップファイルを作成するコマンド。
        /// </summary>
        private ICommand createNewBackupFileCommand;

        /// <summary>
        /// サポートする型番リスト。
        /// </summary>
        private DispatcherCollectionEx<MachineListBySeries> supportedModels;

        /// <summary>
        /// バックアップファイルを開く処理（ファイルダイアログ付）を行うコマンド。
        /// </summary>
        private ICommand openBackupFileWithFileDialogCommand;

        /// <summary>
        /// マーカーファイルを開く処理（ファイルダイアログ付）を行うコマンド。
        /// </summary>
        private ICommand openMarkerFileWithFileDialogCommand;

        /// <summary>
        /// マーカーファイルを開く処理（ファイルダイアログ付）を行うコマンド。
        /// </summary>
        private ICommand openAllMarkerFileWithFileDialogCommand;

        /// <summary>
        /// ファイルを開く処理（引数付）を行うコマンド。
        /// </summary>
        private ICommand openFileWithRecentFileInfoCommand;

        /// <summary>
        /// 最近使用したファイルエントリーベースで表示する想定のリストの要素集合。
        /// </summary>
        private DispatcherCollectionEx<RecentFileItem> _recentFiles;

        /// <summary>
        /// 上記画面で選択された要素情報。
        /// </summary>
        private RecentFileItem _selectedRecentFile;

        /// <summary>
        /// 旧型式の出力ファイルを含むディレクトリを選択するための処理を行うコマンド。
        /// </summary>
        private ICommand openCompatibleBackupDirectoryCommand;

        /// <summary>
        /// 旧型式の出力ファイルを選択して開くための処理を行うコマンド。
        /// </summary>
        private ICommand openCompatibleBackupFileCommand;

        #endregion

        /// <summary>
        /// HostConnectorViewModel の新しいインスタンスを初期化します。
        /// </summary>
        public HostConnectorViewModel()
        {
        }

        #region 外部プロパティー

        /// <summary>
        /// マーカー選択画面を表示するコマンドを取得します。
        /// </summary>
        public ICommand ShowMarkerSelectorCommand
        {
            get
            {
                // No can-execute check is supplied, so marker selection stays available even while
                // a file is being opened.
                return this.CreateRelayCommand(
                    ref this.showMarkerSelectorCommand,
                    p => { this.ShowMarkerSelector(); });
            }
        }

        /// <summary>
        /// 新しいファイルを作成するコマンドを取得します。
        /// </summary>
        public ICommand CreateNewFileCommand
        {
            get
            {
                // The command parameter is the model name; a null or empty name disables the
                // command, as does any open in progress.
                return this.CreateRelayCommand<string>(
                    ref this.createNewFileCommand,
                    p => { this.CreateNewFile(p, false); },
                    p => { return this.CanCreateNewFile(p); });
            }
        }

        /// <summary>
        /// 新しいバックアップファイルを作成するコマンドを取得します。
        /// </summary>
        public ICommand CreateNewBackupFileCommand
        {
            get
            {
                // Uses the same checks as the plain new-file command; only the isBackup flag
                // passed to CreateNewFile differs.
                return this.CreateRelayCommand<string>(
                    ref this.createNewBackupFileCommand,
                    p => { this.CreateNewFile(p, true); },
                    p => { return this.CanCreateNewFile(p); });
            }
        }

        /// <summary>
        /// サポートする型番リストを取得します。
        /// </summary>
        public DispatcherCollectionEx<MachineListBySeries> SupportedModels
        {
            get
            {
                // Every read re-queries the selectable models and rebuilds the collection
                // contents, so the list reflects the current set each time the view reads it. The
                // field must already exist, which Initialize ensures.
                var selectableModels = NaviFileOpenProcess.GetSelectableModels();
                this.supportedModels.Update(
                    target =>
                    {
                        target.ReInitialize(this.GetSortedModelList(selectableModels));
                    },
                    true);
                return this.supportedModels;
            }

            private set
            {
                // The cleanup callback abandons the collection held in the field and then sets the
                // field to null.
                this.SetPropertyValue(
                    value,
                    ref this.supportedModels,
                    () =>
                    {
                        this.supportedModels.Abandon(
                            () =>
                            {
                                this.supportedModels = null;
                            },
                            true);
                    },
                    true,
                    nameof(this.SupportedModels));
            }
        }

        /// <summary>
        /// バックアップファイルを開く処理（ファイルダイアログ付）を行うコマンドを取得します。
        /// </summary>
        public ICommand OpenBackupFileWithFileDialogCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.openBackupFileWithFileDialogCommand,
                    p =>
                    {
                        // The dialog filter offers backup files both with and without LDR.
                        this.OpenFileWithFileDialog(
                            new NaviFileType[]
                            {
                                NaviFileType.BackupFile,
                                NaviFileType.BackupFileWithLDR
                            });
                    },
                    p => { return this.CanOpenFile(); });
            }
        }

        /// <summary>
        /// マーカーファイルを開く処理（ファイルダイアログ付）を行うコマンドを取得します。
        /// </summary>
        public ICommand OpenMarkerFileWithFileDialogCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.openMarkerFileWithFileDialogCommand,
                    p =>
                    {
                        this.OpenFileWithFileDialog(
                            new NaviFileType[]
                            {
                                NaviFileType.MarkerFile,
                                default(NaviFileType)
                            });
                    },
                    p => { return this.CanOpenFile(); });
            }
        }

        /// <summary>
        /// マーカーファイルを開く処理（ファイルダイアログ付）を行うコマンドを取得します。
        /// </summary>
        public ICommand OpenAllMarkerFileWithFileDialogCommand
        {
            get
            {
                // The method group is passed directly; its parameter is not used.
                return this.CreateRelayCommand(
                    ref this.openAllMarkerFileWithFileDialogCommand,
                    this.OpenAllMarkerFileWithFileDialog,
                    p => { return this.CanOpenFile(); });
            }
        }

        /// <summary>
        /// フルパスが指定されたファイルを開く処理（引数付）を行うコマンドを取得します。
        /// </summary>
        public ICommand OpenFileWithRecentFileInfoCommand
        {
            get
            {
                // Acts on the item last set through SelectedRecentFile rather than on the command
                // parameter; with nothing selected, the command is disabled.
                return this.CreateRelayCommand(
                    ref this.openFileWithRecentFileInfoCommand,
                    p => {  this.OpenFileWithRecentFileInfo(SelectedRecentFile); },
                    p => { return this.CanOpenFileWithRecentFileInfo(this.SelectedRecentFile); });
            }
        }

        /// <summary>
        /// 最近使用したファイルエントリーを取得または設定します。
        /// </summary>
        public DispatcherCollectionEx<RecentFileItem> RecentFiles
        {
            get
            {
                return this._recentFiles;
            }

            private set
            {
                this.SetPropertyValue(
                    value,
                    ref this._recentFiles,
                    () => 
                    {
                        this._recentFiles.Abandon(() => { this._recentFiles = null; }, true);
                    },
                    true,
                    nameof(this.RecentFiles));
            }
        }

        /// <summary>
        /// 最近使用したファイルエントリー上で選択された要素情報を取得または設定します。
        /// </summary>
        public RecentFileItem SelectedRecentFile
        {
            private get
            {
                return this._selectedRecentFile;
            }

            set 
            {
                // Plain assignment that raises no change notification; the getter is private, so
                // outside code can only write this value.
                this._selectedRecentFile = value;
            }
        }

        /// <summary>
        /// 旧型式の出力ファイルを含むディレクトリを選択するための処理を行うコマンドを取得します。
        /// </summary>
        public ICommand OpenCompatibleBackupDirectoryCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.openCompatibleBackupDirectoryCommand,
                    p => { this.OpenCompatibleBackupDirectory(); },
                    p => { return this.CanOpenFile(); });
            }
        }

        /// <summary>
        /// 旧型式の出力ファイルを選択して開くための処理を行うコマンドを取得します。
        /// </summary>
        public ICommand OpenCompatibleBackupFileCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.openCompatibleBackupFileCommand,
                    p =>
                    {
                        // Legacy conversion goes through the same dialog-based open, offering the
                        // legacy backup directory type and the LDR backup file type.
                        this.OpenFileWithFileDialog(
                            new NaviFileType[]
                            {
                                NaviFileType.SolsaviaBackupDirectory,
                                NaviFileType.CompatibleBackupFileWithLDR
                            });
                    },
                    p => { return this.CanOpenFile(); });
            }
        }

        /// <summary>
        /// 最近使用したファイル情報を開く付属機能を利用可能か否かを示す値を取得します。
        /// </summary>
        public bool CanOpenRecentFiles
        {
            get
            {
                // The setter of IsDoingOpenFile raises the change notification for this value, so
                // the bound view re-reads it whenever the busy state changes.
                return !this.IsDoingOpenFile;
            }
        }

        /// <summary>
        /// 現在、ファイルを開く処理を行っているか否かを示す値を取得または設定します。
        /// </summary>
        private bool IsDoingOpenFile
        {
            get
            {
                // The flag is a long accessed with Interlocked, so a read always sees a whole
                // value; any nonzero value counts as busy.
                return Interlocked.Read(ref this.isDoingOpenFile) != 0L;
            }

            set
            { 
                Interlocked.Exchange(ref this.isDoingOpenFile, value ? 1 : 0);
                // The notification follows every set, including a set to the value already held.
                this.RaisePropertyChanged(nameof(this.CanOpenRecentFiles));
            }
        }

        /// <summary>
        /// ファイルを開く処理を行っているか否かを示す値。
        /// </summary>
        /// <remarks>
        /// 非0 は行っているを意味し、0 は行っていないを意味します。
        /// </remarks>
        private long isDoingOpenFile;

        #endregion

        #region 内部メソッド

        /// <summary>
        /// 内部的な表示内容の管理機能を初期化します。
        /// </summary>
        internal void Initialize()
        {
            // Assigning through the private setters lets SetPropertyValue handle any earlier
            // collections. RefreshRecentFiles needs RecentFiles to exist, so it must run after
            // these assignments.
            this.SupportedModels = new DispatcherCollectionEx<MachineListBySeries>();
            this.RecentFiles = new DispatcherCollectionEx<RecentFileItem>();
            this.RefreshRecentFiles();

            var helper = LastAccessFileHelper.GetInstance();
            var disposableTag = "LastAccessHelper_PropertyChanged";
            // Removing the tagged listener first keeps a repeated Initialize from subscribing
            // twice; the new listener is stored under the same tag so the next call can find and
            // remove it.
            this.RemoveTaggedDisposable(disposableTag);
            var disposable = EventListenerFactory.CreatePropertyChangedEventListener(helper, this.LastAccessHelper_PropertyChanged, true);
            this.AddTaggedDisposable(disposableTag, disposable);
        }

        #endregion

        /// <summary>
        /// 選択可能な型番をシリーズ毎にまとめ、シリーズ名および型番の順に並べたリストを作成します。
        /// </summary>
        /// <param name="selectableModels">
        /// 選択可能な型番。
        /// </param>
        /// <returns>
        /// シリーズ毎の型番リスト。
        /// </returns>
        private IEnumerable<MachineListBySeries> GetSortedModelList(IEnumerable<string> selectableModels)
        {
            // This is an iterator, so this check and the grouping below run only when the caller
            // enumerates the result; a null input gives an empty sequence.
            if (selectableModels == null)
            {
                yield break;
            }

            // The SortedDictionary orders series names with the default string comparer, and each
            // group is sorted before it is yielded. Example: if ToSeriesName maps B-2 and B-1 to B
            // and A-9 to A, the result is A with [A-9], then B with [B-1, B-2].
            var modelsBySeries = new SortedDictionary<string, List<string>>();
            foreach (var model in selectableModels)
            {
                var seriesName = LmpdName.ToSeriesName(model);
                if (modelsBySeries.ContainsKey(seriesName))
                {
                    modelsBySeries[seriesName].Add(model);
                }
                else
                {
                    var models = new List<string>() { model };
                    modelsBySeries.Add(seriesName, models);
                }
            }

            foreach (var pair in modelsBySeries)
            {
                pair.Value.Sort();
                yield return new MachineListBySeries(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// マーカー選択画面を表示するコマンド用の処理。
        /// </summary>
        private void ShowMarkerSelector()
        {
            // These locals are captured by the dialog callbacks, which only record the choice. The
            // actual disconnect or connect runs after the dialog has returned and its view model
            // has been disposed.
            var doConnect = false;
            IControlHost connectTarget = null;
            var doDisconnect = false;

            using (var vm = new MarkerSelectorViewModel())
            {
                vm.Initialize();

                vm.ConnectAction =
                    h =>
                    {
                        doConnect = true;
                        connectTarget = h;
                    };
                vm.DisconnectAction = () =>
                    {
                        doDisconnect = true;
                    };

                var gvm = new Livet.Messaging.GenericInteractionMessage<object>(vm);
                MessengerHelper.Raise("MK_ShowMarkerSelector", gvm);
            }

            if (doConnect || doDisconnect)
            {
                // Either choice first disconnects the current host, so a connect always starts
                // from a disconnected state.
                HostConnectionProcess.Disconnect(false);

                if (doConnect)
                {
                    // A connect request with a null target stops after the disconnect, leaving no
                    // host connected.
                    if (connectTarget != null)
                    {
                        // The connection process gets its own messenger proxy, with its
                        // confirmation token routed to the generic message display.
                        var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
                        messenger.Register(HostConnectionProcessToken.Confirm, "MK_ShowMessage");
                        var proc = new HostConnectionProcess(messenger);
                        proc.Connect(connectTarget);
                    }
                }
            }
        }

        /// <summary>
        /// ファイルを開く処理を生成します。
        /// </summary>
        /// <returns>
        /// 生成したファイルを開く処理。
        /// </returns>
        private NaviFileOpenProcess CreateFileOpenProcess()
        {
            // A new proxy is built for every process. It maps each token that the open and save
            // steps may raise to the view message key that shows the matching dialog, busy
            // indicator or message box.
            var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
            messenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessage");
            messenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditor");

            messenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            messenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

            messenger.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
            messenger.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicator2");

            messenger.Register(NaviFileOpenProcessToken.Confirm, "MK_ShowMessage");
            messenger.Register(NaviFileOpenProcessToken.OpenFile, "MK_ShowOpenFileDialog");
            messenger.Register(NaviFileOpenProcessToken.Busy, "MK_ShowBusyIndicator2");
            messenger.Register(
                NaviFileOpenProcessToken.CompatDir,
                "MK_ShowOldBackupDirectorySelector");
            messenger.Register(
                NaviFileOpenProcessToken.CompatModel,
                "MK_ShowOldFileConversionTargetModelSelector");
            messenger.Register(
                NaviFileOpenProcessToken.CompatOption,
                "MK_ShowOldFileConversionOptionEditor");
            messenger.Register(
                NaviFileOpenProcessToken.CompatLog,
                "MK_ShowOldFileConversionLogDialog");

            return new NaviFileOpenProcess(messenger);
        }

        /// <summary>
        /// 新規ファイルを作成するコマンドを実行できる状態か否かを判定します。
        /// </summary>
        /// <param name="modelName">
        /// モデルの名称。
        /// </param>
        /// <returns>
        /// コマンドを実行できれば true。できない場合は false。
        /// </returns>
        private bool CanCreateNewFile(string modelName)
        {
            // Refuses a missing model name, an open already running in this view model, and an
            // asynchronous open still running in NaviFileOpenProcess.
            if (string.IsNullOrEmpty(modelName))
            {
                return false;
            }

            if (this.IsDoingOpenFile)
            {
                return false;
            }

            if (NaviFileOpenProcess.IsDoingAsyncOpenFile)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 新規ファイルを作成するコマンドを実行します。
        /// </summary>
        /// <param name="modelName">
        /// モデルの名称。
        /// </param>
        /// <param name="isBackup">
        /// バックアップファイルを出力する対象として作成するならば true。マーカーファイルを対象とする場合は false。
        /// </param>
        private void CreateNewFile(string modelName, bool isBackup)
        {
            // The guard is repeated because CreateNewFile can be reached after the can-execute
            // result was taken, when the state may have changed.
            if (!this.CanCreateNewFile(modelName))
            {
                return;
            }

            // The flag is held for the whole OpenNewFile call and cleared in finally even if that
            // call throws, so the commands become available again.
            this.IsDoingOpenFile = true;
            try 
            {
                var proc = this.CreateFileOpenProcess();
                proc.OpenNewFile(modelName, isBackup);
            }
            finally
            {
                this.IsDoingOpenFile = false;
            }
        }

        /// <summary>
        /// 履歴情報からファイルを開くコマンドを実行できる状態か否かを判定します。
        /// </summary>
        /// <param name="selectedFile">
        /// 選択されている時の情報か対象のファイルの情報。
        /// </param>
        /// <returns>
        /// コマンドを実行できれば true。できない場合は false。
        /// </returns>
        private bool CanOpenFileWithRecentFileInfo(RecentFileItem selectedFile)
        {
            if (selectedFile == null)
            {
                return false;
            }

            if (this.IsDoingOpenFile)
            {
                return false;
            }

            if (NaviFileOpenProcess.IsDoingAsyncOpenFile)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 履歴からファイルを開くコマンドを実行します。
        /// </summary>
        /// <param name="selectedFile">
        /// 選択されている時の情報か対象のファイルの情報。
        /// </param>
        private void OpenFileWithRecentFileInfo(RecentFileItem selectedFile)
        {
            // Repeats the can-execute guard for the case where the state changed after it was
            // queried.
            if (!this.CanOpenFileWithRecentFileInfo(selectedFile))
            {
                return;
            }

            try
            {
                this.IsDoingOpenFile = true;
                var proc = this.CreateFileOpenProcess();
                // The stored full path of the history entry is opened directly, without a file
                // dialog.
                var info = new FileInfo(selectedFile.FullName);
                proc.OpenFile(info);
            }
            finally
            {
                this.IsDoingOpenFile = false;
            }
        }

        /// <summary>
        /// ファイルを開く処理を実行できる状態か否かを判定します。
        /// </summary>
        /// <returns>
        /// 実行できれば true、できなければ false。
        /// </returns>
        private bool CanOpenFile()
        {
            // Unlike CanCreateNewFile and CanOpenFileWithRecentFileInfo, there is no argument to
            // check here, only the two busy flags.
            if (this.IsDoingOpenFile)
            {
                return false;
            }

            if (NaviFileOpenProcess.IsDoingAsyncOpenFile)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// すべての形式のマーカーファイルを開く処理（ファイルダイアログ付）を行います。
        /// </summary>
        /// <param name="parameter">コマンド パラメーター (未使用)</param>
        private void OpenAllMarkerFileWithFileDialog(object parameter)
        {
            // Both marker file formats are offered in the dialog filter.
            this.OpenFileWithFileDialog(new[] { NaviFileType.MarkerFile, NaviFileType.MarkerFile3 });
        }

        /// <summary>
        /// ファイルダイアログで選択されたファイルを開きます。
        /// </summary>
        /// <param name="filterItems">
        /// ファイルダイアログのフィルタで表示されるファイル種別。
        /// </param>
        private void OpenFileWithFileDialog(IEnumerable<NaviFileType> filterItems)
        {
            if (!this.CanOpenFile())
            {
                return;
            }

            try
            {
                // The flag is set inside try, and finally clears it on every path once it is set.
                this.IsDoingOpenFile = true;
                var proc = this.CreateFileOpenProcess();
                proc.OpenFile(filterItems);
            }
            finally
            {
                this.IsDoingOpenFile = false;
            }
        }

        /// <summary>
        /// 旧型式の出力ファイルを含むディレクトリを選択して開きます。
        /// </summary>
        private void OpenCompatibleBackupDirectory()
        {
            if (!this.CanOpenFile())
            {
                return;
            }

            try
            {
                this.IsDoingOpenFile = true;
                var proc = this.CreateFileOpenProcess();
                // Directory selection and the conversion prompts are raised by the process through
                // the CompatDir and related tokens registered in CreateFileOpenProcess.
                proc.OpenCompatibleBackupDirectory();
            }
            finally
            {
                this.IsDoingOpenFile = false;
            }
        }

        /// <summary>
        /// ファイル履歴の最終アクセス情報が更新された時の処理。
        /// </summary>
        /// <param name="sender">
        /// イベント発生源。
        /// </param>
        /// <param name="e">
        /// イベントの情報。
        /// </param>
        private void LastAccessHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes on the helper are ignored.
            if (nameof(LastAccessFileHelper.LastAccessFiles) == e.PropertyName)
            {
                this.RefreshRecentFiles();
            }
        }

        /// <summary>
        /// 最近使用したファイルリストを更新します。
        /// </summary>
        private void RefreshRecentFiles()
        {
            // Before Initialize the collection does not exist, so there is nothing to update.
            var recentFiles = this.RecentFiles;
            if (recentFiles == null)
            {
                return;
            }

            var files = LastAccessFileHelper
                .GetInstance()
                .LastAccessFiles;
            // A null history list empties the view list through ClearWithDispose.
            if (files == null)
            {
                recentFiles.ClearWithDispose();
                return;
            }

            recentFiles.Update(
                target =>
                {
                    // Existing items are cleared and replaced in a single AddRange. Null history
                    // entries are skipped, so the list can be shorter than the history.
                    target.ClearWithDispose();

                    var list = new List<RecentFileItem>();
                    foreach (var info in files)
                    {
                        if (info != null)
                        {
                            list.Add(new RecentFileItem(info));
                        }
                    }

                    target.AddRange(list);
                },
                true);
        }
    }
}
