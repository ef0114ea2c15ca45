/*
 * Runs the marking quality check screen: it starts a test marking, starts a guide view or pointer,
 * captures a work displacement and measures marking time, all against the current marking file and
 * the selected host. UpdateCommandParameter rebuilds two command parameter objects from the
 * current file and host. The test-marking parameter and the file's laser setting are kept in step
 * in both directions, with isTestParameterUpdating stopping the echo. Commands come from
 * MarkerOperationCommands, and their Operating and Operated events are hooked through tagged
 * disposables, so hooking again replaces the old handler. The constructor wires file and
 * access-mode listeners, but Initialize must run to attach host listeners and create
 * markingProcess.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using LmCore;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Navi.Commands;
using Navi.Commands.MarkerOperation;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    ///     マーキング品質確認画面用ViewModel
    /// </summary>
    public class MarkingQualityCheckerViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// Created on first read of CloseCommand and reused afterwards.
        /// </summary>
        private ICommand closeCommand;
        /// <summary>
        /// True while a value is being copied between TestMarkingCommandParameter and the file's
        /// laser setting. The property-change events raised by that copy are then ignored instead
        /// of starting another copy in the opposite direction.
        /// </summary>
        private bool isTestParameterUpdating;
        private bool isTestMarking;
        private bool isGuideView;
        private bool visible;
        private bool isEnabled;
        private bool allowFetchWorkDisplacement;
        private bool allowIsFetchAtTestMarking;
        private bool allowGuidePoninter;
        private bool allowGuideLaser;
        private bool isReadOnly;
        /// <summary>
        /// Fixed at construction. It seeds GuideViewCommandParameter.IsGuideConfigRunForever only
        /// when UpdateCommandParameter finds no earlier guide parameter to copy the flag from.
        /// </summary>
        private readonly bool ignoreGuideTimeout;
        /// <summary>
        /// Created in Initialize. It is fed host status refreshes and started after the test
        /// marking command has run, and it calls back into MarkingCompleteProcessing or
        /// MarkingErrorProcessing.
        /// </summary>
        private TestMarkingProcessingWaiter markingProcess;
        private ICommand measureMarkingTimeCommand;
        public event CancelEventHandler WindowCloseRequest;
        private ICommand startTestMarkingCommand;
        /// <summary>
        /// Lazily built command that StartTestMarkingCommand delegates to. Its Operating and
        /// Operated handlers are attached when it is built.
        /// </summary>
        private ICommand internalStartTestMarkingCommand;
        public ICommand startGuideViewCommand;
        public ICommand innerStartGuideViewCommand;
        public ICommand captureWorkDisplacementCommand;
        public ICommand refreshWorkDisplacementCommand;
        /// <summary>
        /// Work displacement in micrometres, or null when nothing is recorded. It is written by the
        /// fetch command callbacks and cleared by RefreshWorkDisplacement.
        /// </summary>
        private int? innerWorkDisplacement;

        /// <summary>
        /// Delegates with ignoreGuideTimeout set to false, so the guide view keeps its normal
        /// timeout unless an earlier parameter says otherwise.
        /// </summary>
        public MarkingQualityCheckerViewModel(bool isReadOnly)
            : this(isReadOnly, false)
        {
        }

        /// <summary>
        /// Starts as true and changes only through CanEditTestParameter.
        /// </summary>
        private bool canEditTestParameter = true;

        /// <summary>
        ///     画面が表示されているか否かを決めるプロパティの取得/設定を行います。
        /// </summary>
        /// <remarks>
        ///     <para>デフォルトの値は <c>false</c> です。</para>
        /// </remarks>
        public bool Visible
        {
            get { return this.visible; }
            set
            {
                bool oldValue = this.visible;
                this.visible = value;
                // Only a change from hidden to shown rebuilds the command parameters, so the
                // screen picks up the current file and the host's guide speed when it reappears.
                // Setting true again, or hiding, does nothing, and no change notification is
                // raised for Visible itself.
                if (!oldValue && value)
                {
                    this.UpdateCommandParameter();
                }
            }
        }

        /// <summary>
        ///     画面遷移時に画面を破棄する場合は<c>true</c>、非表示にするだけならば<c>false</c>です。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            // Always true, so the view is destroyed on page navigation rather than merely hidden.
            get { return true; }
        }

        public MarkingQualityCheckerViewModel(bool isReadOnly, bool ignoreGuideTimeout)
        {
            // The manager is read once here and passed to the subscription helpers;
            // UpdateCommandParameter reads it again itself.
            MarkingDataManager dataMgr = CommonFeatures.MarkingDataManager;

            this.IsReadOnly = isReadOnly;
            this.ignoreGuideTimeout = ignoreGuideTimeout;

            // A read-only screen does not listen for current-file switches, so it keeps the
            // parameters built below until it is shown again or the access mode changes.
            if (!isReadOnly)
            {
                // 現在ファイル変更時
                this.SubscribeCurrentFileChanged(dataMgr);
            }
            // Builds the initial TestMarkingCommandParameter and GuideViewCommandParameter before
            // any listener can fire.
            this.UpdateCommandParameter();

            // 認可モード変更時
            string credManagerModeChangedTag = "CredentialManager_ModeChanged";
            // Removing any listener under the same tag first means there is never more than one
            // credential-mode handler per instance.
            this.RemoveTaggedDisposable(credManagerModeChangedTag);
            IDisposable disposable = EventListenerFactory.CreateCredentialManagerModeChangedEventListener(this.CredentialManager_ModeChanged);
            AddTaggedDisposable(credManagerModeChangedTag, disposable);

            IDestinationHost host = SelectedHostHolder.SelectedHost;
            // Access-mode changes are watched here only if a host is already selected. Otherwise
            // OnHostConnected subscribes once a host connects.
            if (null != host)
            {
                // ホストの認可モード変更時
                this.SubscribeCurrentAccessModeChanged(dataMgr);
            }
            // Sets the guide laser and pointer flags from the current function limits.
            this.UpdateVisibilities();
        }

        /// <summary>
        /// データマネージャのカレントファイルが変更になったときのイベントリスナを登録します。
        /// </summary>
        /// <param name="mgr">モニター対象のデータマネージャ。</param>
        private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
        {
            // Each Subscribe helper removes the old listener before adding a new one. Passing null
            // therefore just unsubscribes.
            string tag = "DataManagerCurrentFileChanged";
            this.RemoveTaggedDisposable(tag);
            if (null != mgr)
            {
                IDisposable disposable = EventListenerFactory.CreateCurrentFileChangedEventListener(mgr, this.OnDataManagerCurrentFileChanged);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// 認可モードが変更になったときのイベントリスナを登録します。
        /// </summary>
        /// <param name="mgr">モニター対象のデータマネージャ。</param>
        private void SubscribeCurrentAccessModeChanged(MarkingDataManager mgr)
        {
            // Also called with null from OnHostDisconnected to drop the listener while no host is
            // connected.
            string tag = "MarkingDataManager_CurrentAccessModeChanged";
            this.RemoveTaggedDisposable(tag);
            if (null != mgr)
            {
                IDisposable disposable = EventListenerFactory.CreateCurrentAccessModeChangedEventListener(mgr, this.OnCurrentAccessModeChanged);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        ///     試験マーキング操作可能であるか否かを決めるプロパティの取得/設定を行います。
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            // Cleared when the host disconnects and recomputed on every host status refresh in
            // OnHostStatusRefreshed.
            set { this.SetPropertyValue(value, ref this.isEnabled, "IsEnabled"); }
        }

        /// <summary>
        /// マーキング条件を編集できるか否かを取得/設定します。
        /// </summary>
        public bool CanEditTestParameter
        {
            get { return this.canEditTestParameter; }
            // Only stored and exposed here; nothing in this class reads it to block edits.
            set { this.SetPropertyValue( value, ref this.canEditTestParameter, "CanEditTestParameter" ); }
        }

        /// <summary>
        ///     作業走査量取得ボタンが押下可能か否かを決めるプロパティの取得/設定を行います。
        /// </summary>
        public bool AllowFetchWorkDisplacement
        {
            get { return this.allowFetchWorkDisplacement; }
            // Set by UpdateAllowFetchWorkDisplacement: it is true whenever the file's auto focus
            // type is anything other than Unused.
            private set { this.SetPropertyValue(value, ref this.allowFetchWorkDisplacement, "AllowFetchWorkDisplacement"); }
        }

        /// <summary>
        ///     試験マーキング要求コマンドを取得します。
        /// </summary>
        public ICommand StartTestMarkingCommand
        {
            get
            {
                // The relay re-checks CanStartTestMarking, which also requires a current file,
                // before delegating to the inner command.
                return CreateRelayCommand(ref this.startTestMarkingCommand,
                                          p =>
                                          {
                                              this.StartTestMarking();
                                          }, p => this.CanStartTestMarking());
            }
        }

        /// <summary>
        ///     内部使用の <see cref="StartTestMarkingCommand" /> 実装を取得します。
        /// </summary>
        private ICommand InnerStartTestMarkingCommand
        {
            // Built on first use, so the Operating and Operated handlers are registered lazily.
            get { return this.internalStartTestMarkingCommand ?? (this.internalStartTestMarkingCommand = CreateMarkingCommand()); }
        }

        /// <summary>
        ///     アプリケーションで使用する <see cref="StartTestMarkingCommand" /> を作成します。
        /// </summary>
        /// <returns>生成されたマーキング要求コマンド。</returns>
        private StartTestMarkingCommand CreateMarkingCommand()
        {
            // The command object comes from the MarkerOperationCommands.GetInstance() registry
            // rather than being constructed here.
            StartTestMarkingCommand command = MarkerOperationCommands.GetInstance().GetCommand<StartTestMarkingCommand>();
            // When the command fetches a displacement during marking, the value in micrometres is
            // stored and a WorkDisplacement change is raised.
            command.FetchDisplacementAction = (p) =>
            {
                this.InnerWorkDisplacement = p;
            };
            string operatingTag = "StartTestMarkingCommand_Operating";
            string operatedTag = "StartTestMarkingCommand_Operated";
            // Dropping both tags before re-adding keeps one handler each even if this method runs
            // more than once.
            this.RemoveTaggedDisposable(operatingTag);
            this.RemoveTaggedDisposable(operatedTag);
            this.AddTaggedDisposable(operatingTag, command.SubscribeOperating(this.OnStartTestMarkingCommandOperating));
            this.AddTaggedDisposable(operatedTag, command.SubscribeOperated(this.OnStartTestMarkingCommandOperated));

            return command;
        }

        /// <summary>
        ///     StartTestMarkingCommandが実行される直前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="e">イベントパラメータ。</param>
        /// <seealso cref="CommandBaseExtended{T}" />
        private void OnStartTestMarkingCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Starts as cancelled, so any sender other than StartTestMarkingCommand aborts the
            // run.
            bool cancel = true;
            if (sender is StartTestMarkingCommand)
            {
                // If the event parameter is not itself a MarkingFile, the current file of the data
                // manager is checked instead.
                MarkingFile markingFile = (e.Parameter as MarkingFile) ?? CommonFeatures.MarkingDataManager.GetCurrentFile();

                // Maps the confirmation and rename tokens used by the save and test-marking
                // processes to message keys, so their dialogs appear on this screen.
                MessengerProxy messengerProxy = this.CreateMessengerProxy();
                messengerProxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
                messengerProxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnMarkingQualityChecker");
                messengerProxy.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
                messengerProxy.Register(TestMarkingProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
                TestMarkingProcess process = new TestMarkingProcess(messengerProxy);
                // The command runs only if PreStartTestMarking accepts the file and the host
                // status; a false result cancels it.
                cancel = !process.PreStartTestMarking(markingFile, e.HostStatus);
            }

            e.Cancel = cancel;
        }

        /// <summary>
        ///     試験マーキング要求コマンドの実行が終了した後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="e">イベントパラメータ。</param>
        /// <seealso cref="CommandBaseExtended{T}" />
        private void OnStartTestMarkingCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            // After the command runs, the waiter is started with the current host status so it can
            // detect completion or error. Nothing happens if Initialize has not created the waiter
            // yet.
            IControlHost ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (null != ctrlHost)
            {
                this.markingProcess?.StartMarking(ctrlHost.Status);
            }
        }

        /// <summary>
        ///     テストマーキングを開始します。
        /// </summary>
        private void StartTestMarking()
        {
            // Checked again here because Execute can be reached without the relay's CanExecute
            // gate.
            if (!this.CanStartTestMarking())
            {
                return;
            }

            // Fetching only happens when auto focus is in use and the user ticked
            // fetch-at-marking. For example, AllowFetchWorkDisplacement true with
            // IsFetchAtTestMarking false passes false.
            bool doesFetchWorkDisplacement = this.AllowFetchWorkDisplacement && this.IsFetchAtTestMarking;
            // When no displacement is recorded, 0 is sent in its place.
            int innerWorkDisplacement = this.InnerWorkDisplacement ?? 0;
            // The MarkingFile slot is null; OnStartTestMarkingCommandOperating then falls back to
            // the current file if the event parameter is not a MarkingFile.
            this.InnerStartTestMarkingCommand.Execute(new Tuple<MarkingFile, bool, int>(null, doesFetchWorkDisplacement, innerWorkDisplacement));
        }

        /// <summary>
        ///     テストマーキングを開始できるか否かを取得します。
        /// </summary>
        /// <returns>テストマーキングを開始できる場合は <c>true</c>、それ以外は <c>false</c> 。</returns>
        private bool CanStartTestMarking()
        {
            // The inner command's own check comes first; building it here also registers its
            // handlers.
            if (!this.InnerStartTestMarkingCommand.CanExecute(null))
            {
                return false;
            }

            // A test marking also needs a current marking file.
            MarkingFile markingFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
            return null != markingFile;
        }

        /// <summary>
        ///     ガイドパイロット開始要求コマンドを取得する。
        /// </summary>
        public ICommand StartGuideViewCommand
        {
            get
            {
                // The relay's execute path re-checks CanStartGuideView before delegating.
                return CreateRelayCommand(ref this.startGuideViewCommand,
                                          p =>
                                          {
                                              this.StartGuideView();
                                          }, p => this.CanStartGuideView());
            }
        }

        /// <summary>
        ///     内部使用の <see cref="StartGuideViewCommand" /> 実装を取得します。
        /// </summary>
        public ICommand InnerStartGuideViewCommand
        {
            // Built on first use, which attaches the Operating handler.
            get { return this.innerStartGuideViewCommand ?? (this.innerStartGuideViewCommand = this.CreateStartGuideViewCommand()); }
        }

        /// <summary>
        ///     アプリケーションで使用する <see cref="StartGuideViewCommand" /> を作成します。
        /// </summary>
        /// <returns>生成されたベクトルガイドパイロット開始要求コマンド。</returns>
        private StartGuideViewCommand CreateStartGuideViewCommand()
        {
            // Only the Operating event is hooked for the guide view; no Operated handler is
            // registered.
            StartGuideViewCommand command = MarkerOperationCommands.GetInstance().GetCommand<StartGuideViewCommand>();
            string operatingTag = "StartGuideViewCommand_Operating";
            this.RemoveTaggedDisposable(operatingTag);
            this.AddTaggedDisposable(operatingTag, command.SubscribeOperating(this.OnStartGuideViewCommandOperating));

            return command;
        }

        /// <summary>
        ///     StartGuideViewCommandが実行される直前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="e">イベントパラメータ。</param>
        /// <seealso cref="CommandBaseExtended{T}" />
        private void OnStartGuideViewCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // The run is cancelled unless the sender is StartGuideViewCommand and the parameter is
            // the (GuideViewCommandParameter, int) tuple that StartGuideView builds.
            Tuple<GuideViewCommandParameter, int> param;
            if (!(sender is StartGuideViewCommand) || (param = e.Parameter as Tuple<GuideViewCommandParameter, int>) == null)
            {
                e.Cancel = true;
                return;
            }

            // Routes save, rename and camera-connection confirmations to dialogs on this screen.
            MessengerProxy messengerProxy = this.CreateMessengerProxy();
            messengerProxy.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
            messengerProxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
            messengerProxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnMarkingQualityChecker");
            messengerProxy.Register(CameraConnectionProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
            GuideViewProcess process = new GuideViewProcess(messengerProxy);
            // The guide view starts only if PreStartGuideView accepts the guide parameter; the
            // displacement in Item2 is not checked here.
            e.Cancel = !process.PreStartGuideView(param.Item1);
        }

        /// <summary>
        ///     ベクトルガイドパイロット開始要求を開始します。
        /// </summary>
        private void StartGuideView()
        {
            // Re-checked because Execute may be reached without the relay's CanExecute gate.
            if (!this.CanStartGuideView())
            {
                return;
            }

            // A missing displacement is sent as 0 together with the current guide parameter built
            // by UpdateCommandParameter.
            int innerWorkDisplacement = this.InnerWorkDisplacement ?? 0;
            this.InnerStartGuideViewCommand.Execute(new Tuple<GuideViewCommandParameter, int>(this.GuideViewCommandParameter, innerWorkDisplacement));
        }

        /// <summary>
        ///     ベクトルガイドパイロット開始要求を開始できるか否かを取得します。
        /// </summary>
        /// <returns>ベクトルガイドパイロット開始要求を開始できる場合は <c>true</c>、それ以外は <c>false</c> 。</returns>
        private bool CanStartGuideView()
        {
            // Unlike test marking, this check does not require a current file.
            return this.InnerStartGuideViewCommand.CanExecute(null);
        }

        /// <summary>
        ///     テストマーキング停止要求コマンドを取得します。
        /// </summary>
        public ICommand StopTestMarkingCommand
        {
            // Looked up from the registry on every read; this class attaches no handlers to the
            // stop commands.
            get { return MarkerOperationCommands.GetInstance().GetCommand<StopTestMarkingCommand>(); }
        }

        /// <summary>
        ///     ベクトルガイドパイロット停止要求コマンドを取得する。
        /// </summary>
        public ICommand StopGuideViewCommand
        {
            get { return MarkerOperationCommands.GetInstance().GetCommand<StopGuideViewCommand>(); }
        }

        /// <summary>
        ///     ガイドパイロット/ポインタ照射開始コマンドを取得する。
        /// </summary>
        public ICommand StartGuidePointerCommand
        {
            // The pointer start and stop commands are passed through unchanged; AllowGuidePoninter
            // is the view's flag for whether they apply.
            get { return MarkerOperationCommands.GetInstance().GetCommand<StartGuidePointerCommand>(); }
        }

        /// <summary>
        ///     ガイドパイロット/ポインタ照射停止コマンドを取得する。
        /// </summary>
        public ICommand StopGuidePointerCommand
        {
            get { return MarkerOperationCommands.GetInstance().GetCommand<StopGuidePointerCommand>(); }
        }

        /// <summary>
        ///     マーキング時間計測を要求するコマンドを取得します。
        /// </summary>
        public ICommand MeasureMarkingTimeCommand
        {
            get
            {
                // Created once through the registry with this class's execute and can-execute
                // delegates.
                return this.measureMarkingTimeCommand ?? (this.measureMarkingTimeCommand = MarkerOperationCommands.GetInstance().CreateCommand<MeasureMarkingTimeCommand>(p =>
                {
                    this.MeasureMarkingTime();
                }, _ => this.CanMeasureMarkingTime()));
            }
        }

        /// <summary>
        ///     ポインタ照射ボタンが押下可能であるか否かを決めるプロパティの取得/設定を行います。
        /// </summary>
        public bool AllowGuidePoninter
        {
            // Set from FunctionLimitChecker in UpdateVisibilities; the view binds to it under this
            // exact name.
            get { return this.allowGuidePoninter; }
            private set { this.SetPropertyValue(value, ref this.allowGuidePoninter, "AllowGuidePoninter"); }
        }

        /// <summary>
        ///     画面終了要求コマンドを取得する。
        /// </summary>
        public ICommand CloseCommand
        {
            // The command's action raises WindowCloseRequest through CloseView.
            get { return this.closeCommand ?? (this.closeCommand = new OperatingDialogCloseCommand(p => this.CloseView())); }
        }

        /// <summary>
        ///     マーキング中テスト関連ウィジェットのコマンドパラメーターを取得/設定します。
        /// </summary>
        public TestMarkingCommandParameter TestMarkingCommandParameter
        {
            // Kept in the base class's child storage by name. It is replaced only by
            // UpdateCommandParameter.
            get { return this.GetChildren<TestMarkingCommandParameter>("TestMarkingCommandParameter"); }
            private set { this.SetChildren(value, "TestMarkingCommandParameter", true); }
        }

        /// <summary>
        ///     ベクトルガイドパイロット開始要求コマンドのパラメーターを取得/設定します。
        /// </summary>
        public GuideViewCommandParameter GuideViewCommandParameter
        {
            // Replaced by UpdateCommandParameter, which carries the GuideViewMode and
            // IsGuideConfigRunForever of the previous instance over to the new one.
            get { return this.GetChildren<GuideViewCommandParameter>("GuideViewCommandParameter"); }
            private set { this.SetChildren(value, "GuideViewCommandParameter", true); }
        }

        /// <summary>
        ///     レーザー光ガイドパイロット照射ボタンが押下可能であるか否かを決めるプロパティの取得/設定を行います。
        /// </summary>
        public bool AllowGuideLaser
        {
            // Set in UpdateVisibilities from the guide-laser function limit.
            get { return this.allowGuideLaser; }
            private set { this.SetPropertyValue(value, ref this.allowGuideLaser, "AllowGuideLaser"); }
        }

        /// <summary>
        ///     マーキングが実施中であるか否かを決めるプロパティの取得/設定を行います。
        /// </summary>
        public bool IsTestMarking
        {
            get { return this.isTestMarking; }
            // Has a public setter and raises change notification; this class never assigns it.
            set { this.SetPropertyValue(value, ref this.isTestMarking, "IsTestMarking"); }
        }

        /// <summary>
        ///     ガイド表示が実施中であるか否かを決めるプロパティの取得/設定を行います。
        /// </summary>
        public bool IsGuideView
        {
            get { return this.isGuideView; }
            set { this.SetPropertyValue(value, ref this.isGuideView, "IsGuideView"); }
        }

        /// <summary>
        ///     読み取り専用であるか否かを示す値を取得/設定します。
        /// </summary>
        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            // Set once by the constructor and copied into each new TestMarkingCommandParameter.
            set { this.SetPropertyValue(value, ref this.isReadOnly, "IsReadOnly"); }
        }

        /// <summary>
        ///     作業走査量取得要求コマンドを取得します。
        /// </summary>
        public ICommand CaptureWorkDisplacementCommand
        {
            // Built on first read, which hooks the Operated handler that records the fetched
            // displacement.
            get { return this.captureWorkDisplacementCommand ?? (this.captureWorkDisplacementCommand = this.CreateFetchWorkDisplacementCommand()); }
        }

        /// <summary>
        ///     アプリで使用する <see cref="CaptureWorkDisplacementCommand" /> を作成します。
        /// </summary>
        /// <returns>生成された走査量取得要求コマンド。</returns>
        private FetchWorkDisplacementCommand CreateFetchWorkDisplacementCommand()
        {
            FetchWorkDisplacementCommand command = MarkerOperationCommands.GetInstance().GetCommand<FetchWorkDisplacementCommand>();
            string operatingTag = "FetchWorkDisplacementCommand_Operating";
            this.RemoveTaggedDisposable(operatingTag);
            // Once the fetch has run, OnFetchWorkDisplacementCommandOperated copies the command's
            // Displacement into InnerWorkDisplacement.
            this.AddTaggedDisposable(operatingTag, command.SubscribeOperated(this.OnFetchWorkDisplacementCommandOperated));

            return command;
        }

        /// <summary>
        /// コマンド実行された後に、作業走査量を記録する。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="e">イベントパラメータ。</param>
        private void OnFetchWorkDisplacementCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            // Events from any other sender are ignored.
            if (!(sender is FetchWorkDisplacementCommand cmd))
            {
                return;
            }
            // This also raises a WorkDisplacement change, so the millimetre display updates.
            this.InnerWorkDisplacement = cmd.Displacement;
        }

        /// <summary>
        ///     作業走査量記録リフレッシュ要求コマンドを取得します。
        /// </summary>
        public ICommand RefreshedWorkDisplacementCommand
        {
            get
            {
                // Always executable; running it clears the recorded displacement.
                return this.refreshWorkDisplacementCommand ?? (this.refreshWorkDisplacementCommand = MarkerOperationCommands.GetInstance().CreateCommand<RefreshWorkDisplacementCommand>(p =>
                {
                    this.RefreshWorkDisplacement();
                }, _ => true));
            }
        }

        /// <summary>
        ///     テストマーキング時に作業走査量取得するかどうかを取得する。
        /// </summary>
        public bool IsFetchAtTestMarking
        {
            // Written by the view and read only in StartTestMarking and MarkingCompleteProcessing.
            // It raises no change notification.
            private get;
            set;
        }

        /// <summary>
        ///     テストマーキング時に作業走査量を取得処理使用かどうかを取得する。
        /// </summary>
        public bool AllowIsFetchAtTestMarking
        {
            // Takes the same value as AllowFetchWorkDisplacement; both are set together from the
            // auto focus type.
            get { return this.allowIsFetchAtTestMarking; }
            private set { this.SetPropertyValue(value, ref this.allowIsFetchAtTestMarking, "AllowIsFetchAtTestMarking"); }
        }

        /// <summary>
        ///     作業走査量［単位：mm］を取得する。
        /// </summary>
        public double? WorkDisplacement
        {
            // Converts the stored micrometres to millimetres. For example, 1500 gives 1.5, and
            // null stays null.
            get
            {
                int? innerValue = this.InnerWorkDisplacement;
                if (innerValue.HasValue)
                {
                    const double umTommRatio = 0.001;
                    return innerValue.Value * umTommRatio;
                }
                return null;
            }
        }

        /// <summary>
        ///     内部作業走査量［単位：μm］を取得する。
        /// </summary>
        public int? InnerWorkDisplacement
        {
            get { return this.innerWorkDisplacement; }
            // Raises a change for WorkDisplacement rather than for this property, and does so even
            // when the value is unchanged.
            set
            {
                this.innerWorkDisplacement = value;
                this.RaisePropertyChanged("WorkDisplacement");
            }
        }

        /// <summary>
        ///     現在選択されているマーキングデータに関するコマンドパラメーターを更新します。
        /// </summary>
        private void UpdateCommandParameter()
        {
            // With no control host selected, the guide speed and Z values stay at 0.
            IControlHost ctrlHost = SelectedHostHolder.SelectedControlHost;
            int currentGuideSpeed = 0;
            int currentGuideZ_henni = 0;
            if (null != ctrlHost)
            {
                ctrlHost.GetGuideScanSpeed(out currentGuideSpeed, out currentGuideZ_henni);
            }

            MarkingDataManager dataMgr = CommonFeatures.MarkingDataManager;

            // IsReadOnly, the operator-edit flag and the parent file are captured at this moment,
            // so a later change to any of them needs another rebuild.
            TestMarkingCommandParameter newTestMarkingCommandParameter = new TestMarkingCommandParameter
                                                                         {
                                                                             IsReadOnly = this.IsReadOnly,
                                                                             IsOperatorEdit = CommonFeatures.MarkingDataManager.IsEditAsOperator,
                                                                             ParentFile = dataMgr.GetCurrentFile()
                                                                         };
            TestMarkingCommandParameter testMarkingCommandParameter = newTestMarkingCommandParameter;
            try
            {
                // The listener is attached before LoadFromLaserSetting runs. Because the new
                // object is not yet TestMarkingCommandParameter, the changes raised while loading
                // fail the identity check in OnCommandParameterPropertyChanged and are not written
                // back.
                this.SubscribeCommandParameterPropertyChangedEvent(testMarkingCommandParameter);
                this.SubscribeCurrentFilePropertyChanged(dataMgr);
                // When there is no current file, the laser setting passed in is null.
                testMarkingCommandParameter.LoadFromLaserSetting(GetRelatedLaserSetting(testMarkingCommandParameter.ParentFile));
            }
            catch
            {
                // If subscribing or loading throws, the new parameter is disposed before the
                // exception propagates.
                testMarkingCommandParameter.Dispose();
                throw;
            }

            // ParentFile is read again from the manager. IsGuideConfigRunForever starts from
            // ignoreGuideTimeout.
            GuideViewCommandParameter newGuideViewCommandParameter = new GuideViewCommandParameter
                                                                     {
                                                                         GuideScanSpeed = currentGuideSpeed,
                                                                         Z_henni = currentGuideZ_henni,
                                                                         ParentFile = CommonFeatures.MarkingDataManager.GetCurrentFile(),
                                                                         IsGuideConfigRunForever = ignoreGuideTimeout,
                                                                     };
            GuideViewCommandParameter guideViewCommandParameter = newGuideViewCommandParameter;
            try
            {
                // When an earlier guide parameter exists, its mode and run-forever flag override
                // the fresh values, so the user's choices survive a rebuild and ignoreGuideTimeout
                // no longer applies.
                var oldValue = this.GuideViewCommandParameter;
                if( null != oldValue )
                {
                    guideViewCommandParameter.GuideViewMode = oldValue.GuideViewMode;
                    guideViewCommandParameter.IsGuideConfigRunForever = oldValue.IsGuideConfigRunForever;
                }
            }
            catch
            {
                guideViewCommandParameter.Dispose();
                throw;
            }

            // Both parameters are published only after both have been built. The guide parameter
            // is set first, then the test-marking one, which also makes the test-marking
            // parameter's listener live for user edits.
            this.GuideViewCommandParameter = guideViewCommandParameter;
            this.TestMarkingCommandParameter = testMarkingCommandParameter;
        }

        /// <summary>
        ///     ダイアログを閉じます。
        /// </summary>
        private void CloseView()
        {
            // Raises WindowCloseRequest with fresh event arguments; the Cancel value is not read
            // afterwards.
            this.OnWindowCloseRequest(this, new CancelEventArgs());
        }

        private void OnWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>
        /// 現在編集対象のマーキングファイルが切り替わった時の処理を行います。
        /// </summary>
        /// <param name="sender">
        /// イベントの発行元オブジェクト。
        /// </param>
        /// <param name="e">
        /// イベントデータ。
        /// </param>
        private void OnDataManagerCurrentFileChanged(object sender, FileChangedEventArgs e)
        {
            // Rebuilds both parameters for the newly selected file.
            this.UpdateCommandParameter();

            // If the manager or its current file is null, the setting is null and the fetch flags
            // keep their old values.
            GeneralSetting generalSetting = CommonFeatures.MarkingDataManager?.GetCurrentFile()?.General;
            this.UpdateAllowFetchWorkDisplacement(generalSetting);
        }

        /// <summary>
        /// 初期化処理。
        /// </summary>
        internal void Initialize()
        {
            // Host connect and disconnect listeners are attached only here, so a screen that is
            // never initialized ignores host changes.
            this.SubscribeHostDisconnected(this.OnHostDisconnected);
            this.SubscribeHostConnected(this.OnHostConnected);

            // The visibility flags are refreshed only when a host is already selected.
            if (null != SelectedHostHolder.SelectedHost)
            {
                this.UpdateVisibilities();
            }

            // Status refreshes drive IsEnabled and the waiter; they are watched only for a control
            // host.
            IControlHost ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (null != ctrlHost)
            {
                this.SubscribeHostStatusRefreshed( ctrlHost );
            }

            // The waiter's callbacks send a finished test marking to the result dialog and clear
            // the displacement on error.
            this.markingProcess = new TestMarkingProcessingWaiter()
                                  {
                                      CompleteProcessing = (h) =>
                                      {
                                          this.MarkingCompleteProcessing(h);
                                      },
                                      ErrorProcessing = () =>
                                      {
                                          this.MarkingErrorProcessing();
                                      },
                                  };

            // Sets the initial fetch flags from the current file's general setting, if there is
            // one.
            GeneralSetting generalSetting = CommonFeatures.MarkingDataManager?.GetCurrentFile()?.General;
            this.UpdateAllowFetchWorkDisplacement(generalSetting);
        }

        /// <summary>
        ///     テストマーキング処理が正常に完了した場合の処理を行います。
        /// </summary>
        private void MarkingCompleteProcessing(IControlHost ctrlHost)
        {
            // With no host, the method returns before the displacement is cleared.
            if (null == ctrlHost)
            {
                return;
            }
            // Read before RefreshWorkDisplacement clears the value. For example, a displacement
            // fetched during the marking makes this true even when IsFetchAtTestMarking is false.
            bool fetchWorkDisplacement = this.IsFetchAtTestMarking || this.InnerWorkDisplacement.HasValue;

            this.RefreshWorkDisplacement();
            
            // The result dialog is shown only while the app config's IsTestDialogOpen flag is set.
            BasicAppConfig config = BasicAppConfigHelper.GetInstance().GetCurrent();
            if (null == config || !config.IsTestDialogOpen)
            {
                return;
            }

            // Returns without a dialog if the host reports no test marking result.
            TestMarkingResult result = ctrlHost.GetTestMarkingResult();
            if (null == result)
            {
                return;
            }

            TestMarkingResultViewModel vm;
            // The view model is disposed when the using block ends, after the message has been
            // raised.
            using (vm = new TestMarkingResultViewModel(result, fetchWorkDisplacement)) 
            {
                GeneralSetting generalSetting = CommonFeatures.MarkingDataManager?.GetCurrentFile()?.General;
                vm.Initialize(generalSetting);

                // Choosing not to show the dialog again writes a clone of the config with
                // IsTestDialogOpen cleared, and sets it as current instead of changing the config
                // instance read above.
                vm.ApplyDoNotShowAgainAction = () =>
                {
                    using (BasicAppConfig clone = config.CreateClone<BasicAppConfig>())
                    {
                        if (null != clone)
                        {
                            clone.IsTestDialogOpen = false;
                            BasicAppConfigHelper.GetInstance().SetCurrent(clone);
                        }
                    }
                };
                // The dialog is shown by raising the message with this key; the view model travels
                // as its content.
                GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(vm);
                this.RaiseMessage("MK_ShowTestMarkingResult", message);
            }
        }

        /// <summary>
        ///     テストマーキング処理でエラーが発生した場合の処理を行います。
        /// </summary>
        private void MarkingErrorProcessing()
        {
            // After a failed marking only the recorded displacement is cleared; no dialog is
            // shown.
            this.RefreshWorkDisplacement();
        }

        /// <summary>
        /// ホストのステータスが更新されたときのイベントリスナを登録します。
        /// </summary>
        /// <param name="ctrlHost">モニター対象のホスト。</param>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            // Keyed by tag, so a host switch replaces the previous host's listener rather than
            // adding to it.
            string tag = "IControlHost_HostStatusRefreshed";
            this.RemoveTaggedDisposable(tag);
            if (null != ctrlHost)
            {
                IDisposable disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(tag, disposable);
            }
        }
        /// <summary>
        ///     ホストから切断されたときの処理を行います。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="e">イベントパラメータ。</param>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // いったんボタンを押せなくする。
            this.SubscribeHostStatusRefreshed(null);
            // Passing null removes the access-mode listener; OnHostConnected attaches it again.
            this.SubscribeCurrentAccessModeChanged(null);
            // Buttons stay disabled until the next status refresh recomputes IsEnabled.
            this.IsEnabled = false;
        }

        /// <summary>
        ///     ホストに接続されたときの処理を行います。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="e">イベントパラメータ。</param>
        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            // A connect event without a host only refreshes the visibility flags.
            IDestinationHost newHost = e.NewHost;
            if (null != newHost)
            {
                MarkingDataManager dataMgr = CommonFeatures.MarkingDataManager;

                this.SubscribeCurrentAccessModeChanged(dataMgr);

                // Status listening is attached only when the new host is a control host.
                if (newHost is IControlHost ctrlHost)
                {
                    this.SubscribeHostStatusRefreshed( ctrlHost );
                }
            }

            // Function limits may differ per host, so the guide flags are reread.
            this.UpdateVisibilities();
        }

        /// <summary>
        ///     ホストステータスが変更されたときの処理を行います。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="e">イベントパラメータ。</param>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // Operations are enabled only when marker data can be edited and both command
            // parameters exist with a parent file. For example, with no current file the
            // ParentFile checks fail and IsEnabled becomes false.
            this.IsEnabled = CommonFeatures.CanEditMarkerData(false)
                    && null != this.GuideViewCommandParameter
                    && null != this.TestMarkingCommandParameter
                    && null != this.GuideViewCommandParameter.ParentFile
                    && null != this.TestMarkingCommandParameter.ParentFile
                ;

            // Forwards the new status so the waiter can tell when a running test marking finishes
            // or fails. This needs Initialize to have created markingProcess.
            this.markingProcess.RefreshStatus(e.NewStatus);
        }

        /// <summary>
        /// 認可モードが変更になったときの処理を行います。
        /// </summary>
        /// <param name="sender">イベントの発行元オブジェクト。</param>
        /// <param name="e">イベントデータ。</param>
        private void CredentialManager_ModeChanged(object sender, EventArgs e)
        {
            // A change of credential mode may change the function limits, so the guide flags are
            // reread.
            this.UpdateVisibilities();
        }

        /// <summary>
        /// 現在編集対象のマーキングファイルの認可モードが変更になったときの処理を行います。
        /// </summary>
        /// <param name="sender">イベントの発行元オブジェクト。</param>
        /// <param name="e">イベントデータ。</param>
        private void OnCurrentAccessModeChanged(object sender, EventArgs e)
        {
            // A rebuild picks up the new operator-edit state in the test-marking parameter.
            this.UpdateCommandParameter();
        }

        private void UpdateVisibilities()
        {
            // Each flag comes straight from whether the current function limits support that key.
            this.AllowGuideLaser = FunctionLimitChecker.Current.IsSupported(LmCore.MarkingData.FunctionLimitKeys.FLK_GUIDELASER);
            this.AllowGuidePoninter = FunctionLimitChecker.Current.IsSupported(LmCore.MarkingData.FunctionLimitKeys.FLK_GUIDEPOINTER);
        }

        private void SubscribeCommandParameterPropertyChangedEvent(MarkingOperationCommandParameter parameter)
        {
            // Under a single tag, so only the newest TestMarkingCommandParameter is watched.
            string tag = "CommandParameterPropertyChanged";
            this.RemoveTaggedDisposable(tag);
            if (null != parameter)
            {
                IDisposable disposable = EventListenerFactory.CreatePropertyChangedEventListener(parameter,
                                                                                                 this.
                                                                                                     OnCommandParameterPropertyChanged,
                                                                                                 true);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        private void SubscribeCurrentFilePropertyChanged(MarkingDataManager mgr)
        {
            // Re-registered on each rebuild; this listener receives changes to the current file's
            // settings, routed by sender type below.
            string tag = "DataManagerCurrentFilePropertyChanged";
            this.RemoveTaggedDisposable(tag);
            if (null != mgr)
            {
                IDisposable disposable =
                    EventListenerFactory.CreateCurrentFilePropertyChangedEventListener(mgr,
                                                                                       this.OnDataManagerCurrentFilePropertyChanged);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        private LaserBaseSetting GetRelatedLaserSetting(MarkingFile file)
        {
            // Returns null for a null file.
            return file?.LaserBaseSetting;
        }

        private void OnDataManagerCurrentFilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A laser setting change is pushed into the test-marking parameter.
            if (sender is LaserBaseSetting setting)
            {
                this.UpdateTestMarkingCommandParameter(setting);
            }

            // A general setting change recomputes the fetch flags. The two checks are independent.
            if (sender is GeneralSetting general)
            {
                this.UpdateAllowFetchWorkDisplacement(general);
            }
        }

        private void UpdateTestMarkingCommandParameter(LaserBaseSetting laserSetting)
        {
            // Skipped while a copy is already running, including the write-back started from
            // OnCommandParameterPropertyChanged.
            if (this.isTestParameterUpdating)
            {
                return;
            }

            TestMarkingCommandParameter commandParam = this.TestMarkingCommandParameter;
            // Nothing is loaded when there is no parameter, or when the changed setting is not the
            // one belonging to the parameter's parent file.
            if (null == laserSetting || null == commandParam ||
                laserSetting != this.GetRelatedLaserSetting(commandParam.ParentFile))
            {
                return;
            }

            try
            {
                // The flag stays set during loading so the parameter's own change events are not
                // written back; finally clears it even if loading throws.
                this.isTestParameterUpdating = true;
                commandParam.LoadFromLaserSetting(laserSetting);
            }
            finally
            {
                this.isTestParameterUpdating = false;
            }
        }

        private void UpdateAllowFetchWorkDisplacement(GeneralSetting setting)
        {
            if (null == setting)
            {
                return;
            }

            this.AllowFetchWorkDisplacement = AutoFocusType.Unused != setting.GetAutoFocus();
            this.AllowIsFetchAtTestMarking = AutoFocusType.Unused != setting.GetAutoFocus();
        }

        private void OnCommandParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // User edits are written back only when no copy is in progress, the sender is the
            // current TestMarkingCommandParameter, and marking data is not being edited elsewhere.
            if (this.isTestParameterUpdating ||
                !(sender is TestMarkingCommandParameter param) ||
                null == this.TestMarkingCommandParameter ||
                param != this.TestMarkingCommandParameter ||
                MarkingDataCondition.GetInstance().IsEditing)
            {
                return;
            }

            // With no parent file or laser setting there is nothing to write to.
            LaserBaseSetting laserSetting = this.GetRelatedLaserSetting(param.ParentFile);
            if (null == laserSetting)
            {
                return;
            }

            try
            {
                // The guard blocks both the reload below and the data manager's property-change
                // callback from starting another copy.
                this.isTestParameterUpdating = true;

                // The change is applied to a clone so that UpdateMarkingData receives a pair of
                // original and new values.
                LaserBaseSetting laserSettingClone = laserSetting.CreateClone<LaserBaseSetting>();
                // Only the property named in the event is copied; other names make no change.
                bool modified = this.SetToLaserSetting(param, laserSettingClone, e.PropertyName);
                if (modified)
                {
                    // Maps the original laser setting to its edited clone, the form
                    // UpdateMarkingData takes.
                    Dictionary<MarkingDataBase, MarkingDataBase> updatedLaserSetting = new Dictionary<MarkingDataBase, MarkingDataBase>
                                                                                       {
                                                                                           {laserSetting, laserSettingClone}
                                                                                       };
                    CommonFeatures.UpdateMarkingData(updatedLaserSetting, true, true, false);
                    // The parameter is then reloaded from the original setting object after the
                    // update.
                    param.LoadFromLaserSetting(laserSetting);
                }
            }
            finally
            {
                this.isTestParameterUpdating = false;
            }
        }

        public bool SetToLaserSetting(TestMarkingCommandParameter parameter, LaserBaseSetting laserSetting,
                                      string propertyName)
        {
            // Handles one property per call and reports whether a value actually changed. For
            // example, "ScanSpeed" with 100 in the setting and 120 in the parameter sets 120 and
            // returns true; equal values return false.
            bool modified = false;

            // Property names are matched with StringHelper.CompareOrdinal; any name not listed
            // leaves the setting untouched and returns false.
            if (StringHelper.CompareOrdinal(propertyName, "LaserPower"))
            {
                if (laserSetting.LaserPower != parameter.LaserPower)
                {
                    laserSetting.LaserPower = parameter.LaserPower;
                    modified = true;
                }
            }
            else if (StringHelper.CompareOrdinal(propertyName, "ScanSpeed"))
            {
                if (laserSetting.ScanSpeed != parameter.ScanSpeed)
                {
                    laserSetting.ScanSpeed = parameter.ScanSpeed;
                    modified = true;
                }
            }
            else if (StringHelper.CompareOrdinal(propertyName, "PulseCycle"))
            {
                // The parameter's PulseCycle is stored in the setting's PulseCycle3.
                if (laserSetting.PulseCycle3 != parameter.PulseCycle)
                {
                    laserSetting.PulseCycle3 = parameter.PulseCycle;
                    modified = true;
                }
            }
            else if (StringHelper.CompareOrdinal(propertyName, "PulseWidth"))
            {
                if (laserSetting.PulseWidth != parameter.PulseWidth)
                {
                    laserSetting.PulseWidth = parameter.PulseWidth;
                    modified = true;
                }
            }

            return modified;
        }

        /// <summary>
        ///     作業走査量表示用の記録をリフレッシュします。
        /// </summary>
        public void RefreshWorkDisplacement()
        {
            // Going through the property raises the WorkDisplacement change, so the display
            // blanks.
            this.InnerWorkDisplacement = null;
        }

        /// <summary>
        ///     マーキング時間計測要求コマンドが使用可能か否かを判定します。
        /// </summary>
        /// <returns>使用可能な場合は <c>true</c> 、それ以外の場合は <c>false</c> 。</returns>
        private bool CanMeasureMarkingTime()
        {
            // Measuring needs only a current file; the host is checked later, when the dialog is
            // built.
            return null != CommonFeatures.MarkingDataManager.GetCurrentFile();
        }

        /// <summary>
        ///     マーキング時間計測要求コマンドの動作。
        /// </summary>
        private void MeasureMarkingTime()
        {
            // Re-checked because the command's action may be reached without CanExecute.
            if (!this.CanMeasureMarkingTime())
            {
                return;
            }

            MarkingFile target = CommonFeatures.MarkingDataManager.GetCurrentFile();
            // Save and rename confirmations raised during the pre-check appear on this screen.
            MessengerProxy messengerProxy = this.CreateMessengerProxy();
            messengerProxy.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
            messengerProxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnMarkingQualityChecker");
            messengerProxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnMarkingQualityChecker");
            MeasureMarkingTimeProcess process = new MeasureMarkingTimeProcess(messengerProxy);
            // PreStartMeasure can stop the measurement, for example when its confirmation is
            // declined; nothing is queued then.
            if (!process.PreStartMeasure(target))
            {
                return;
            }

            // The dialog is queued on the UI dispatcher. The returned operation is kept only in a
            // local and is not awaited.
            DispatcherOperation op = DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                // The host is read again when the queued action runs, so if none is selected by
                // then no dialog is shown.
                IControlHost ctrlHost = SelectedHostHolder.SelectedControlHost;
                if (null != ctrlHost)
                {
                    // The measuring view model is disposed once the message raised for it returns.
                    using (MeasureMarkingTimeViewModel vm = CreateInstance(ctrlHost, target))
                    {
                        var message = new GenericInteractionMessage<object>(vm);
                        this.RaiseMessage("MK_ShowMarkingTimeMeasurementView", message);
                    }
                }
            }));
        }

        private static MeasureMarkingTimeViewModel CreateInstance(IControlHost host, MarkingFile target)
        {
            // Flying settings are captured at creation; the file's own settings override the
            // common ones through OverridingFlyingSetting.
            RootFile root = CommonFeatures.MarkingDataManager.MyRoot;
            CommonFlyingSetting commonFlyingSetting = root?.FlyingSetting;
            FlyingSetting flyingSetting = target?.FlyingSetting;

            // If setup throws before the instance is returned, the catch below disposes it.
            MeasureMarkingTimeViewModel vm = new MeasureMarkingTimeViewModel();
            try
            {
                vm.Initialize();
                // Measurement runs only when the dialog calls StartMeasurement, using the settings
                // captured above.
                vm.StartMeasurement = () =>
                {
                    try
                    {
                        // Without common flying settings the measurement uses no flying mode, the
                        // first-received direction and a delay distance of 0.
                        FlyingModeOptions mode = FlyingModeOptions.None;
                        FlyingDirectionOptions dir = FlyingDirectionOptions.FirstReceived;
                        int distance = 0;
                        if (null != commonFlyingSetting)
                        {
                            mode = OverridingFlyingSetting.GetMode(commonFlyingSetting, flyingSetting);
                            dir = OverridingFlyingSetting.GetDirection(commonFlyingSetting, flyingSetting);
                            distance = OverridingFlyingSetting.GetDelayDistance(commonFlyingSetting, flyingSetting);
                        }

                        // The measurement is always requested as a test marking.
                        bool isTestMarking = true;
                        host.MeasureMarkingTime(target, isTestMarking, mode, dir, distance);
                        // Records the host's docked status number right after the request, for the
                        // dialog's status checks.
                        vm.CheckingHostStatusDockedNumber = host.GetHostStatusDockedNumber();
                    }
                    catch (Exception ex)
                    {
                        // A failure during measurement is stored in MeasurementResult rather than
                        // thrown to the dialog.
                        vm.MeasurementResult = ex;
                    }
                };
                // The time calculation parameters come from the same settings as the measurement.
                vm.CalcParameter = CreateFlyingMarkingTimeCalcParam(commonFlyingSetting, flyingSetting);
            }
            catch
            {
                vm.Dispose();
                throw;
            }

            return vm;
        }

        private static FlyingMarkingTimeCalculationParameter CreateFlyingMarkingTimeCalcParam(CommonFlyingSetting commonFlyingSetting, FlyingSetting flyingSetting)
        {
            // Defaults used when there are no common flying settings or the trigger is not
            // equal-interval: false, 0 and 0.
            bool isEqualInterval = false;
            int markingInterval = 0;
            int lineSpeed = 0;
            if (null != commonFlyingSetting)
            {
                FlyingTriggerOptions trigger = OverridingFlyingSetting.GetTrigger(commonFlyingSetting, flyingSetting);
                // Only the equal-interval trigger fills in the marking interval and line speed;
                // every other trigger keeps the defaults.
                if (FlyingTriggerOptions.EQUAL_INTERVAL == trigger)
                {
                    isEqualInterval = true;
                    markingInterval = OverridingFlyingSetting.GetMarkingInterval(commonFlyingSetting, flyingSetting);
                    lineSpeed = OverridingFlyingSetting.GetLineSpeed(commonFlyingSetting, flyingSetting);
                }
            }

            // Built from the locals, so a missing common setting yields an all-default parameter.
            FlyingMarkingTimeCalculationParameter newValue = new FlyingMarkingTimeCalculationParameter()
            {
                IsEqualInterval = isEqualInterval,
                MarkingInterval = markingInterval,
                LineSpeed = lineSpeed,
            };
            return newValue;
        }
    }
}
