/*
 * Presents a host's operation information as two lists: maintenance log records and periodic
 * maintenance records. Both are reloaded from the logging data provider of the selected host and
 * reach the UI through DispatcherCollectionEx. Every reload goes through one RefreshAction and
 * happens only while IsVisible is true; activation, credential mode changes, a change in the
 * host's maintenance flags, and the completion of the clear-metric, complete-maintenance and
 * notice-enable commands each request one. Initialize must run while a host is selected, since it
 * fetches those shared marker commands and subscribes to their events; until then every row
 * command reports that it cannot execute. The clear and complete commands are cancelled in their
 * Operating handlers unless the user answers Yes to a confirmation, and Export saves the
 * maintenance log to an XML file picked through a save dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using LmCore;
using LmCore.Extensions;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.Packaging.LoggingData;
using LmCore.Session;
using LmCore.Utility;
using Livet.Messaging;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// The view drives this class through ActivateCommand and DeactivateCommand; row commands take
    /// the clicked record as their parameter and pass work on to the marker operation commands
    /// fetched in Initialize.
    /// </summary>
    public class OperationInfoViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
    {
        #region Fields

        // コマンド
        private ICommand _activateCommand = null;
        /// <summary>
        /// Set to false by Deactivate and otherwise written only through the public IsActivated
        /// setter.
        /// </summary>
        private bool _isActivated = false;
        private ICommand _deactivateCommand = null;

        /// <summary>
        /// Mirrors whether the maintenance notification function is supported; it is recomputed on
        /// activation and on each credential mode change.
        /// </summary>
        private bool _allowMaintenanceNotification = false;

        /// <summary>
        /// Shared marker command fetched in Initialize; it stays null when Initialize returns
        /// early, and CanResetOperationInfo is then false.
        /// </summary>
        private ICommand _clearMetricCommand;

        /// <summary>
        /// Fetched in Initialize; while null, CanResetPeriodicMaintenance is false.
        /// </summary>
        private ICommand _completeMaintenanceCommand = null;
        /// <summary>
        /// Single entry point for reloading both lists; it is built in the constructor and
        /// readonly, so it exists whenever RefreshOperationInfoIfVisible runs.
        /// </summary>
        private readonly RefreshAction _refreshOperationInfoAction;
        private ICommand _resetOperationInfoCommand = null;
        /// <summary>
        /// Used by the notice toggle command and also decides whether the interval editor can open;
        /// while it is null, both are disabled.
        /// </summary>
        private ICommand _applyMaintenanceNoticeEnabled = null;

        /// <summary>
        /// True only while the selected host is online, as read on activation and on credential
        /// mode changes; CanResetPeriodicMaintenance requires it.
        /// </summary>
        private bool _allowEditPeriodicMaintenanceItems = false;

        private ICommand _toggleMaintenanceNoticeCommand = null;
        private ICommand _resetPeriodicMaintenanceCommand = null;
        private ICommand _showMaintenanceIntervalEditorCommand = null;

        private bool _allowExport = false;
        private ICommand _exportCommand = null;

        // 作業情報
        private DispatcherCollectionEx<RefinedMaintenanceLogRecord> _operationInfoItems = null;

        // 定期メンテナンス
        private DispatcherCollectionEx<RefinedPeriodicMaintenanceRecord> _periodicMaintenanceItems = null;

        // 一時データ
        private bool _isVisible = false;
        /// <summary>
        /// Last maintenance flags seen from a host status refresh; it starts at None, so the first
        /// status with any flag set triggers a reload.
        /// </summary>
        private MaintenanceFlags _prevFlags = MaintenanceFlags.None;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// <see cref="OperationInfoViewModel"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal OperationInfoViewModel()
        {
            // Both collections exist from construction on, so the null checks in
            // RefreshOperationInfoCore only fail after a collection has been replaced.
            this.OperationInfoItems = new DispatcherCollectionEx<RefinedMaintenanceLogRecord>();
            this.PeriodicMaintenanceItems = new DispatcherCollectionEx<RefinedPeriodicMaintenanceRecord>();
            // Receives the core reload, which reads the selected host at the moment it runs and
            // not at construction, together with the clearing routine and a pair of delegates that
            // keep and drop its completion listener under one tag in this view model's tagged
            // disposables.
            _refreshOperationInfoAction = new RefreshAction(
                () => this.RefreshOperationInfoCore(SelectedHostHolder.SelectedHost),
                this.ClearOpeartionInfo,
                lsnr => AddTaggedDisposable("RefreshOperationInfo_Completed", lsnr),
                () => RemoveTaggedDisposable("RefreshOperationInfo_Completed"));
        }

        #endregion Constructor

        #region Properties

        //--------------------------------------------------
        // Boolean

        /// <summary>
        /// メンテナンス通知が有効かどうかを示す値を取得します。
        /// </summary>
        public bool AllowMaintenanceNotification
        {
            get { return _allowMaintenanceNotification; }
            private set
            {
                SetPropertyValue(value, ref _allowMaintenanceNotification);
            }
        }

        /// <summary>
        /// 作業情報をエクスポートするコマンドを取得します。
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                // CanExport always returns true, so this command is always enabled.
                return CreateRelayCommand(ref _exportCommand,
                        p => this.Export(),
                        p => this.CanExport());
            }
        }

        /// <summary>
        /// The view sets this and every refresh path reads it; setting it does not start a refresh,
        /// so a list made visible keeps its old contents until the next trigger.
        /// </summary>
        public bool IsVisible
        {
            private get { return _isVisible; }
            set { _isVisible = value; }
        }

        //--------------------------------------------------
        // Command

        /// <summary>
        /// アクティブ化コマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                // Activate re-reads the permissions, reloads if visible and subscribes to the
                // selected control host.
                return CreateRelayCommand(ref _activateCommand,
                    p => this.Activate());
            }
        }

        /// <summary>
        /// アクティブ化済みかどうかを示す値を取得します。
        /// </summary>
        public bool IsActivated
        {
            get { return _isActivated; }
            set { _isActivated = value; }
        }

        /// <summary>
        /// 非アクティブ化コマンドを取得します。
        /// </summary>
        public ICommand DeactivateCommand
        {
            get
            {
                return CreateRelayCommand(ref _deactivateCommand,
                    p => this.Deactivate());
            }
        }

        /// <summary>
        /// 作業情報を一覧表示するための ViewModel の集合を取得します。
        /// </summary>
        public DispatcherCollectionEx<RefinedMaintenanceLogRecord> OperationInfoItems
        {
            get { return _operationInfoItems; }
            private set
            {
                // Along with the new value, SetPropertyValue gets a callback that calls Abandon on
                // the collection in the field, with a completion delegate that sets the field to
                // null.
                SetPropertyValue(value, ref _operationInfoItems,
                    () =>
                    {
                        _operationInfoItems.Abandon(() => _operationInfoItems = null);
                    });
            }
        }

        /// <summary>
        /// 作業情報をリセットするコマンドを取得します。
        /// </summary>
        public ICommand ResetOperationInfoCommand
        {
            get
            {
                // The parameter is the maintenance log row; ResetOperationInfo checks again before
                // executing.
                return CreateRelayCommand(ref _resetOperationInfoCommand,
                        (RefinedMaintenanceLogRecord p) => this.ResetOperationInfo(p),
                        (RefinedMaintenanceLogRecord p) => this.CanResetOperationInfo(p));
            }
        }

        //--------------------------------------------------
        // Collection

        /// <summary>
        /// 定期メンテナンスを一覧表示するための ViewModel の集合を取得します。
        /// </summary>
        public DispatcherCollectionEx<RefinedPeriodicMaintenanceRecord> PeriodicMaintenanceItems
        {
            get { return _periodicMaintenanceItems; }
            private set
            {
                SetPropertyValue(value, ref _periodicMaintenanceItems,
                     () =>
                     {
                         _periodicMaintenanceItems.Abandon(() => _periodicMaintenanceItems = null);
                     });
            }
        }

        //--------------------------------------------------
        // Command

        public ICommand ToggleMaintenanceNoticeCommand
        {
            get
            {
                // Switches the notice for the given periodic item to the opposite of its current
                // IsEnabled value.
                return CreateRelayCommand(ref _toggleMaintenanceNoticeCommand,
                    (RefinedPeriodicMaintenanceRecord p) => this.ApplyMaintenanceNoticeEnabled(p),
                    (RefinedPeriodicMaintenanceRecord p) => this.CanApplyMaintenanceNoticeEnabled(p));
            }
        }

        /// <summary>
        /// 定期メンテナンスをリセットするコマンドを取得します。
        /// </summary>
        public ICommand ResetPeriodicMaintenanceCommand
        {
            get
            {
                // Completes the row's maintenance through the complete-maintenance command, and
                // only while the host is online.
                return CreateRelayCommand(
                    ref _resetPeriodicMaintenanceCommand,
                    (RefinedPeriodicMaintenanceRecord p) => this.ResetPeriodicMaintenance(p),
                    (RefinedPeriodicMaintenanceRecord p) => this.CanResetPeriodicMaintenance(p));
            }
        }

        /// <summary>
        /// メンテナンス間隔エディタを表示するコマンドを取得します。
        /// </summary>
        public ICommand ShowMaintenanceIntervalEditorCommand
        {
            get
            {
                // Enablement uses the same test as the notice toggle, so the editor is unavailable
                // whenever toggling that item is.
                return CreateRelayCommand(
                    ref _showMaintenanceIntervalEditorCommand,
                    (RefinedPeriodicMaintenanceRecord p) => this.ShowIntervalEditor(p),
                    (RefinedPeriodicMaintenanceRecord p) => this.CanShowIntervalEditor(p));
            }
        }

        public bool AllowEditPeriodicMaintenanceItems
        {
            get { return _allowEditPeriodicMaintenanceItems; }
            private set
            {
                SetPropertyValue(value, ref _allowEditPeriodicMaintenanceItems);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// このインスタンスを初期化します。
        /// </summary>
        internal void Initialize()
        {
            // Without a selected host nothing is subscribed and the command fields stay null, so
            // every row command evaluates as disabled.
            if (SelectedHostHolder.SelectedHost is null)
            {
                return;
            }

            this.SubscribeModeChanged();
            // Each Create method first removes what it subscribed under its tags, so calling
            // Initialize again does not stack handlers.
            _clearMetricCommand = this.CreateClearMetricCommand();
            _completeMaintenanceCommand = this.CreateCompleteMaintenanceCommand();
            _applyMaintenanceNoticeEnabled = this.CreateApplyMaintenanceNoticeEnabledCommand();

            // Initial load; it is skipped if the view is not visible yet.
            this.RefreshOperationInfoIfVisible();
        }

        private void SubscribeModeChanged()
        {
            const string TAG = "CredentialManager_ModeChanged";
            // Dropping the previous listener first keeps at most one mode-changed handler per
            // instance.
            this.RemoveTaggedDisposable(TAG);
            var lsnr = EventListenerFactory.CreateCredentialManagerModeChangedEventListener(this.OnCredentialManagerModeChanged);
            this.AddTaggedDisposable(TAG, lsnr);
        }

        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            const string TAG = "IControlHost_HostStatusRefreshed";
            // Removal always happens, so passing null only unsubscribes from the previous host,
            // which is how OnHostDisconnected uses it.
            this.RemoveTaggedDisposable(TAG);

            if (ctrlHost != null)
            {
                var lsnr =
                    EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(TAG, lsnr);
            }
        }

        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // Only stops listening for status refreshes; the lists keep their current contents.
            this.SubscribeHostStatusRefreshed(null);
        }

        /// <summary>
        /// 制御機器の状態がリフレッシュされたときの処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // A status without data counts as no flags, so losing the status after flags were set
            // also triggers a reload.
            var newFlags = e.NewStatus?.MaintFlags ?? MaintenanceFlags.None;
            // Reloads only on a change. Example: previous None and new flags with a bit set means
            // store and reload; a later refresh with the same flags does nothing.
            if (_prevFlags != newFlags)
            {
                _prevFlags = newFlags;
                this.RefreshOperationInfoIfVisible();
            }
        }

        private void OnCredentialManagerModeChanged(object sender, EventArgs e)
        {
            // Re-evaluated because a credential mode change can change which functions are
            // permitted.
            this.AllowMaintenanceNotification =
                FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_MAINTENANCE_NOTIFICATION);

            this.AllowEditPeriodicMaintenanceItems = SelectedHostHolder.IsOnline;

            this.RefreshOperationInfoIfVisible();
        }

        /// <summary>
        /// アクティブ化処理を行います。
        /// </summary>
        private void Activate()
        {
            // Same two values as in OnCredentialManagerModeChanged, so a view that is activated
            // later reflects the current mode and connection.
            this.AllowMaintenanceNotification =
                FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_MAINTENANCE_NOTIFICATION);

            this.AllowEditPeriodicMaintenanceItems = SelectedHostHolder.IsOnline;

            this.RefreshOperationInfoIfVisible();

            // The view model subscribes to disconnects and status refreshes only when a control
            // host exists; SubscribeHostStatusRefreshed replaces any earlier status listener.
            var ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (ctrlHost != null)
            {
                this.SubscribeHostDisconnected(this.OnHostDisconnected);
                this.SubscribeHostStatusRefreshed(ctrlHost);
            }
        }

        /// <summary>
        /// 非アクティブ化処理を行います。
        /// </summary>
        private void Deactivate()
        {
            // Only clears the flag; subscriptions to host status and to commands are kept.
            this.IsActivated = false;
        }

        private void RefreshOperationInfoCore(IDestinationHost host)
        {
            // The properties are read once into locals, so both updates use the same instances
            // that passed the null check.
            var items = this.OperationInfoItems;
            var items2 = this.PeriodicMaintenanceItems;

            // Nothing is cleared on this early return, so the lists keep their previous contents
            // when no host is selected.
            if (host == null || items == null || items2 == null) return;

            // The provider may be null; each list then ends up empty, because the clear still runs
            // before the null-conditional fetch.
            var provider = LoggingDataServiceInvoker.GetProvider(host);
            items.Update(
                target =>
                {
                    // Old records are disposed before the new ones are added, inside the Update
                    // call on the collection.
                    target.ClearWithDispose();
                    var records = provider?.GetRefinedMaintenanceLog();
                    if (records != null)
                    {
                        target.AddRange(records);
                    }
                });
            // The periodic list is reloaded the same way but on its own, so an empty result here
            // does not affect the log list.
            items2.Update(
                target =>
                {
                    target.ClearWithDispose();
                    var records = provider?.GetRefinedPeriodicMaintenance();
                    if (records != null)
                    {
                        target.AddRange(records);
                    }
                });
        }

        private void ClearOpeartionInfo()
        {
            // Null-conditional, so clearing still works after a collection field has been set to
            // null.
            this.OperationInfoItems?.ClearWithDispose();
            this.PeriodicMaintenanceItems?.ClearWithDispose();
        }
        private void RefreshOperationInfoIfVisible()
        {
            // The single gate for reloads: every trigger in this class calls this method, so
            // nothing is reloaded while the view is hidden.
            if (this.IsVisible)
            {
                _refreshOperationInfoAction?.Start();
            }
        }

        private ICommand CreateClearMetricCommand()
        {
            // Fetched from the shared MarkerOperationCommands instance; a null result leaves
            // resetting disabled and nothing subscribed.
            var result =
                MarkerOperationCommands.GetInstance().GetCommand<ClearMetricCommand>();

            const string TAG_OPERATING = "ClearMetricCommand_Operating";
            const string TAG_OPERATED = "ClearMetricCommand_Operated";

            // Both tags are removed before re-adding, so repeated calls keep one handler each.
            this.RemoveTaggedDisposable(TAG_OPERATING);
            this.RemoveTaggedDisposable(TAG_OPERATED);

            if (result != null)
            {
                this.AddTaggedDisposable(TAG_OPERATING,
                    result.SubscribeOperating(this.OnClearMetricCommandOperating));

                this.AddTaggedDisposable(TAG_OPERATED,
                    result.SubscribeOperated(this.OnClearMetricCommandOperated));
            }

            return result;
        }

        private void OnClearMetricCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Cancelling is the default, and only an explicit Yes on a non-empty message lets the
            // command run. Example: HeadFanTime answered Yes runs; a No, a missing response or a
            // metric type without a message cancels.
            var cancel = true;

            if (sender is ClearMetricCommand)
            {
                // The parameter is the ResetType that ResetOperationInfo passed to Execute, cast
                // back to MetricTypeEx.
                var resetType = (MetricTypeEx)e.Parameter;
                // The model name only matters for Intercnt, where it picks the message text.
                var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelNameForTools();
                var message = BuildResetConfirmationMessage(resetType, modelName);

                // An empty message means the metric type has no reset confirmation, and the reset
                // is then cancelled without asking.
                if (!string.IsNullOrEmpty(message))
                {
                    var caption = LmData.Properties.Resources.Information;
                    var image = MessageIconHelper.GetMessgeIcon("ConfirmResetOperationInfo");
                    var buttons = MessageBoxButton.YesNo;
                    var defaultResult = MessageBoxResult.Yes;

                    var confirmation = new ConfirmationMessage2(message, caption, image, buttons, defaultResult);

                    // ユーザーが確定（Yes）した場合はコマンドをキャンセルせずに実行する
                    var result =
                        MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", confirmation)?.Response ??
                        false;
                    if (result)
                    {
                        cancel = false;
                    }
                }
            }

            e.Cancel = cancel;
        }

        private void OnClearMetricCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            if (sender is ClearMetricCommand)
            {
                this.RefreshOperationInfoIfVisible();
            }
        }

        private static string BuildResetConfirmationMessage(MetricTypeEx resetType, string modelName)
        {
            // Maps a metric type to its confirmation text; every other type yields an empty
            // string, which the caller treats as a reason to cancel.
            switch (resetType)
            {
                case MetricTypeEx.HeadShutterCount:
                    return LmData.Properties.Resources.RES_ConfirmShutterSwitchCountReset;
                case MetricTypeEx.HeadFanTime:
                case MetricTypeEx.MainFanTime:
                    return LmData.Properties.Resources.RES_ConfirmFanReset;
                // Model names that start with the series name constant get a different resource
                // string.
                case MetricTypeEx.Intercnt:
                    // [LP-GS]はリソース文字列が異なるので分岐
                    if(modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpGs))
                    {
                        return LmData.Properties.Resources.ConfirmInterLockInCountReset;
                    }
                    return LmData.Properties.Resources.RES_ConfirmInterlockInContactorCountReset;
                default:
                    return string.Empty;
            }
        }

        private static string BuildMaintenanceCompletionMessage(MetricTypeEx resetType,bool allow3dMarking)
        {
            // Only AirFilter and EmissionPortCleaning have a completion confirmation; 3D marking
            // support picks between the two emission port texts.
            switch (resetType)
            {
                case MetricTypeEx.AirFilter:
                    return LmData.Properties.Resources.RES_ConfirmResetAirFiltersReplacement;
                case MetricTypeEx.EmissionPortCleaning:
                    return allow3dMarking ?
                        LmData.Properties.Resources.RES_ConfirmResetEmissionPortProtectionGlassCleaning :
                        LmData.Properties.Resources.RES_ConfirmResetEmissionPortCleaning;
                default:
                    return string.Empty;
            }
        }

        private ICommand CreateApplyMaintenanceNoticeEnabledCommand()
        {
            // Subscribes only to Operated: toggling the notice asks for no confirmation, but the
            // lists are reloaded afterwards.
            var result = MarkerOperationCommands.GetInstance().GetCommand<ApplyMaintenanceNoticeEnabledCommand>();
            const string TAG_OPERATED = "ApplyMaintenanceNoticeEnabledCommand_Operated";
            this.RemoveTaggedDisposable(TAG_OPERATED);

            if (result != null)
            {
                this.AddTaggedDisposable(TAG_OPERATED,
                    result.SubscribeOperated(this.OnNoticeEnabledCommandOperated));
            }

            return result;
        }

        private void OnNoticeEnabledCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            if (sender is ApplyMaintenanceNoticeEnabledCommand)
            {
                this.RefreshOperationInfoIfVisible();
            }
        }

        private ICommand CreateCompleteMaintenanceCommand()
        {
            var result =
                MarkerOperationCommands.GetInstance().GetCommand<CompleteMaintenanceCommand>();

            const string TAG_OPERATING = "CompleteMaintenanceCommand_Operating";
            const string TAG_OPERATED = "CompleteMaintenanceCommand_Operated";

            this.RemoveTaggedDisposable(TAG_OPERATING);
            this.RemoveTaggedDisposable(TAG_OPERATED);
            // Like the other command factories, this one subscribes only when result is not null.
            if (result != null)
            {
                this.AddTaggedDisposable(TAG_OPERATING, result.SubscribeOperating(this.OnCompleteMaintenanceOperating));
                this.AddTaggedDisposable(TAG_OPERATED, result.SubscribeOperated(this.OnCompleteMaintenanceOperated));
            }

            return result;
        }

        private void OnCompleteMaintenanceOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Same confirmation pattern as the clear-metric handler, using texts from
            // BuildMaintenanceCompletionMessage.
            var cancel = true;

            if (sender is CompleteMaintenanceCommand)
            {
                var resetType = (MetricTypeEx)e.Parameter;
                // Read at each confirmation, so the message follows the current 3D marking
                // support.
                var allow3dMarking = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_3DMARKING);
                var message = BuildMaintenanceCompletionMessage(resetType, allow3dMarking);

                if (!string.IsNullOrEmpty(message))
                {
                    var caption = LmData.Properties.Resources.Information;
                    var image = MessageIconHelper.GetMessgeIcon("ConfirmResetOperationInfo");
                    var buttons = MessageBoxButton.YesNo;
                    var defaultResult = MessageBoxResult.Yes;
                    var confirmation = new ConfirmationMessage2(message, caption, image, buttons, defaultResult);

                    // ユーザーが確定（Yes）した場合はコマンドをキャンセルせずに実行する
                    var result =
                        MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", confirmation)?.Response ??
                        false;
                    if (result)
                    {
                        cancel = false;
                    }
                }
            }

            e.Cancel = cancel;
        }

        private void OnCompleteMaintenanceOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            if (sender is CompleteMaintenanceCommand)
            {
                this.RefreshOperationInfoIfVisible();
            }
        }

        private bool CanResetOperationInfo(RefinedMaintenanceLogRecord record)
        {
            // Short-circuits, so CanExecute is asked only when the command exists and a record was
            // passed; the record's ResetType becomes the command parameter.
            return _clearMetricCommand != null &&
                    record != null &&
                   _clearMetricCommand.CanExecute(record.ResetType);
        }

        private void ResetOperationInfo(RefinedMaintenanceLogRecord record)
        {
            // Checked again because Execute can be called without a prior CanExecute query; the
            // handlers subscribed in CreateClearMetricCommand supply the confirmation and the
            // reload.
            if (this.CanResetOperationInfo(record))
            {
                _clearMetricCommand?.Execute(record.ResetType);
            }
        }

        private bool CanApplyMaintenanceNoticeEnabled(RefinedPeriodicMaintenanceRecord item)
        {
            if (_applyMaintenanceNoticeEnabled == null || item == null)
                return false;

            // The parameter asks for the opposite of the current state. Example: an item with
            // IsEnabled true yields enable false, so the command is asked whether disabling is
            // allowed.
            var enable = !item.IsEnabled;
            var param = new ApplyMaintenanceNoticeEnabledCommandParameter(item.ItemType, enable);
            return _applyMaintenanceNoticeEnabled.CanExecute(param);
        }

        private void ApplyMaintenanceNoticeEnabled(RefinedPeriodicMaintenanceRecord item)
        {
            if (this.CanApplyMaintenanceNoticeEnabled(item))
            {
                // Rebuilt the same way as in the check, so the executed parameter matches the one
                // that was approved.
                var enable = !item.IsEnabled;
                var param = new ApplyMaintenanceNoticeEnabledCommandParameter(item.ItemType, enable);
                _applyMaintenanceNoticeEnabled?.Execute(param);
            }
        }

        private bool CanResetPeriodicMaintenance(RefinedPeriodicMaintenanceRecord target)
        {
            // Requires an online host, a row and the command, in that order; the command itself
            // then decides from the row's ResetType.
            return this.AllowEditPeriodicMaintenanceItems &&
                    target != null &&
                    _completeMaintenanceCommand != null &&
                    _completeMaintenanceCommand.CanExecute(target.ResetType);
        }

        private void ResetPeriodicMaintenance(RefinedPeriodicMaintenanceRecord target)
        {
            if (this.CanResetPeriodicMaintenance(target))
            {
                _completeMaintenanceCommand?.Execute(target.ResetType);
            }
        }

        private bool CanShowIntervalEditor(RefinedPeriodicMaintenanceRecord target)
        {
            // Shares its test with CanApplyMaintenanceNoticeEnabled and builds the same toggled
            // parameter.
            if (_applyMaintenanceNoticeEnabled == null || target == null)
                return false;

            var enable = !target.IsEnabled;
            var param = new ApplyMaintenanceNoticeEnabledCommandParameter(target.ItemType, enable);
            return _applyMaintenanceNoticeEnabled.CanExecute(param);
        }

        private void ShowIntervalEditor(RefinedPeriodicMaintenanceRecord target)
        {
            if (this.CanShowIntervalEditor(target) == false)
                return;

            // Set only through the editor's ApplyCompletedAction, so closing without applying
            // leaves the lists untouched.
            var isNeedsRefresh = false;

            // エディタを生成
            var metricType = target.ItemType;
            // Passed to the editor constructor as minimum 300, step 1 and maximum 10000, after the
            // metric type.
            var maximumValue = 10000u;
            var minimumValue = 300u;
            var stepValue = 1u;
            var allow3dMarking = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_3DMARKING);
            using (var editor = new MaintenanceIntervalEditorViewModel(
                metricType, minimumValue, stepValue, maximumValue,allow3dMarking))
            {
                // The editor is seeded with target.Interval converted by SecondsToHours.
                editor.Initialize(target.Interval.SecondsToHours());
                // The closure writes the local flag, which is read after the using block.
                editor.ApplyCompletedAction = () => { isNeedsRefresh = true; };
                var msg = new GenericInteractionMessage<object>(editor);
                // The flag is checked only after this message call returns and the editor has been
                // disposed.
                this.RaiseMessage("MK_ShowMaintenanceIntervalEditor", msg);
            }

            // 上記での設定操作で最新の情報に書き換わっている場合があるので、リフレッシュ
            if (isNeedsRefresh)
            {
                this.RefreshOperationInfoIfVisible();
            }
        }

        private bool CanExport()
        {
            // Always true, so Export never stops at its guard.
            return true;
        }

        private void Export()
        {
            if (!this.CanExport()) return;

            // Export is XML only: filter, default extension and accepted extensions all come from
            // this one file type.
            var fileType = NaviFileType.XmlFile;
            // OverwritePrompt asks before an existing file is replaced; CreatePrompt is off, so a
            // new name is accepted without asking.
            var dialogParam = new SavingFileSelectionMessage2()
            {
                FileName = string.Empty,
                AddExtension = true,
                CreatePrompt = false,
                Filter = fileType.GetFileDialogFilter(),
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = fileType.GetFileExtension(),
                SupportedExtentions = fileType.GetFileExtensions()
            };

            // The save process's confirmation and save-dialog requests go out through the root
            // messenger, MK_ShowMessage being the same key this class uses for its other messages.
            var messengerProxy = new MessengerProxy(MessengerHelper.RootMessenger);
            messengerProxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            messengerProxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

            // SaveToLocalFile calls back with the chosen path, and SaveHelper.SaveToLocalFile
            // receives that path plus a callback that writes the export to the path it is given.
            var handler = new WinFileSaveProcess(messengerProxy);
            handler.SaveToLocalFile((path) =>
            {
                SaveHelper.SaveToLocalFile((tmpPath) =>
                {
                    // The provider is fetched at export time for the host selected then; only the
                    // MaintenanceLog type is exported, with null as the last argument.
                    var provider = LoggingDataServiceInvoker.GetProvider(SelectedHostHolder.SelectedHost);
                    var mgr = new RefinedLoggingDataExportManager(provider);
                    mgr.Export(LoggingDataType.MaintenanceLog, tmpPath, null);
                }, path);
            }, dialogParam);
        }

        #endregion Methods
    }
}
