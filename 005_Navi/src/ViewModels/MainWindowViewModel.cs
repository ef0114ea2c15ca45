/*
 * Holds the main window's state. The constructor points the shared root messenger at this object's
 * messenger, then creates the child view models and subscribes to host connection, host error,
 * marking-data, settings and credential-mode events. Each subscription is kept as a disposable
 * under a string tag, and each Subscribe method removes its tag before adding, so a repeat call
 * replaces the listener. Dialogs are requested as messages under keys such as "MK_ShowMessage" for
 * the view to handle. Commands cover help, operator switching, exit, saving, marker operations and
 * edit actions forwarded to the current file-editor page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using LmCore;
using LmCore.DrawingMedia;
using LmCore.Exceptions;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingEdit;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet;
using Livet.Messaging;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// メインウィンドウのViewModel
    /// </summary>
    /// <seealso cref="Livet.ViewModel" />
    // ReSharper disable once ClassNeverInstantiated.Global
    public class MainWindowViewModel : ViewModelBase, ISupportContentActivation
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindowViewModel()
        {
            // メインメッセンジャーを初期化
            MessengerHelper.RootMessenger = Messenger2;

            // 初期化処理
            Initialize();
        }

        /// <summary>
        /// ページナビゲーター
        /// </summary>
        public PageNavigationViewModel PageNavigator
        {
            // Child view models are stored through the base class under their property names. The
            // setters are private, so Initialize is the only place in this class that assigns
            // them.
            get => GetChildren<PageNavigationViewModel>(nameof(PageNavigator));
            private set => this.SetChildren(value, nameof(PageNavigator));
        }

        /// <summary>
        /// ホスト情報領域
        /// </summary>
        public DestinationHostViewModel HostInfo
        {
            get => this.GetChildren<DestinationHostViewModel>(nameof(HostInfo));
            private set => this.SetChildren(value, nameof(HostInfo));
        }

        /// <summary>
        /// 言語設定
        /// </summary>
        public LanguageSettingViewModel LanguageSetting
        {
            get => GetChildren<LanguageSettingViewModel>(nameof(LanguageSetting));
            private set => this.SetChildren(value, nameof(LanguageSetting));
        }

        /// <summary>
        /// レーザマーカ製品情報
        /// </summary>
        public ProductInfoViewModel ProductInfo
        {
            get => this.GetChildren<ProductInfoViewModel>(nameof(ProductInfo));
            private set => this.SetChildren(value, nameof(ProductInfo));
        }

        /// <summary>
        /// ステータスバー表示モデル
        /// </summary>
        public MarkerStatusViewModel MarkerStatusViewModel
        {
            get => this.GetChildren<MarkerStatusViewModel>(nameof(MarkerStatusViewModel));
            private set => this.SetChildren(value, nameof(MarkerStatusViewModel));
        }

        /// <summary>
        /// 外部ソフト監視レイヤ
        /// </summary>
        public ExternalSoftMonitoringViewModel ExternalSoftMonitoring
        {
            get => this.GetChildren<ExternalSoftMonitoringViewModel>(nameof(ExternalSoftMonitoring));
            private set => this.SetChildren(value, nameof(ExternalSoftMonitoring));
        }

        /// <summary>
        /// ホスト接続処理
        /// </summary>
        public HostConnectorViewModel HostConnector
        {
            get => GetChildren<HostConnectorViewModel>(nameof(HostConnector));
            private set => this.SetChildren(value, nameof(HostConnector));
        }

        /// <summary>
        /// 作業者.編集状態を獲得する
        /// </summary>
        public bool IsEditAsAdmin
        {
            // Initialize starts this at true. After that it mirrors
            // MarkingDataManager.IsEditAsAdmin, read again on each host connect and each
            // access-mode change.
            get => this.isEditAsAdmin;
            private set => this.SetPropertyValue(value, ref this.isEditAsAdmin);
        }

        /// <summary>
        /// 機械設定
        /// </summary>
        public PreferenceSettingViewModel PreferenceSettingViewModel
        {
            get => GetChildren<PreferenceSettingViewModel>(nameof(PreferenceSettingViewModel));
            private set => this.SetChildren(value, nameof(PreferenceSettingViewModel));
        }

        /// <summary>
        /// 本社工場保守向けのモード選択が為された状態であることを獲得する
        /// </summary>
        public bool IsManufactureMode
        {
            get => this._isManufactureMode;
            private set => this.SetPropertyValue(value, ref this._isManufactureMode);
        }

        /// <summary>
        /// サービスSE保守向けのモード選択が為された状態であることを獲得する
        /// </summary>
        public bool IsServiceMode
        {
            get => this._isServiceMode;
            private set => this.SetPropertyValue(value, ref this._isServiceMode);
        }

        /// <summary>
        /// 開発向けのモード選択が為された状態であることを獲得する
        /// </summary>
        public bool IsDevelopmentMode
        {
            get => this._isDevelopmentMode;
            private set => this.SetPropertyValue(value, ref this._isDevelopmentMode);
        }

        /// <summary>
        /// Set true by OnHostConnectionStarting and back to false by OnHostConnectionCompleted. No
        /// other code in this class changes it, so it is true for the span between those two
        /// events.
        /// </summary>
        public bool IsHostChanging
        {
            get => this.isHostChanging;
            private set => this.SetPropertyValue(value, ref this.isHostChanging);
        }

        /// <summary>
        /// The title bar's mark after the file name: "*" while the marking data manager has
        /// changes to save (<see cref="MarkingDataManager.IsNeedToSaveAnything"/>), empty otherwise.
        /// </summary>
        public string ModifiedMark
        {
            get => this.modifiedMark;
            private set => this.SetPropertyValue(value, ref this.modifiedMark);
        }

        /// <summary>
        /// MainWindow.xaml.csに埋め込まれているこのクラスの現在のインスタンスを取得する。
        /// </summary>
        /// <returns>
        /// <see cref="MainWindowViewModel" />オブジェクト、取得できなかった場合はnull。
        /// </returns>
        public static MainWindowViewModel GetInstanceFromMainWindow()
        {
            // Returns null when the application has no main window yet or when the window's
            // DataContext is not this type, so callers must check the result.
            return Application.Current.MainWindow?.DataContext as MainWindowViewModel;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            // Stays true until a host connects or the access mode changes. At that point the
            // marking data manager's value replaces it.
            this.IsEditAsAdmin = true;

            // ページナビゲーター
            this.PageNavigator = new PageNavigationViewModel();
            // Initialize is called right after construction only for the navigator, host info,
            // product info and host connector. The other children are only constructed.
            this.PageNavigator.Initialize();

            // ホスト情報領域に対応する表示モデルの初期化
            this.HostInfo = new DestinationHostViewModel();
            this.HostInfo.Initialize();

            // 言語設定に対応する表示モデルの初期化
            this.LanguageSetting = new LanguageSettingViewModel();

            // 本体情報領域に対応する表示モデルの初期化
            this.ProductInfo = new ProductInfoViewModel();
            // ProductInfo must exist before RefreshSystemReservedPasswordRelatedContents runs at
            // the end of this method, because that method calls its service-writing methods
            // without a null check.
            this.ProductInfo.Initialize();

            // 外部ソフトモニタリングレイヤ
            this.ExternalSoftMonitoring = new ExternalSoftMonitoringViewModel();

            // ステータスバー表示モデル
            this.MarkerStatusViewModel = new MarkerStatusViewModel();
            // ホスト接続処理のViewModel
            this.HostConnector = new HostConnectorViewModel();
            this.HostConnector.Initialize();

            // 機械設定に対応する表示モデルの初期化
            this.PreferenceSettingViewModel = new PreferenceSettingViewModel();

            // ホスト接続ステータス変更のメインウィンドウへの伝達
            this.SubscribeHostConnectionStarting(this.OnHostConnectionStarting);
            // These four handlers keep IsHostChanging, the edit state, the host error listener and
            // the status-bar monitoring in step with each connect and disconnect.
            this.SubscribeHostConnectionCompleted(this.OnHostConnectionCompleted);
            this.SubscribeHostDisconnected(this.OnHostDisconnected);
            this.SubscribeHostConnected(this.OnHostConnected);

            // 作業者選択画面表示要求の購読開始
            this.SubscribeLoginUserSelectionRequested();
            // 製品機能情報の変更検出のキック
            this.SubscribeModeChanged();

            // (購読の再開も含む)ホストエラー変更通知の購読
            var ctrlHost = SelectedHostHolder.SelectedControlHost;
            // At startup no control host may be selected yet. The value is passed on as it is, and
            // OnHostConnected subscribes again with the real host once a control host connects.
            this.SubscribeHostErrorChanged(ctrlHost);

            // (購読の再開も含む)読み込み通知要求の購読
            var markingDataMgr = CommonFeatures.MarkingDataManager;
            // Both subscriptions use the same manager instance. SubscribeCurrentAccessModeChanged
            // skips subscribing when it is null, while the load-notification subscription hands it
            // to the factory regardless.
            this.SubscribeLoadNotificationRequested(markingDataMgr);
            this.SubscribeCurrentAccessModeChanged(markingDataMgr);
            // The modified mark follows the manager's edits, saves and loads.
            this.SubscribeNeedToSaveRelatedEvents(markingDataMgr);

            // 温度画面モニタ更新周期設定値の共有
            var mrs = MonitorRefreshSettingsHelper.GetInstance().LoadMonitorRefreshSetting();
            // The loaded refresh periods are merged into the shared settings object. If
            // CommonFeatures has none, the null-conditional call skips the merge.
            CommonFeatures.MonitorRefreshSettings?.Merge(mrs);

            // サービスロケーター
            var serviceLocator = ServiceLocator.Instance;

            // LmDataの表示設定
            ISettingsService settings = null;
            // settings stays null when no settings service is registered. The coloring is then
            // initialized with null, and SubscribeLmDataSettingsPropertyChanged returns without
            // subscribing.
            if (serviceLocator.IsRegistered<ISettingsService>())
            {
                settings = serviceLocator.GetService<ISettingsService>();
            }
            GeometryMakerColoring.Initialize(settings?.VisualEffectsSettings);
            this.SubscribeLmDataSettingsPropertyChanged(settings);

            // その他のプロセス内特設インスタンス
            const string otherTag = "VariousInstances";
            // These release steps run when this tagged disposable is disposed, in the order
            // written. The lambda captures the local settings variable, so it acts on the service
            // found during initialization.
            this.AddTaggedDisposable(otherTag, new AnonymousDisposable(() =>
            {
                // プロセス内に作っていたインスタンスの開放
                SmartLaserSettings.Abandon();

                // 画像合成設定の適用を解除する
                try
                {
                    // The visual-effects settings are detached from the service before they are
                    // disposed, so the service is not left pointing at a disposed object. The
                    // empty catch lets the remaining release steps run even if this step throws.
                    var s = settings.VisualEffectsSettings;
                    settings.VisualEffectsSettings = null;
                    s?.Dispose();
                }
                catch
                {
                }

                // マーキングオペ用ゲートの開放
                MarkerOperationSharedGate.Abandon();

                // ホストのステータス監視の破棄
                HostStatusMonitor.Abandon();

                // 共通機能情報の破棄
                CommonFeatures.Abandon();

                // The marker operation command set is released last, after the shared common
                // features.
                var markerOpeCmds = MarkerOperationCommands.GetInstance();
                markerOpeCmds.Abandon();
            }));

            // システム予約パスワードを受けて変わる表示内容の更新
            this.RefreshSystemReservedPasswordRelatedContents();
        }

        /// <summary>
        /// ホストの接続処理開始
        /// </summary>
        private void OnHostConnectionStarting(object sender, EventArgs e)
        {
            // Paired with OnHostConnectionCompleted. While a connection attempt is under way,
            // IsHostChanging reads true.
            this.IsHostChanging = true;
        }

        /// <summary>
        /// ホストの接続処理完了
        /// </summary>
        private void OnHostConnectionCompleted(object sender, EventArgs e)
        {
            this.IsHostChanging = false;
        }

        /// <summary>
        /// ホストが切断された時
        /// </summary>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // マーキング監視の停止
            this.MarkerStatusViewModel?.EndMonitor();

            // ホストのエラー通知を解除する
            this.SubscribeHostErrorChanged(null);

            // 変更通知の購読を解除する
            this.SubscribeCurrentAccessModeChanged(null);

            // ゲートの解放
            MarkerOperationSharedGate.GetInstance().ResetWaitngFlags();

            // 開いているダイアログ類があれば全部閉じる(非モーダルダイアログ用)
            var forceClose = true;
            // The payload true is the force-close flag of the "MK_CloseAllDialogs" request. By the
            // time it is raised, monitoring has stopped and the host error and access-mode
            // listeners have been replaced or removed.
            var closeAllDialogsRequest = new GenericInteractionMessage<bool>(forceClose);
            MessengerHelper.Raise("MK_CloseAllDialogs", closeAllDialogsRequest);
        }

        /// <summary>
        /// 作業者選択画面表示要求の購読開始
        /// </summary>
        private void SubscribeLoginUserSelectionRequested()
        {
            const string tag = "LoginUserSelectionRequested";
            // Removing the tag first means a repeated call replaces the earlier listener rather
            // than adding a second one. Every Subscribe method in this class follows this pattern.
            this.RemoveTaggedDisposable(tag);

            var eventListener = EventListenerFactory.CreateLoginUserSelectionRequestedEventListener(this.OnLoginUserSelectionRequested);
            this.AddTaggedDisposable(tag, eventListener);
        }

        /// <summary>
        /// (購読の再開も含む)ホストエラー変更通知の購読
        /// </summary>
        private void SubscribeHostErrorChanged(IControlHost ctrlHost)
        {
            const string tag = "HostErrorChanged";
            this.RemoveTaggedDisposable(tag);

            // OnHostDisconnected calls this with null. The old listener is still removed first,
            // and the null host is handed to the factory as it is.
            var eventListener = EventListenerFactory.CreateErrorChangedEventListener(ctrlHost, this.OnHostErrorChanged);
            this.AddTaggedDisposable(tag, eventListener);
        }

        /// <summary>
        /// (購読の再開も含む)読み込み通知要求の購読
        /// </summary>
        private void SubscribeLoadNotificationRequested(MarkingDataManager mgr)
        {
            const string tag = "MarkingDataManager_LoadDataConverted";
            this.RemoveTaggedDisposable(tag);

            var eventListener = EventListenerFactory.CreateLoadNotificationRequestedEventListener(
                mgr, 
                this.OnLoadNotificationRequested
            );
            this.AddTaggedDisposable(tag, eventListener);
        }

        /// <summary>
        /// (購読の再開も含む)アクセスモード変更通知の購読
        /// </summary>
        private void SubscribeCurrentAccessModeChanged(MarkingDataManager mgr)
        {
            const string tag = "MarkingDataManager_CurrentAccessModeChanged";
            this.RemoveTaggedDisposable(tag);

            // A null manager means unsubscribe only: the old listener is already gone and none is
            // added. This is how OnHostDisconnected drops the access-mode subscription.
            if (mgr == null) { return; }

            var eventListener = EventListenerFactory.CreateCurrentAccessModeChangedEventListener(
                mgr,
                this.OnCurrentAccessModeChanged
            );
            this.AddTaggedDisposable(tag, eventListener);
        }

        /// <summary>
        /// Subscribes the marking data manager's process-end, data-saved and data-loaded events,
        /// each of which refreshes <see cref="ModifiedMark"/>.
        /// </summary>
        private void SubscribeNeedToSaveRelatedEvents(MarkingDataManager mgr)
        {
            // Three separate tags let each listener be replaced on its own. All three are removed
            // before the null check, so passing null clears every one of them.
            const string endProcessTag = "MarkingDataManager_EndProcess";
            const string dataSavedTag = "MarkingDataManager_DataSaved";
            const string dataLoadedTag = "MarkingDataManager_DataLoaded";
            this.RemoveTaggedDisposable(endProcessTag);
            this.RemoveTaggedDisposable(dataSavedTag);
            this.RemoveTaggedDisposable(dataLoadedTag);

            if (mgr == null) { return; }

            this.AddTaggedDisposable(endProcessTag, EventListenerFactory.CreateEndProcessEventListener(mgr, this.OnMarkingDataManagerEndProcess));
            this.AddTaggedDisposable(dataSavedTag, EventListenerFactory.CreateDataSavedEventListener(mgr, this.OnMarkingDataManagerDataSavedOrLoaded));
            this.AddTaggedDisposable(dataLoadedTag, EventListenerFactory.CreateDataLoadedEventListener(mgr, this.OnMarkingDataManagerDataSavedOrLoaded));
            // Sets the mark immediately, so the title reflects the manager's current state without
            // waiting for the next end-process, save or load event.
            this.RefreshModifiedMark(mgr);
        }

        /// <summary>
        /// An edit (or a save, load or unload) of the marking data has ended.
        /// </summary>
        private void OnMarkingDataManagerEndProcess(object sender, EndProcessEventArgs e)
        {
            // The sender is cast instead of reading CommonFeatures.MarkingDataManager. If the
            // sender is not a MarkingDataManager, the cast yields null and RefreshModifiedMark
            // clears the mark.
            this.RefreshModifiedMark(sender as MarkingDataManager);
        }

        /// <summary>
        /// The marking data has been saved or loaded.
        /// </summary>
        private void OnMarkingDataManagerDataSavedOrLoaded(object sender, EventArgs e)
        {
            this.RefreshModifiedMark(sender as MarkingDataManager);
        }

        /// <summary>
        /// Sets <see cref="ModifiedMark"/> from <see cref="MarkingDataManager.IsNeedToSaveAnything"/>.
        /// </summary>
        private void RefreshModifiedMark(MarkingDataManager mgr)
        {
            // Example: IsNeedToSaveAnything true gives "*". False, or a null manager (the ?? false
            // case), gives the empty string.
            this.ModifiedMark = (mgr?.IsNeedToSaveAnything ?? false) ? "*" : string.Empty;
        }

        /// <summary>
        /// ローカルマシンにある設定値の変更通知の購読
        /// </summary>
        private void SubscribeLmDataSettingsPropertyChanged(ISettingsService settings)
        {
            const string tag = "LmDataSettings_PropertyChanged";
            this.RemoveTaggedDisposable(tag);

            if (settings == null) { return; }

            var eventListener = EventListenerFactory.CreatePropertyChangedEventListener(
                settings,
                this.OnLmDataSettingsPropertyChanged,
                throwIfMarkingData: true
            );
            this.AddTaggedDisposable(tag, eventListener);
        }

        /// <summary>
        /// ホスト通信用接続通知の処理
        /// </summary>
        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            // 作業者.編集状態の更新
            this.IsEditAsAdmin = CommonFeatures.MarkingDataManager.IsEditAsAdmin;

            // 新接続ホスト情報に対して
            var host = e.NewHost;
            // IsEditAsAdmin is refreshed even when NewHost is null. Only the re-subscriptions and
            // the connection record depend on having a host.
            if (host != null)
            {
                // 変更通知の再購読
                var markingDataMgr = CommonFeatures.MarkingDataManager;
                // Subscribes again because OnHostDisconnected removed this listener when the
                // previous host went away.
                this.SubscribeCurrentAccessModeChanged(markingDataMgr);

                // レーザマーカとの接続の場合、接続に成功したレーザマーカ接続の情報をファイルに記録する。
                if (host is IControlHost ctrlHost)
                {
                    // Only control hosts get an error listener and an entry appended to the
                    // connection-record file. Other host kinds skip both steps.
                    this.SubscribeHostErrorChanged(ctrlHost);
                    BtDeviceSerializer.GetInstance().AppendToFile(ctrlHost);
                }
            }

            // ステータスバーのホスト部分の更新開始
            this.MarkerStatusViewModel?.BeginMonitor(host);
        }

        /// <summary>
        /// ホストのエラー変更イベントを処理する。
        /// </summary>
        private void OnHostErrorChanged(object sender, ErrorChangedEventArgs e)
        {
            var evt = e.ErrorEvent;
            // Only a new error or a higher-risk error opens the notifier dialog. Any other
            // ErrorEvent value is ignored.
            if (ErrorEvent.NewError == evt || ErrorEvent.BiggerRiskError == evt)
            {
                this.ShowErrorNotifier(e.Exception);
            }
        }

        /// <summary>
        /// 「読み込み用フィルタ変換」イベントを受ける。
        /// </summary>
        private void OnLoadNotificationRequested(
            object sender,
            LoadNotificationRequestedEventArgs e
        )
        {
            // The work is posted to the UI dispatcher at ContextIdle and this handler returns at
            // once. The dialogs appear later in a fixed order: serial-number warning, clock
            // notice, filter results, then validation errors.
            Livet.DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                // The finally block calls CloseLoadNotification for each posted notification
                // whatever happens in the dialogs, including when one of them throws.
                try
                {
                    #region ローカルヘルパー

                    // These three constants are used only by the validation-result dialog at the
                    // end of the block.
                    const MessageBoxImage image = MessageBoxImage.None;
                    const MessageBoxButton bs1 = MessageBoxButton.OK;
                    const MessageBoxResult bs2 = MessageBoxResult.OK;

                    #endregion

                    #region ユニットの機械基板の製番設定

                    if (e.UnitSerialNoNotice)
                    {
                        // メッセージを取得する。(機械基板の製番に番号が設定されていません。)
                        var code = StringHelper.GetMainErrorCode(780);
                        // The main error code for 780 is wrapped in a Warning-type exception only
                        // to build the message text. The exception is never thrown.
                        var mes = StringHelper.BuildErrorMessage(new LaserMarkerException(code, LaserMarkerException.ErrorType.Warning));

                        // 警告を表示する。
                        var caption = Resources.WarningName;
                        var icon = MessageBoxImage.Hand;
                        var buttons = MessageBoxButton.OK;
                        var defaultResult = MessageBoxResult.OK;
                        var messageBoxMessage = new ConfirmationMessage2(mes, caption, icon, buttons, defaultResult);
                        // Raise shows the warning with a single OK button. No response is read, so
                        // the code continues straight to the clock notice.
                        MessengerHelper.Raise("MK_ShowMessage", messageBoxMessage);
                    }

                    #endregion

                    #region 時刻設定通知

                    // At most one of the two clock branches runs. Any other ClockConfigNotice
                    // value shows nothing.
                    if (ClockConfigNotificationType.NotifyUnconfigured == e.ClockConfigNotice)
                    {
                        // レーザマーカの時刻設定がされていないよ。
                        var mes = Resources.RES_NotifyClockNotSetting;
                        var caption = Resources.Information;
                        var icon = MessageBoxImage.None;
                        var buttons = MessageBoxButton.OK;
                        var defaultResult = MessageBoxResult.OK;
                        var messageBoxMessage = new ConfirmationMessage2(mes, caption, icon, buttons, defaultResult);
                        MessengerHelper.Raise("MK_ShowMessage", messageBoxMessage);
                    }
                    else if (ClockConfigNotificationType.NeedsConfiguration == e.ClockConfigNotice)
                    {
                        // レーザマーカとパソコンの時刻を合わせるかい？
                        var mes = Resources.RES_NotifyClockSettingPrompt;
                        var caption = Resources.Information;
                        var icon = MessageBoxImage.None;
                        var buttons = MessageBoxButton.YesNo;
                        var defaultResult = MessageBoxResult.Yes;
                        var messageBoxMessage = new ConfirmationMessage2(mes, caption, icon, buttons, defaultResult);
                        // A missing response counts as No, so the clock editor opens only on an
                        // explicit Yes.
                        var isConfirm = MessengerHelper.GetResponse("MK_ShowMessage", messageBoxMessage)?.Response ?? false;
                        if (isConfirm)
                        {
                            // レーザマーカの時刻設定.現在の設定値に対して
                            var host = SelectedHostHolder.SelectedControlHost;
                            // When no control host is selected, a Yes answer does nothing further.
                            if (host != null)
                            {
                                using (var vm = new MarkerClockViewModel())
                                {
                                    // The time zone is taken from the host's user-environment
                                    // calendar when the host is also a destination host. A missing
                                    // link anywhere in that chain leaves zone null.
                                    var zone = (host as IDestinationHost)?.UserEnvironment?.Calendar?.TimeZone;
                                    vm.Initialize(host.Status.OperationalStatus.MachineDateTime, zone);

                                    // レーザマーカの時刻設定を更新する
                                    vm.EditCommand = (resultAction) =>
                                    {
                                        // The editor's result only changes the UTC offset of the
                                        // captured zone object. With no zone or no result, nothing
                                        // is written.
                                        if (zone != null && resultAction != null)
                                        {
                                            zone.UtcOffset = resultAction.UtcOffset;
                                        }
                                    };

                                    var request = new GenericInteractionMessage<object>(vm);
                                    // vm is disposed as soon as RaiseMessage returns, so anything
                                    // the editor does with it has to happen within this request.
                                    RaiseMessage("MK_ShowMarkerClockEditor", request);
                                }
                            }
                        }
                    }
                    #endregion

                    #region データ変換後の状態

                    // 「データ変換後の状態」メッセージが取れていれば
                    var mes1 = LmCore.Utility.MarkingDataFilterResultsFormatter.BuildForLoad(e.DataConvertedMessages);
                    // If the formatter yields null or an empty string, no filter-result dialog is
                    // shown.
                    if (!string.IsNullOrEmpty(mes1))
                    {
                        // フィルター結果の表示
                        var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
                        // The proxy maps the filtering process's Confirm token to the
                        // "MK_ShowMessage" key. This lets the process ask for its dialog through
                        // the root messenger.
                        proxy.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessage");
                        var proc = new MarkingDataFilteringProcess(proxy);
                        proc.ShowFilterResults(mes1);
                    }

                    #endregion

                    #region 読み込んだデータの正誤判定結果

                    // 「読み込んだデータの正誤判定結果」メッセージが取れていれば
                    var mes2 = e.DataValidatedMessages?.Trim() ?? string.Empty;
                    // Trimming first means a message made only of whitespace is treated as empty
                    // and suppressed. A null message also becomes empty.
                    if (!string.IsNullOrEmpty(mes2))
                    {
                        var caption = Resources.RES_Error;
                        // Validation errors are shown with the error caption, no icon and only an
                        // OK button.
                        var messageBoxMessage = new ConfirmationMessage2(mes2, caption, image, bs1, bs2);
                        MessengerHelper.Raise("MK_ShowMessage", messageBoxMessage);
                    }

                    #endregion
                }
                finally
                {
                    // ロードデータ到着通知に対して通知終了を宣言する
                    CommonFeatures.MarkingDataManager.CloseLoadNotification();
                }
            }));
        }

        /// <summary>
        /// 「現在アクセスモード変更」イベントを受ける。
        /// </summary>
        private void OnCurrentAccessModeChanged(object sender, EventArgs e)
        {
            // 作業者.編集状態の更新
            this.IsEditAsAdmin = CommonFeatures.MarkingDataManager.IsEditAsAdmin;
        }

        /// <summary>
        /// LmDataの設定に対する <see cref="PropertyChangedEventArgs"/> を処理する。
        /// </summary>
        private void OnLmDataSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ISettingsService settings)
            {
                switch (e.PropertyName)
                {
                    // 画像合成設定
                    case nameof(ISettingsService.VisualEffectsSettings):
                        // Only a change to VisualEffectsSettings reruns the coloring setup, using
                        // the service's new value. Every other property name falls through to
                        // default and is ignored.
                        GeometryMakerColoring.Initialize(settings.VisualEffectsSettings);
                        break;

                    default:
                        break;
                }
            }
        }

        #region ヘルプ表示

        /// <summary>
        /// ヘルプを表示するコマンド(ホットキーで発行されるヘルプ表示要求コマンド)
        /// </summary>
        public ICommand ShowHelpViewerCommand => this.CreateRelayCommand(ref this.showHelpViewerCommand, p =>
        {
            // Help launches directly. ShowHelpViewer reports a failed launch through a message
            // dialog.
            this.ShowHelpViewer();
        });

        /// <summary>
        /// ヘルプを表示するコマンド
        /// </summary>
        private ICommand showHelpViewerCommand;

        #endregion

        #region 作業者切替

        /// <summary>
        /// 作業者選択するコマンド
        /// </summary>
        public ICommand ShowAuthoritySelectorCommand => this.CreateRelayCommand(ref this.showAuthoritySelectorCommand, p =>
        {
            this.ShowAuthoritySelector();
        }, p =>
        {
            // The can-execute check disables operator switching whenever CanShowAuthoritySelector
            // returns false.
            return this.CanShowAuthoritySelector();
        });

        /// <summary>
        /// 作業者選択するコマンド
        /// </summary>
        private ICommand showAuthoritySelectorCommand;

        #endregion

        /// <summary>
        /// アプリケーションを終了するコマンド
        /// </summary>
        public ICommand ExitApplicationCommand => this.CreateRelayCommand(ref this.exitApplicationCommand, (CancelEventArgs p) =>
        {
            // The parameter is typed CancelEventArgs. ExitApplication sets its Cancel when the
            // user cancels the save prompt, and leaves it alone on shutdown.
            this.ExitApplication(p);
        });

        /// <summary>
        /// アプリケーションを終了するコマンド
        /// </summary>
        private ICommand exitApplicationCommand;

        /// <summary>
        /// 再描画を行うコマンド
        /// </summary>
        public ICommand ActivateCommand => this.CreateRelayCommand(ref this.activateCommand, p =>
        {
            // Activate shows the corrupted-user-settings message at most once, because it clears
            // the flag before showing it.
            this.Activate();
        });
        private ICommand activateCommand;

        /// <summary>
        /// アクティブ状態獲得の通知を受けた事が有ることを獲得する。
        /// </summary>
        public bool IsActivated { get => isActivated; set => isActivated = value; }
        /// <summary>
        /// Written only through the public IsActivated setter. Nothing else in this class reads or
        /// writes it.
        /// </summary>
        private bool isActivated;

        /// <summary>
        /// トリガインコマンド
        /// </summary>
        public ICommand TrigInCommand => this.trigInCommand ?? (
            this.trigInCommand = MarkerOperationCommands.GetInstance().GetCommand<TrigInCommand>()
        );
        /// <summary>
        /// トリガインコマンド
        /// </summary>
        private ICommand trigInCommand;

        /// <summary>
        /// 緊急停止スイッチの有効化コマンド
        /// </summary>
        public ICommand EmergencyStopCommand => this.emergencyStopCommand ?? (
            this.emergencyStopCommand = MarkerOperationCommands.GetInstance().GetCommand<EmergencyStopCommand>()
        );
        /// <summary>
        /// 緊急停止スイッチの有効化コマンド
        /// </summary>
        private ICommand emergencyStopCommand;

        /// <summary>
        /// リモートステータス指定コマンド
        /// </summary>
        public ICommand ForceRemoteStatusCommand => this.forceRemoteStatusCommand ?? (
            this.forceRemoteStatusCommand = this.CreateForceRemoteStatusCommand()
        );
        /// <summary>
        /// リモートステータス指定コマンド
        /// </summary>
        private ICommand forceRemoteStatusCommand;

        /// <summary>
        /// レーザポンプ監視指定コマンド
        /// </summary>
        public ICommand LaserPumpCommand => this.laserPumpCommand ?? (
            this.laserPumpCommand = this.CreateLaserPumpCommand()
        );
        /// <summary>
        /// レーザポンプ監視指定コマンド
        /// </summary>
        private ICommand laserPumpCommand;

        /// <summary>
        /// ホストエラー通知ダイアログ表示コマンド
        /// </summary>
        public ICommand ShowErrorNotifierCommand => this.CreateRelayCommand(ref this.showErrorNotifierCommand, p =>
        {
            // ホストのエラー情報を(半ば無理矢理)LaserMarkerExceptionに成形する
            var errType = this.HostInfo.HostStatus.ErrorType;
            // The host's error code is reinterpreted as uint before it is split into main and sub
            // codes.
            var ec = (uint)this.HostInfo.HostStatus.ErrorCode;
            // An ErrorType of 0 leaves nothing to show, so the command returns without opening a
            // dialog.
            if (errType == 0) { return; }

            // The combined code is split into its main and sub parts. The main part is turned into
            // its string form, and the exception is rebuilt with the host's error type so the
            // notifier can display it.
            LaserMarkerException.ConvertToMainSubError(ec, out var mainCode, out var subCode);
            var mainCodeStr = StringHelper.GetMainErrorCode(mainCode);
            var ex = new LaserMarkerException(mainCodeStr, subCode, errType);
            this.ShowErrorNotifier(ex);
        });
        /// <summary>
        /// ホストエラー通知ダイアログ表示コマンド
        /// </summary>
        private ICommand showErrorNotifierCommand;

        /// <summary>
        /// 上書き保存コマンドを獲得する。
        /// </summary>
        public ICommand SaveToLmbFileCommand => this.CreateRelayCommand(ref this.saveToLmbFileCommand, p =>
        {
            // The factory may return null. In that case the null-conditional call skips the save
            // and the command does nothing.
            var proc = this.CreateBackupSaveProcess();
            proc?.OverwriteSave();
        }, p =>
        {
            // バックアップ編集状態でないと保存できない
            return SelectedHostHolder.IsBackupEdit;
        });
        /// <summary>
        /// 上書き保存コマンドを獲得する。
        /// </summary>
        private ICommand saveToLmbFileCommand;

        /// <summary>
        /// 名前を付けて保存コマンドを獲得する。
        /// </summary>
        public ICommand SaveAsLmbFileCommand => this.CreateRelayCommand(ref this.saveAsLmbFileCommand, p =>
        {
            var proc = this.CreateBackupSaveProcess();
            proc?.SaveAs();
        }, p =>
        {
            // バックアップ編集状態でないと保存できない
            return SelectedHostHolder.IsBackupEdit;
        });
        /// <summary>
        /// 名前を付けて保存コマンドを獲得する。
        /// </summary>
        private ICommand saveAsLmbFileCommand;

        /// <summary>
        /// 保存プロセスを生成する。
        /// </summary>
        private InternalSaveProcessBase CreateBackupSaveProcess()
        {
            // A fresh proxy per call maps each save token to a dialog key the view handles.
            // Confirmations go to "MK_ShowMessage", busy to the busy indicator, rename to the
            // simple text editor and file choice to the save dialog.
            var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
            proxy.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicator2");
            proxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditor");
            proxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

            return InternalSaveProcessFactory.GetInstance().CreateSaveProcess(proxy);
        }

        /// <summary>
        /// リモートステータス指定コマンドを生成する。
        /// </summary>
        private ForceRemoteStatusCommand CreateForceRemoteStatusCommand()
        {
            // The calling property caches the returned command, so this normally runs once.
            // Removing the tag first still keeps a single Operating subscription if it ran again.
            const string tag = "ForceRemoteStatusCommand_Operating";

            var cmds = MarkerOperationCommands.GetInstance();
            var forceRemoteStatusCmd = cmds.GetCommand<ForceRemoteStatusCommand>();
            this.RemoveTaggedDisposable(tag);
            this.AddTaggedDisposable(tag, forceRemoteStatusCmd.SubscribeOperating(this.OnForceRemoteStatusCommandOperating));
            return forceRemoteStatusCmd;
        }

        /// <summary>
        /// レーザポンプ監視指定コマンドを生成する。
        /// </summary>
        private LaserPumpCommand CreateLaserPumpCommand()
        {
            const string tag = "LaserPumpCommand_Operating";

            var cmds = MarkerOperationCommands.GetInstance();
            var laserPumpCommand = cmds.GetCommand<LaserPumpCommand>();
            this.RemoveTaggedDisposable(tag);
            this.AddTaggedDisposable(tag, laserPumpCommand.SubscribeOperating(this.OnLaserPumpCommandOperating));
            return laserPumpCommand;
        }

        /// <summary>
        /// リモートステータス指定コマンドのイベントを処理する。
        /// </summary>
        private void OnForceRemoteStatusCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Cancel starts true. The command proceeds only when the sender is a
            // ForceRemoteStatusCommand and the user answers Yes; any other sender or a missing
            // response cancels it.
            var result = true;
            if (sender is ForceRemoteStatusCommand _)
            {
                // リモートサプレス確認メッセージを表示する
                var remoteSurplessConfirmMessage = Resources.SetRemoteSurplessConfirmMessage;
                // The prompt follows the current state. When remote is already suppressed the
                // release prompt is shown, otherwise the prompt to set it.
                if (e.HostStatus.IsRemoteSuppressed)
                {
                    remoteSurplessConfirmMessage = Resources.ReleaseRemoteSurplessConfirmMessage;
                }

                var caption = Resources.Information;
                var image = MessageIconHelper.GetMessgeIcon("SetRemoteSurplessConfirmMessage");
                const MessageBoxButton bs1 = MessageBoxButton.YesNo;
                const MessageBoxResult bs2 = MessageBoxResult.Yes;
                var messageBoxMessage = new ConfirmationMessage2(remoteSurplessConfirmMessage, caption, image, bs1, bs2);
                var confirm = MessengerHelper.GetResponse("MK_ShowMessage", messageBoxMessage)?.Response ?? false;
                if (confirm)
                {
                    // リモート選択中の再実行を許可する。
                    result = false;
                }
            }
            e.Cancel = result;
        }

        /// <summary>
        /// レーザポンプ指定コマンドのイベントを処理する。
        /// </summary>
        private void OnLaserPumpCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Same rule as the remote-status handler: the operation is canceled unless the sender
            // is a LaserPumpCommand and the user confirms.
            var cancel = true;
            if (sender is LaserPumpCommand _)
            {
                // レーザポンプ監視指定確認メッセージを表示する
                var mes = Resources.RES_ConfirmExexuteLaserPumpON;
                var key = "ConfirmExexuteLaserPumpON";
                var caption = Resources.RES_Warning;
                // Example: LaserPumpStatus None gives the ON prompt with a warning caption and
                // icon key "ConfirmExexuteLaserPumpON". Any other status gives the OFF prompt, an
                // information caption and the OFF key.
                if (e.HostStatus.LaserPumpStatus != LaserPumpType.None)
                {
                    mes = Resources.RES_ConfirmExexuteLaserPumpOFF;
                    key = "ConfirmExexuteLaserPumpOFF";
                    caption = Resources.Information;
                }

                var image = MessageIconHelper.GetMessgeIcon(key);
                const MessageBoxButton bs1 = MessageBoxButton.YesNo;
                const MessageBoxResult bs2 = MessageBoxResult.Yes;
                var messageBoxMessage = new ConfirmationMessage2(mes, caption, image, bs1, bs2);
                var confirm = MessengerHelper.GetResponse("MK_ShowMessage", messageBoxMessage)?.Response ?? false;
                if (confirm)
                {
                    // レーザポンプ監視選択中の再実行を許可する。
                    cancel = false;
                }
            }
            e.Cancel = cancel;
        }

        /// <summary>
        /// ヘルプを表示する
        /// </summary>
        private void ShowHelpViewer()
        {
            // When the launch fails, the topic from TryLaunch is inserted into error E2005, which
            // is shown with an empty caption and an OK button.
            if (!HelpLauncher.GetInstance().TryLaunch(out var topic))
            {
                var mes = StringHelper.GetErrorMessage("E2005", topic);
                const MessageBoxImage image = MessageBoxImage.None;
                const MessageBoxButton bs1 = MessageBoxButton.OK;
                const MessageBoxResult bs2 = MessageBoxResult.OK;
                var caption = string.Empty;
                var messageBoxMessage = new ConfirmationMessage2(mes, caption, image, bs1, bs2);
                MessengerHelper.Raise("MK_ShowMessage", messageBoxMessage);
            }
        }

        /// <summary>
        /// 作業者を変更する
        /// </summary>
        private void ShowAuthoritySelector()
        {
            // ページが離れる前の捕獲処理を走らせる
            if (this.PageNavigator != null)
            {
                // If the current page's OnBeforeLeaving(true) returns true, the switch is
                // abandoned and no selector opens. With no navigator or no current page, the
                // selector opens at once.
                var page = this.PageNavigator.CurrentPage;

                // ページ離脱前の捕獲処理
                if (page != null && page.OnBeforeLeaving(true))
                {
                    return;
                }
            }

            // 実行する
            this.ShowAuthoritySelectorCore(false);
        }

        /// <summary>
        /// 作業者を選択するダイアログを表示する。
        /// </summary>
        private bool ShowAuthoritySelectorCore(bool isStartup)
        {
            // Returns true only at startup and only when the user canceled the selector. Outside
            // startup the result is always false.
            var result = false;
            using (var vm = new AuthoritySelectorViewModel())
            {
                vm.Initialize();

                var message = new GenericInteractionMessage<object>(vm);
                RaiseMessage("MK_ShowAuthoritySelector", message);

                // IsCanceled is read after RaiseMessage returns, so the selector's result must be
                // set by then. vm is disposed immediately afterwards.
                if (isStartup)
                {
                    result = vm.IsCanceled;
                }
            }
            return result;
        }

        /// <summary>
        /// 作業者を変更できるかどうか
        /// </summary>
        private bool CanShowAuthoritySelector()
        {
            // allowOffineEdit is false, so the offline-edit case does not make the selector
            // available.
            return CommonFeatures.CanEditMarkerData(allowOffineEdit: false);
        }

        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        private void ExitApplication(CancelEventArgs e)
        {
            // ホスト接続プロセス
            var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
            // Uses the same six token-to-key mappings as CreateBackupSaveProcess, here given to a
            // HostConnectionProcess so its save-with-confirm step can prompt the user.
            proxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditor");
            proxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");
            proxy.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicator2");
            // Any SaveWithConfirm result other than Cancel leads to exit: disconnect with
            // exceptions not ignored, prepare for exit, then Application.Current.Shutdown.
            var proc = new HostConnectionProcess(proxy);

            // 保存の確認を開始する
            if (SaveProcessResult.Cancel != proc.SaveWithConfirm())
            {
                // ホスト接続の解除
                HostConnectionProcess.Disconnect(ignoreException: false);

                // 終了処理
                HostConnectionProcess.PrepareForExit();

                // アプリケーション終了
                Application.Current.Shutdown();
                return;
            }

            // アプリケーション終了を取り消す。
            if (e != null)
            {
                // Setting Cancel keeps the window open after the user cancels the save prompt.
                // With a null argument the method simply returns.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// アクティブ状態が取得できた場合
        /// </summary>
        private void Activate()
        {
            // Windowsユーザー設定チェックフラグを取得する
            var needsNotification = WinUserSettingsHelper.IsNeedsCorruptedNotification;

            // 通知が必要な場合
            if (needsNotification)
            {
                // チェックフラグを倒す。
                WinUserSettingsHelper.IsNeedsCorruptedNotification = false;

                // メッセージを表示する。
                var mes = StringHelper.GetErrorMessage("E2100");
                // Error E2100 is shown with the error caption and an OK button after the flag has
                // been cleared.
                var caption = Resources.RES_Error;
                const MessageBoxImage image = MessageBoxImage.None;
                const MessageBoxButton bs1 = MessageBoxButton.OK;
                const MessageBoxResult bs2 = MessageBoxResult.OK;
                var messageBoxMessage = new ConfirmationMessage2(mes, caption, image, bs1, bs2);
                MessengerHelper.Raise("MK_ShowMessage", messageBoxMessage);
            }
        }

        #region 製品機能情報変更通知

        /// <summary>
        /// 製品機能情報の変更検出のキック
        /// </summary>
        private void SubscribeModeChanged()
        {
            const string tag = "CredentialManager_ModeChanged";
            this.RemoveTaggedDisposable(tag);

            var eventListener = EventListenerFactory.CreateCredentialManagerModeChangedEventListener(this.OnCredentialManagerModeChanged);
            this.AddTaggedDisposable(tag, eventListener);
        }

        /// <summary>
        /// 製品機能情報の変更検出イベントを処理する。
        /// </summary>
        private void OnCredentialManagerModeChanged(object sender, EventArgs e)
        {
            // Each credential mode change recomputes all three mode flags and reapplies their side
            // effects on product info and the selected marker.
            this.RefreshSystemReservedPasswordRelatedContents();
        }

        /// <summary>
        /// システム予約パスワードを受けて変わる表示内容の更新
        /// </summary>
        private void RefreshSystemReservedPasswordRelatedContents()
        {
            // If the provider comes back null, all three mode flags become false.
            var cre = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();

            // 保守向けモード選択の状態であることを更新する
            this.IsManufactureMode = cre?.IsManufactureMode ?? false;
            this.IsServiceMode = cre?.IsServiceMode ?? false;
            this.IsDevelopmentMode = cre?.IsDevelopmentMode ?? false;

            // Service-system writing is enabled only in service or development mode. Example:
            // manufacture true with the others false calls DisableServiceSystemWriting.
            // Separately, any of the three modes with a LaserMarker selected turns the
            // power-monitor check on; this method only ever passes true, so leaving the modes does
            // not turn it off here.
            if (this.IsServiceMode || this.IsDevelopmentMode)
            {
                this.ProductInfo.EnableServiceSystemWriting();
            }
            else
            {
                this.ProductInfo.DisableServiceSystemWriting();
            }

            // 保守向けモードの場合、
            if ((this.IsManufactureMode || this.IsServiceMode || this.IsDevelopmentMode) &&
                SelectedHostHolder.SelectedHost is LaserMarker lm)
            {
                // パワーモニタ接続有無チェックを有効にする
                lm.SetPowerMonitorCheckEnabled(true);
            }
        }

        #endregion

        #region エラー通知ダイアログ

        /// <summary>
        /// エラー通知ダイアログを表示する。
        /// </summary>
        private void ShowErrorNotifier(LaserMarkerException exception)
        {
            // エラー通知ダイアログを開く
            var vm = new ErrorNotifierViewModel();
            // If Initialize throws, the view model is disposed before the exception is rethrown,
            // so no dialog request is raised for it.
            try
            {
                vm.Initialize(exception);
            }
            catch
            {
                vm.Dispose();
                throw;
            }

            // 要求する
            var message = new GenericInteractionMessage<object>(vm);
            this.RaiseMessage("MK_ShowErrorNotifier", message);
        }

        #endregion

        /// <summary>
        /// 作業者選択画面表示要求の通知を受けた時
        /// </summary>
        private void OnLoginUserSelectionRequested(object sender, CancelEventArgs e)
        {
            // isStartup is true, so e.Cancel becomes true exactly when the user canceled the
            // selector.
            e.Cancel = this.ShowAuthoritySelectorCore(isStartup: true);
        }

        #region マーカプロッタ向けの編集プロパティ

        /// <summary>
        /// UndoCommand。
        /// </summary>
        public ICommand UndoCommand =>
            this.CreateRelayCommand(ref this._undoCommand, execute: p => this.Undo(), canExecute: p => this.CanUndo());

        /// <summary>
        /// RedoCommand。
        /// </summary>
        public ICommand RedoCommand =>
            this.CreateRelayCommand(ref this._redoCommand, execute: p => this.Redo(), canExecute: p => this.CanRedo());

        /// <summary>
        /// RemoveCommand。
        /// </summary>
        public ICommand RemoveCommand =>
            this.CreateRelayCommand(ref this._removeCommand, execute: p => this.Remove(), canExecute: p => this.CanRemove());

        /// <summary>
        /// CutCommand。
        /// </summary>
        public ICommand CutCommand =>
            this.CreateRelayCommand(ref this._cutCommand, execute: p => this.Cut(), canExecute: p => this.CanCut());

        /// <summary>
        /// CopyCommand。
        /// </summary>
        public ICommand CopyCommand =>
            this.CreateRelayCommand(ref this._copyCommand, execute: p => this.Copy(), canExecute: p => this.CanCopy());

        /// <summary>
        /// PasteCommand。
        /// </summary>
        public ICommand PasteCommand =>
            this.CreateRelayCommand(ref this._pasteCommand, execute: p => this.Paste(), canExecute: p => this.CanPaste());

        /// <summary>
        /// DebugCommand(デバッグ用)
        /// </summary>
        public ICommand DebugCommand =>
            this.CreateRelayCommand(ref this._debugCommand, execute: p =>
            {
                // nop.
            });

        /// <summary>
        /// Each edit command is disabled while the application menu is open or when the current
        /// page is not a file-editor page. Otherwise the page decides.
        /// </summary>
        private bool CanUndo()
        {
            if (this.IsOpenAppMenuResolved()) { return false; }
            var page = this.GetFileEditorPageResolved();
            return page?.CanUndo() ?? false;
        }

        private void Undo()
        {
            // Each execute method checks its can-execute condition again, so an invocation while
            // the command's enabled state is stale does nothing.
            if (!this.CanUndo()) { return; }
            var page = this.GetFileEditorPageResolved();
            page?.Undo();
        }

        private bool CanRedo()
        {
            if (this.IsOpenAppMenuResolved()) { return false; }
            var page = this.GetFileEditorPageResolved();
            return page?.CanRedo() ?? false;
        }

        private void Redo()
        {
            if (!this.CanRedo()) { return; }
            var page = this.GetFileEditorPageResolved();
            page?.Redo();
        }

        private bool CanRemove()
        {
            if (this.IsOpenAppMenuResolved()) { return false; }
            var page = this.GetFileEditorPageResolved();
            return page?.CanRemoveSelectedItems() ?? false;
        }

        private void Remove()
        {
            if (!this.CanRemove()) { return; }
            var page = this.GetFileEditorPageResolved();
            page?.RemoveSelectedItems();
        }

        private bool CanCut()
        {
            if (this.IsOpenAppMenuResolved()) { return false; }
            var page = this.GetFileEditorPageResolved();
            return page?.CanCutSelectedItems() ?? false;
        }

        private void Cut()
        {
            if (!this.CanCut()) { return; }
            var page = this.GetFileEditorPageResolved();
            page?.CutSelectedItems();
        }

        private bool CanCopy()
        {
            if (this.IsOpenAppMenuResolved()) { return false; }
            var page = this.GetFileEditorPageResolved();
            return page?.CanCopySelectedItems() ?? false;
        }

        private void Copy()
        {
            if (!this.CanCopy()) { return; }
            var page = this.GetFileEditorPageResolved();
            page?.CopySelectedItems();
        }

        private bool CanPaste()
        {
            if (this.IsOpenAppMenuResolved()) { return false; }
            var page = this.GetFileEditorPageResolved();
            return page?.CanPasteSelectedItems() ?? false;
        }

        private void Paste()
        {
            if (!this.CanPaste()) { return; }
            var page = this.GetFileEditorPageResolved();
            page?.PasteSelectedItems();
        }

        /// <summary>
        /// アプリケーションメニューが開いているかどうかを解決する。
        /// </summary>
        /// <returns></returns>
        private bool IsOpenAppMenuResolved()
        {
            // A missing navigator counts as the menu being closed.
            return this.PageNavigator?.IsOpenAppMenu ?? false;
        }

        /// <summary>
        /// ページが<see cref="FileEditorPageViewModel"/>かどうかを解決する。
        /// </summary>
        private FileEditorPageViewModel GetFileEditorPageResolved()
        {
            // Returns null for any other page type or when there is no navigator. That null makes
            // every Can* method return false.
            return this.PageNavigator?.CurrentPage as FileEditorPageViewModel;
        }

        /// <summary>
        /// 作業者.編集状態
        /// </summary>
        private bool isEditAsAdmin;

        /// <summary>
        /// 製造元側サービスマン操作向けの操作を選択されたことの有無
        /// </summary>
        private bool _isManufactureMode;

        /// <summary>
        /// サービスSE保守向けのモード選択が為された状態であることを獲得する
        /// </summary>
        private bool _isServiceMode;

        /// <summary>
        /// 開発向けのモード選択が為された状態であることを獲得する
        /// </summary>
        private bool _isDevelopmentMode;

        /// <summary>
        /// 接続先ホストの変更処理中であることの有無
        /// </summary>
        private bool isHostChanging;

        /// <summary>
        /// Backing field of <see cref="ModifiedMark"/>.
        /// </summary>
        private string modifiedMark = string.Empty;

        /// <summary>
        /// These cache fields are passed by ref to CreateRelayCommand for the edit and debug
        /// commands.
        /// </summary>
        private ICommand _undoCommand;
        private ICommand _redoCommand;
        private ICommand _removeCommand;
        private ICommand _cutCommand;
        private ICommand _copyCommand;
        private ICommand _pasteCommand;
        private ICommand _debugCommand;
        #endregion
    }
}
