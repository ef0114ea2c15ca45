/*
 * Backs the host status window: it exposes the monitored host status and three marker operation
 * commands, each gated by a confirmation handler. The commands come from the shared
 * MarkerOperationCommands instance and are fetched on first access, when an Operating handler is
 * subscribed under a fixed tag. Each handler starts with cancel set to true and clears it only
 * when the sender has the expected type and the operator confirms. Dialogs and save prompts go to
 * the status controller messenger keys. Initialize fills HostStatus, and closing the window clears
 * it.
 */
namespace Navi.ViewModels
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using LmCore.Session;
    using LmCore.Utility;
    using LmData.Properties;
    using Livet.Messaging;
    using Navi.Commands;
    using Navi.Messaging;
    using Navi.Process;
    using Navi.Utilities;

    /// <summary>
    /// 本体状態表示画面のビューモデルクラスです。<br/>
    /// </summary>
    public class LaserMarkerStatusViewerViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler
    {
        #region コマンド

        private ICommand closeViewCommand;

        /// <summary>
        /// 閉じる処理を行うためのコマンドを取得します。<br/>
        /// </summary>
        public ICommand CloseViewCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.closeViewCommand,
                    p => this.CloseView());
            }
        }

        private ICommand settingStatusCommand;

        /// <summary>
        /// 設定状態を行うためのコマンドを取得します。<br/>
        /// </summary>
        public ICommand SettingStatusCommand
        {
            get
            {
                // Created once. CreateSettingStatusCommand also subscribes the confirmation
                // handler, so caching the command prevents repeated subscriptions.
                return this.settingStatusCommand ?? (this.settingStatusCommand = this.CreateSettingStatusCommand());
            }
        }

        private ICommand remoteStatusCommand;

        /// <summary>
        /// リモート状態を行うためのコマンドを取得します。<br/>
        /// </summary>
        public ICommand RemoteStatusCommand
        {
            get
            {
                return this.remoteStatusCommand ?? (this.remoteStatusCommand = this.CreateRemoteStatusCommand());
            }
        }

        private ICommand markingCommand;

        /// <summary>
        /// マーキング処理のコマンドを取得します。<br/>
        /// </summary>
        public ICommand MarkingCommand
        {
            get
            {
                return this.markingCommand ?? (this.markingCommand = this.CreateMarkingCommand());
            }
        }

        #endregion コマンド

        /// <summary>
        /// ウインドウを閉じるリクエストを通知するイベントです。<br/>
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        private ObservableHostStatus hostStatus;

        /// <summary>
        /// 本体状態情報を取得します。<br/>
        /// </summary>
        public ObservableHostStatus HostStatus
        {
            get { return this.hostStatus; }
            private set { this.SetPropertyValue(value, ref this.hostStatus); }
        }

        /// <summary>
        /// 現在のページが切り替わったためビューモデルが自動で閉じられたかどうかを取得します。<br/>
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return true;
            }
        }

        public LaserMarkerStatusViewerViewModel() : base()
        {
        }

        private SettingStatusCommand CreateSettingStatusCommand()
        {
            // The command instance is shared through MarkerOperationCommands, so the subscription
            // is tied to this view model through the tagged disposable list.
            var command = MarkerOperationCommands.GetInstance().GetCommand<SettingStatusCommand>();

            const string COMMAND_OPERATING_DISPOSABLE = "SettingStatusCommand_Operating";
            // Removing by tag before adding keeps a single Operating subscription per command,
            // even if this method runs again.
            this.RemoveTaggedDisposable(COMMAND_OPERATING_DISPOSABLE);
            this.AddTaggedDisposable(COMMAND_OPERATING_DISPOSABLE, command.SubscribeOperating(this.OnSettingStatusCommandOperating));

            return command;
        }

        private RemoteStatusCommand CreateRemoteStatusCommand()
        {
            var command = MarkerOperationCommands.GetInstance().GetCommand<RemoteStatusCommand>();

            const string COMMAND_OPERATING_DISPOSABLE = "RemoteStatusCommand_Operating";
            // Same remove-then-add pattern as CreateSettingStatusCommand.
            this.RemoveTaggedDisposable(COMMAND_OPERATING_DISPOSABLE);
            this.AddTaggedDisposable(COMMAND_OPERATING_DISPOSABLE, command.SubscribeOperating(this.OnRemoteStatusCommandOperating));

            return command;
        }

        private MarkingCommand CreateMarkingCommand()
        {
            var command = MarkerOperationCommands.GetInstance().GetCommand<MarkingCommand>();

            const string COMMAND_OPERATING_DISPOSABLE = "MarkingCommand_Operating";
            // Same remove-then-add pattern as CreateSettingStatusCommand.
            this.RemoveTaggedDisposable(COMMAND_OPERATING_DISPOSABLE);
            this.AddTaggedDisposable(COMMAND_OPERATING_DISPOSABLE, command.SubscribeOperating(this.OnMarkingCommandOperating));

            return command;
        }

        internal void Initialize()
        {
            // Takes the monitor's current status object. WindowClosed sets it back to null.
            this.HostStatus = HostStatusMonitor.GetInstance().HostStatus;
        }

        private void OnSettingStatusCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // The command is refused unless a branch below clears this.
            var cancel = true;
            if (sender is SettingStatusCommand)
            {
                // While the host is remote, the Yes/No prompt is shown whatever the marking status
                // is.
                if (e.HostStatus.IsRemote)
                {
                    var message = new ConfirmationMessage2(
                        LmCore.Utility.StringHelper.GetErrorMessage("E2050"),
                        LmData.Properties.Resources.Information,
                        MessageBoxImage.None,
                        MessageBoxButton.YesNo,
                        MessageBoxResult.Yes);
                    // A null response counts as No and keeps the command cancelled.
                    var response = this.GetMessageResponse<ConfirmationMessage2>("MK_ShowMessageOnStatusController", message);
                    var result = response?.Response ?? false;

                    // リモートの場合、本体側で確認するメッセージを表示させ、
                    // 操作者がこのメッセージで [OK] ボタンクリックした場合は、
                    // 動作を続行する
                    if (result)
                    {
                        cancel = false;
                    }
                }
                else
                {
                    // When not remote, only Marking asks for confirmation. Every other marking
                    // status leaves cancel true, so the command is refused.
                    if (MarkingStatus.Marking == e.HostStatus.MarkingStatus)
                    {
                        var mesasgeForChecking = new ConfirmationMessage2(
                            LmData.Properties.Resources.RES_ConfirmExexuteKadoOFF,
                            LmData.Properties.Resources.Information,
                            MessageBoxImage.None,
                            MessageBoxButton.YesNo,
                            MessageBoxResult.Yes);
                        var response = this.GetMessageResponse<ConfirmationMessage2>("MK_ShowMessageOnStatusController", mesasgeForChecking);
                        var result = response?.Response ?? false;

                        // 確認するメッセージを表示させ、
                        // 操作者がこのメッセージで [OK] ボタンクリックした場合は、
                        // 動作を続行する
                        if (result)
                        {
                            cancel = false;
                        }
                    }
                }
            }

            e.Cancel = cancel;
        }

        private void OnRemoteStatusCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            var cancel = true;
            if (sender is RemoteStatusCommand)
            {
                var isSaveCanceled = false;

                if (!e.HostStatus.IsRemote)
                {
                    // 現在REMOTE状態ではない
                    // この場合のみ、ファイル上の変更を保存するか確認し、
                    // 操作者が [OK] ボタンをクリックしたらそのまま続行し、
                    // [Cancel] ボタンをクリックしたら REMOTE への切り替えの動作を中止する

                    var saveResult = this.SaveWithConfirm();
                    // Only a Cancel result aborts. Any other save result falls through to the
                    // confirmation.
                    isSaveCanceled = (SaveProcessResult.Cancel == saveResult);
                }

                // When the host was already remote, isSaveCanceled stays false, so only the
                // confirmation below is asked.
                if (!isSaveCanceled)
                {
                    var message = new ConfirmationMessage2(
                        LmCore.Utility.StringHelper.GetErrorMessage("E2051"),
                        LmData.Properties.Resources.RES_Warning,
                        MessageIconHelper.GetMessgeIcon("E2051"),
                        MessageBoxButton.YesNo,
                        MessageBoxResult.Yes);
                    var response = this.GetMessageResponse<ConfirmationMessage2>("MK_ShowMessageOnStatusController", message);
                    var result = response?.Response ?? false;

                    // 操作者がこのメッセージで [OK] ボタンクリックした場合は、
                    // 動作を続行する
                    if (result)
                    {
                        cancel = false;
                    }
                }
            }

            e.Cancel = cancel;
        }

        private void OnMarkingCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            var cancel = true;
            if (sender is MarkingCommand)
            {
                // Only Standby can lead to continuing. Every other status cancels.
                switch (e.HostStatus.MarkingStatus)
                {
                    case MarkingStatus.Standby:
                        {
                            // The save prompt comes first. Cancelling it skips every later dialog,
                            // and the command stays cancelled.
                            var isSaveCanceled = (SaveProcessResult.Cancel == this.SaveWithConfirm());
                            if (!isSaveCanceled)
                            {
                                var noConfirm = false;
                                // The pump status and laser type only decide which dialog follows
                                // the save.
                                if (LmCore.MarkerUnitInfo.LaserPumpType.ControlSignal == e.HostStatus.LaserPumpStatus)
                                {
                                    const int LASER_TYPE_MOPA = 1;
                                    var machineParameters = LmCore.Utility.ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                                    // When the machine parameters report laser type 1, only an OK
                                    // notice is raised and noConfirm skips the Yes/No prompt. On
                                    // this path cancel is never cleared, so the command does not
                                    // go ahead. Any other laser type, or a pump status other than
                                    // ControlSignal, leads to the Yes/No prompt.
                                    if (LASER_TYPE_MOPA == machineParameters.LaserType)
                                    {
                                        // MOPA仕様機のため、KADO点灯確認メッセージは表示しない
                                        noConfirm = true;
                                        var message = new ConfirmationMessage2(
                                            LmCore.Utility.StringHelper.GetErrorMessage("E2079"),
                                            LmData.Properties.Resources.Information,
                                            MessageBoxImage.None,
                                            MessageBoxButton.OK,
                                            MessageBoxResult.OK);
                                        // Raised without reading a response, since the dialog has
                                        // only an OK button.
                                        this.RaiseMessage("MK_ShowMessageOnStatusController", message);
                                        // Info相当メッセージ表示
                                    }
                                }

                                if (!noConfirm)
                                {
                                    var message = new ConfirmationMessage2(
                                        LmData.Properties.Resources.RES_ConfirmExexuteKadoON,
                                        LmData.Properties.Resources.RES_Warning,
                                        MessageIconHelper.GetMessgeIcon("ConfirmExexuteKadoON"),
                                        MessageBoxButton.YesNo,
                                        MessageBoxResult.Yes);
                                    var response = this.GetMessageResponse<ConfirmationMessage2>("MK_ShowMessageOnStatusController", message);
                                    var result = response?.Response ?? false;

                                    // 操作者がこのメッセージで [OK] ボタンクリックした場合は、
                                    // 動作を続行する
                                    if (result)
                                    {
                                        cancel = false;
                                    }
                                }
                            }
                        }

                        break;
                    default:
                        break;
                }
            }

            // Every status other than Standby reaches this point with cancel still true.
            e.Cancel = cancel;
        }

        private SaveProcessResult SaveWithConfirm()
        {
            // CanKeep is false, and the routed action asks for a manual host status update. The
            // marking handler and the remote handler both use this option.
            var option = new SaveConfirmOption
            {
                CanKeep = false,
                RoutedAction = SaveConfirmRoutedAction.ManuallyUpdateHostStatus,
            };

            // Maps each save-process token to a status controller dialog key.
            var messenger = this.CreateMessengerProxy();
            messenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnStatusController");
            messenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnStatusController");
            messenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnStatusController");
            messenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnStatusController");
            messenger.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnStatusController");

            var saveProcess = InternalSaveProcessFactory.GetInstance().CreateSaveProcess(messenger);
            // If the factory returns no save process, the result is Cancel, and both callers then
            // abort.
            var saveResult = saveProcess?.SaveWithConfirm(option) ?? SaveProcessResult.Cancel;

            return saveResult;
        }

        private void CloseView()
        {
            // The close request is raised with Cancel initially false.
            this.OnWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void OnWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            // Drops the reference to the monitor's status object once the window has closed.
            this.HostStatus = null;
        }
    }
}
