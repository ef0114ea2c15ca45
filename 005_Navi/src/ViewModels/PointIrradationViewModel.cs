/*
 * Backs the spot irradiation dialog. At construction it builds a spot parameter set from the
 * selected control host and sets button visibility from function-limit checks. The start, stop and
 * dual-point commands are shared instances taken from MarkerOperationCommands. The start command
 * is hooked so that each Operating event runs PointIrradiationProcess.PrePointIrradiation, and the
 * operation is cancelled unless that check passes. The parameter set is never edited in place:
 * UpdateCommandParameter and ApplyRecommendedParameter each build a new
 * PointIrradationCommandParameter inside BeginInit/EndInit and swap it in through the private
 * setter. Closing only raises WindowCloseRequest for the view to act on.
 */
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Commands;
using Navi.Process;

namespace Navi.ViewModels
{
    /// <summary>
    /// スポット設定ダイアログのビューモデルを表します。
    /// </summary>
    public class PointIrradationViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region フィールド

        /// <summary>
        /// Created on the first read of CloseCommand and reused after that.
        /// </summary>
        private ICommand closeCommand;

        /// <summary>
        /// Cache for the start command. It is filled on the first read of
        /// StartPointIrradiationCommand, which also subscribes this view model to the command's
        /// Operating event.
        /// </summary>
        public ICommand startPointIrradiationCommand;

        /// <summary>
        /// Backing field that ApplyRecommendedParameterCommand passes by reference to
        /// CreateRelayCommand.
        /// </summary>
        private ICommand applyRecommendedParameterCommand;
        /// <summary>
        /// Both flags start false and are set by UpdateVisibilities during construction.
        /// </summary>
        private bool allowDualPoint;
        private bool allowApplyRecommendedParameter;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// PointIrradationViewModelクラスのインスタンスを初期化します。
        /// </summary>
        public PointIrradationViewModel()
        {
            // Loads the initial spot parameters from the selected hosts, then reads the function
            // limits that set AllowDualPoint and AllowApplyRecommendedParameter.
            UpdateCommandParameter();
            UpdateVisibilities();
        }

        #endregion コンストラクタ

        #region イベント

        /// <summary>
        /// ウィンドウ閉じる事を要求する際に発生するイベントです。
        /// </summary>
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        #endregion イベント

        #region プロパティ

        /// <summary>
        /// ページ遷移時にウィンドウを閉じるかどうかを示す値を取得します。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 推奨パラメータ適用コマンドを取得します。
        /// </summary>
        public ICommand ApplyRecommendedParameterCommand
        {
            get
            {
                // No can-execute delegate is given here, but ApplyRecommendedParameter returns
                // without change when AllowApplyRecommendedParameter is false.
                return CreateRelayCommand(
                    ref this.applyRecommendedParameterCommand,
                    (p) =>
                    {
                        this.ApplyRecommendedParameter();
                    });
            }
        }

        /// <summary>
        /// 照射開始の新コマンド
        /// </summary>
        public ICommand StartPointIrradiationCommand
        {
            get
            {
                // Created and subscribed once; later reads return the cached command without
                // subscribing again.
                return this.startPointIrradiationCommand ?? (this.startPointIrradiationCommand = this.CreateStartPointIrradiationCommand());
            }
        }

        private StartPointIrradiationCommand CreateStartPointIrradiationCommand()
        {
            // The command instance is shared through the MarkerOperationCommands singleton, so
            // this view model only attaches a listener to it.
            StartPointIrradiationCommand command = MarkerOperationCommands.GetInstance().GetCommand<StartPointIrradiationCommand>();
            string disposableTag = "StartPointIrradiationCommand_Operating";
            // 以前に配置したイベントリスナを解除
            this.RemoveTaggedDisposable(disposableTag);
            // Stores the new subscription under the same tag that was just removed, so a second
            // creation replaces the earlier listener entry instead of adding another.
            this.AddTaggedDisposable(
                disposableTag,
                command.SubscribeOperating(this.OnStartPointIrradiationCommandOperating));
            return command;
        }

        /// <summary>
        /// Decides whether the shared start command goes ahead; setting e.Cancel to true stops it.
        /// </summary>
        private void OnStartPointIrradiationCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // 戻り値は「コマンドをキャンセルすべきかどうか」
            bool result = true;
            // Any other sender leaves result at true, so the operation is cancelled.
            if (sender is StartPointIrradiationCommand)
            {
                var messengerProxy = this.CreateMessengerProxy();
                // Maps the process's Confirm token to the
                // MK_ShowMessageOnPointIrradiationController message key before the process is
                // built on this proxy.
                messengerProxy.Register(PointIrradiationProcessToken.Confirm, "MK_ShowMessageOnPointIrradiationController");
                var process = new PointIrradiationProcess(messengerProxy);
                // PrePointIrradiation returning true means irradiation may proceed given the laser
                // pump status. The negation turns that into the cancel flag, so true gives Cancel
                // = false.
                result = !process.PrePointIrradiation(e.HostStatus.LaserPumpStatus);
            }

            e.Cancel = result;
        }

        /// <summary>
        /// ２点打ち開始コマンドを取得します。
        /// </summary>
        public ICommand StartDualPointCommand
        {
            get
            {
                // Not cached here; each read asks the singleton for the shared command, as the two
                // stop commands below also do.
                return MarkerOperationCommands.GetInstance().GetCommand<StartGuideViewForPointIrradiationCommand>();
            }
        }

        /// <summary>
        /// 照射停止コマンドを取得します。
        /// </summary>
        public ICommand StopPointIrradiationCommand
        {
            get
            {
                return MarkerOperationCommands.GetInstance().GetCommand<StopPointIrradiationCommand>();
            }
        }

        /// <summary>
        /// ２点打ち停止コマンドを取得します。
        /// </summary>
        public ICommand StopDualPointCommand
        {
            get
            {
                return MarkerOperationCommands.GetInstance().GetCommand<StopGuideViewCommand>();
            }
        }

        /// <summary>
        /// 閉じるコマンドを取得します。
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Closing goes through CloseView, which only raises WindowCloseRequest.
                return this.closeCommand ?? (this.closeCommand = new OperatingDialogCloseCommand(_ => this.CloseView()));
            }
        }

        /// <summary>
        /// 照射コマンドパラメータを取得または設定します。
        /// </summary>
        public PointIrradationCommandParameter PointIrradationCommandParameter
        {
            get
            {
                // Held as a child object under this key. Readers get whichever instance
                // UpdateCommandParameter or ApplyRecommendedParameter stored last.
                return GetChildren<PointIrradationCommandParameter>("PointIrradationCommandParameter");
            }
            private set
            {
                // Only this class assigns it, each time with a newly built instance whose EndInit
                // has already run.
                SetChildren(value, "PointIrradationCommandParameter", true);
            }
        }

        /// <summary>
        /// ガイド照射コマンドパラメータを取得または設定します。
        /// </summary>
        public GuideViewCommandParameter GuideViewCommandParameter
        {
            get
            {
                // Created on the first read and kept as a tagged disposable, so later reads return
                // that same instance and its initial values are set only once.
                var existingInstance = GetTaggedDisposable<GuideViewCommandParameter>("GuideViewCommandParameter");
                if (existingInstance == null)
                {
                    existingInstance = new GuideViewCommandParameter()
                    {
                        GuideViewMode = GuideViewMode.External,
                        GuideScanSpeed = 2000,
                        Z_henni = 0
                    };
                    AddTaggedDisposable("GuideViewCommandParameter", existingInstance);
                }

                return existingInstance;
            }
        }

        /// <summary>
        /// ２点打ち操作ボタンを表示できるかどうかを示す値を取得します。
        /// このプロパティの値は、「ガイド照射や照準光照射が実行できるかどうか」を示します。
        /// </summary>
        /// <value>
        /// ２点打ち操作ボタンを表示できる場合は <c>true</c>、
        /// できない場合は <c>false</c>。
        /// 既定値は <c>false</c>。
        /// </value>
        public bool AllowDualPoint
        {
            get
            {
                return this.allowDualPoint;
            }

            private set
            {
                this.SetPropertyValue(value, ref this.allowDualPoint, "AllowDualPoint");
            }
        }

        /// <summary>
        /// 推奨パルス条件適用ボタンを表示できるかどうかを示す値を取得します。
        /// </summary>
        public bool AllowApplyRecommendedParameter
        {
            get
            {
                return this.allowApplyRecommendedParameter;
            }

            private set
            {
                this.SetPropertyValue(value, ref this.allowApplyRecommendedParameter, "AllowApplyRecommendedParameter");
            }
        }
        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// Fixed spot time used whenever service mode is not active.
        /// </summary>
        private static readonly int OneMinInSec = 60;

        /// <summary>
        /// Builds a fresh spot parameter set from the selected control host and the selected
        /// destination host, then assigns it to PointIrradationCommandParameter.
        /// </summary>
        private void UpdateCommandParameter()
        {
            PointIrradationCommandParameter info = new PointIrradationCommandParameter();

            try
            {
                // プロパティに値を設定しても OnPropertyChanged() が通知されないようにするために、
                // 先に PropertyChanged() イベントの通知を遮断しておく。
                info.BeginInit();

                IControlHost controlHost = SelectedHostHolder.SelectedControlHost;
                // With no selected control host, the power, time, pulse and offset-apply values
                // keep the new instance's defaults.
                if (controlHost != null)
                {
                    ISystemReservedPasswordProvider passwordProvider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
                    // A missing password provider counts as not being in service mode.
                    bool allowFrom1Sec = passwordProvider != null ? passwordProvider.IsServiceMode : false;
                    int laserPower;
                    int pulseCycle;
                    int elapsedTimeForTest;
                    bool apply;
                    int pulseWidth;
                    // One call returns all five spot values from the host through out parameters.
                    controlHost.GetSpotParam(
                        out laserPower,
                        out pulseCycle,
                        out elapsedTimeForTest,
                        out apply,
                        out pulseWidth);

                    info.LaserPower = ModelCompatibilityFilter.GetInstance().LimitLaserPowerIfInvalid(laserPower);
                    // Only service mode uses the host's stored elapsed time; otherwise the time is
                    // forced to OneMinInSec, so a stored 5 becomes 60.
                    info.Seconds = allowFrom1Sec ? elapsedTimeForTest : OneMinInSec;
                    info.ApplySystemOffsetPower = apply;
                    info.PulseWidth = ModelCompatibilityFilter.GetInstance().LimitPulseWidthIfInvalid(pulseWidth);
                    // Pulse cycle is limited after pulse width because its check takes the
                    // already-limited width from info, not the raw host value.
                    info.PulseCycle = ModelCompatibilityFilter.GetInstance().LimitPulseCycleIfInvalid(pulseCycle, info.PulseWidth);
                }

                IDestinationHost host = SelectedHostHolder.SelectedHost;
                // System offset power stays at its default if the host, its user environment or
                // its offset setting is null.
                if (host != null)
                {
                    EnvironmentSetting setting = host.UserEnvironment;
                    if (setting != null && setting.EnvironmentSysOffsetSetting != null)
                    {
                        info.SystemOffsetPower = setting.EnvironmentSysOffsetSetting.LaserPowerOffset;
                    }
                }
            }
            catch
            {
                // On failure the half-built instance is disposed and set to null so that finally
                // skips EndInit. The exception then propagates and the current parameter is not
                // replaced.
                info.Dispose();
                info = null;
                throw;
            }
            finally
            {
                if (info != null)
                {
                    info.EndInit();
                }
            }

            this.PointIrradationCommandParameter = info;
        }

        /// <summary>
        /// Applying is allowed exactly when the function-limit check in UpdateVisibilities allowed
        /// showing the button.
        /// </summary>
        private bool CanApplyRecommendedParameter()
        {
            return this.AllowApplyRecommendedParameter;
        }

        private void ApplyRecommendedParameter()
        {
            if (!this.CanApplyRecommendedParameter())
            {
                return;
            }

            // Builds a new instance rather than editing the bound one. Every value is copied from
            // the current parameter except pulse width and pulse cycle, which come from the
            // current machine parameters' recommended measurement values.
            var info = new PointIrradationCommandParameter();
            try
            {
                var source = this.PointIrradationCommandParameter;

                info.BeginInit();
                var sharedEditingProvider = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
                var machineParameters = sharedEditingProvider.GetCurrentMachineParameters();

                info.LaserPower = source.LaserPower;
                info.Seconds = source.Seconds;
                info.ApplySystemOffsetPower = source.ApplySystemOffsetPower;
                info.PulseWidth = machineParameters.RecommendedPulseWidthForMeasurement;
                info.PulseCycle = machineParameters.RecommendedPulseCycleForMeasurement;
                info.SystemOffsetPower = source.SystemOffsetPower;
            }
            catch
            {
                // Same failure handling as UpdateCommandParameter: dispose, skip EndInit, rethrow,
                // and keep the old parameter.
                info.Dispose();
                info = null;
                throw;
            }
            finally
            {
                if (info != null)
                {
                    info.EndInit();
                }
            }

            this.PointIrradationCommandParameter = info;
        }

        private void CloseView()
        {
            // Cancel starts false; whether the window actually closes is left to the
            // WindowCloseRequest subscribers.
            this.OnWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        private void OnWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Copying the delegate first keeps the null check and the call on the same handler.
            var handler = this.WindowCloseRequest;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private void UpdateVisibilities()
        {
            bool checkDualPointFunction = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_DUALPOINT);
            bool checkSightMarkFunction = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.LimitSightMarkDisplay);
            bool checkApplyRecommendedParameterFunction = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.ApplyRecommendedParameter);
            // Dual-point buttons need both the dual-point and the sight-mark function. If
            // dual-point is supported but sight mark is not, the result is false.
            this.AllowDualPoint = checkDualPointFunction && checkSightMarkFunction;
            this.AllowApplyRecommendedParameter = checkApplyRecommendedParameterFunction;
        }

        #endregion メソッド
    }
}
