/*
 * Drives a stepped dialog for calibrating the laser power monitor. Initialize reads the power
 * range, the last calibration date and the correction ratio from the selected control host, and it
 * must run before the bound values mean anything. Moving to step 2 writes a changed ratio back to
 * the host. Corrected point irradiation and calibration commands are taken from the shared
 * MarkerOperationCommands registry, and each one gets an Operating handler that runs a pre-check
 * process and cancels the operation when the check fails. Calibration opens a power measurement
 * view model through a message; when the host's last calibration date changes, the dialog records
 * the new date and moves to step 3.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Windows.Threading;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData;
using LmData.Properties;
using Livet;
using Livet.Messaging;
using Navi.Commands;
using Navi.Commands.MarkerOperation;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// パワーモニタ校正画面のビューモデルクラス
    /// </summary>
    public class PowerMonitorCalibratorViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler
    {
        /// <summary>
        /// Read once from the shared constants and published as the range of
        /// RawPowerCorrectionRatio.
        /// </summary>
        public static readonly int RatioMin = Constants.Default.PowerCorrectionRatioMin;
        public static readonly int RatioMax = Constants.Default.PowerCorrectionRatioMax;

        /// <summary>
        /// Supplied by the creator and invoked when the window reports it has closed.
        /// </summary>
        private readonly Action _closedAction;
        private int _currentStep;
        /// <summary>
        /// Stays null until Initialize runs, and also stays null when no host is selected.
        /// </summary>
        private DateTime? _lastCalibrationDate;
        private double _processingPointPowerMin;
        private double _processingPointPowerMax;
        private int _rawPowerCorrectionRatio;
        /// <summary>
        /// The ratio last known to be on the host; MoveStep compares against it so that the host is
        /// written only when the user changed the value.
        /// </summary>
        private int _prevRawPowerCorrectionRatio;
        private ICommand _moveStepCommand;
        private ICommand _cancelCommand;
        private ICommand _closeCommand;
        private ICommand _startDualPointCommand;
        private ICommand _stopDualPointCommand;
        private ICommand _startLaserIrradiationCommand;
        private ICommand _startCalibrationCommand;

        /// <summary>
        /// 新しいインスタンスを生成する
        /// </summary>
        internal PowerMonitorCalibratorViewModel(Action closedAction)
        {
            _closedAction = closedAction;
        }

        #region IWindowCloseRequester メンバ

        /// <summary>
        /// 画面のクローズ要求時に発生するイベント
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// 画面を閉じる時にキャンセルイベントを起こさないことを通知するためのフラグ
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        #endregion

        #region IWindowClosedHandler メンバ

        /// <summary>
        /// The close reason is ignored, so the callback fires for cancel and close alike.
        /// </summary>
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            _closedAction?.Invoke();
        }

        #endregion

        #region バインドプロパティ

        #region 共通

        /// <summary>
        /// 現在のステップ
        /// </summary>
        public int CurrentStep
        {
            get { return _currentStep; }
            private set { SetPropertyValue(value, ref _currentStep); }
        }

        /// <summary>
        /// 指定したステップに移動するかどうかを判定する
        /// </summary>
        /// <param name="step">ステップ</param>
        /// <returns>ステップ移動可能な場合は<c>true</c></returns>
        private bool CanMoveStep(int step)
        {
            // Selecting the current step again is not allowed; MoveStep relies on the same check
            // to return early.
            return CurrentStep != step;
        }

        /// <summary>
        /// 指定したステップに移動するコマンド
        /// </summary>
        public ICommand MoveStepCommand
        {
            get
            {
                // Both delegates use only the first argument, which is the step number from the
                // command parameter.
                return _moveStepCommand ?? (_moveStepCommand = new BlockDuringMarkerOperationCommand<int>((p1, p2) => MoveStep(p1), (p1, p2) => CanMoveStep(p1)));
            }
        }

        /// <summary>
        /// 中止コマンド
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // Cancel and Close share CloseView and differ only in the Cancel flag they pass to
                // the close request.
                return _cancelCommand ?? (_cancelCommand = new OperatingDialogCloseCommand(p => CloseView(true)));
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new OperatingDialogCloseCommand(p=> CloseView(false)));
            }
        }

        /// <summary>
        /// 最終キャリブレーション日時
        /// </summary>
        public DateTime? LastCalibrationDate
        {
            get { return _lastCalibrationDate; }
            private set { SetPropertyValue(value, ref _lastCalibrationDate); }
        }

        /// <summary>
        /// 加工点照射に使用されるパワーの調整可能最小値 [W]
        /// </summary>
        public double ProcessingPointPowerMin
        {
            get { return _processingPointPowerMin; }
            private set { SetPropertyValue(value, ref _processingPointPowerMin); }
        }

        /// <summary>
        /// 加工点照射に使用されるパワーの調整可能最大値 [W]
        /// </summary>
        public double ProcessingPointPowerMax
        {
            get { return _processingPointPowerMax; }
            private set { SetPropertyValue(value, ref _processingPointPowerMax); }
        }

        /// <summary>
        /// 加工点照射スタートコマンド
        /// </summary>
        [SuppressMessage("ReSharper", "AnnotateNotNullParameter")]
        public ICommand StartDualPointCommand
        {
            get
            {
                // Fetched from the shared registry once and kept, so every read returns the same
                // instance.
                return _startDualPointCommand ?? (_startDualPointCommand = MarkerOperationCommands.GetInstance().GetCommand<StartGuideViewForPointIrradiationCommand>());
            }
        }

        /// <summary>
        /// 加工点照射ストップコマンド
        /// </summary>
        [SuppressMessage("ReSharper", "AnnotateNotNullParameter")]
        public ICommand StopDualPointCommand
        {
            get
            {
                return _stopDualPointCommand ?? (_stopDualPointCommand = MarkerOperationCommands.GetInstance().GetCommand<StopGuideViewCommand>());
            }

        }

        /// <summary>
        /// ガイド光用照射パラメータ
        /// </summary>
        public GuideViewCommandParameter GuideViewCommandParameter
        {
            // Stored as a child object through the base class; Initialize replaces it with a new
            // one each time it runs.
            get { return GetChildren<GuideViewCommandParameter>(); }
            private set { SetChildren(value); }
        }

        /// <summary>
        /// 補正レーザー照射用の照射パワー補正比率
        /// </summary>
        /// <remarks>
        /// <see cref="RawPowerCorrectionRatio"/>を10で割った値。
        /// </remarks>
        public int PowerCorrectionRatio
        {
            // The cast truncates the result. For example, a raw value of 1005 becomes 100.5 and
            // then 100. Setting 100 gives a raw value of 1000, so a round trip through this
            // property loses the last digit of the raw value.
            get { return (int)(RawPowerCorrectionRatio * 0.1); }
            set { RawPowerCorrectionRatio = value * 10; }
        }

        /// <summary>
        /// レーザーの照射パワー補正比率
        /// </summary>
        /// <remarks>
        /// 範囲は<see cref="LmData.Properties.Constants.Default.PowerCorrectionRatioMin"/>～<see cref="LmData.Properties.Constants.Default.PowerCorrectionRatioMax"/>。
        /// </remarks>
        public int RawPowerCorrectionRatio
        {
            get { return _rawPowerCorrectionRatio; }
            private set
            {
                // The value is stored without an equality check, and the change notice is raised
                // for PowerCorrectionRatio.
                _rawPowerCorrectionRatio = value;
                RaisePropertyChanged(nameof(PowerCorrectionRatio));
            }
        }

        /// <summary>
        /// レーザー照射スタートコマンド
        /// </summary>
        [SuppressMessage("ReSharper", "AnnotateNotNullParameter")]
        public ICommand StartCorrectedPointIrradiationCommand
        {
            get
            {
                return _startLaserIrradiationCommand ?? (_startLaserIrradiationCommand = CreateStartCorrectedPointIrradiationCommand());
            }
        }

        /// <summary>
        /// 補正レーザー照射ストップコマンド
        /// </summary>
        [SuppressMessage("ReSharper", "AnnotateNotNullParameter")]
        public ICommand StopCorrectedPointIrradiationCommand
        {
            get
            {
                // Unlike the other commands, this one is not kept in a field and is looked up in
                // the registry on every read.
                return MarkerOperationCommands.GetInstance().GetCommand<StopPointIrradiationCommand>();
            }

        }

        /// <summary>
        /// キャリブレーション開始コマンド
        /// </summary>
        [SuppressMessage("ReSharper", "AnnotateNotNullParameter")]
        public ICommand StartCalibrationCommand
        {
            get
            {
                return _startCalibrationCommand ?? (_startCalibrationCommand = CreateCalibratePowerMonitorCommand());
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// 初期化処理を実行する
        /// </summary>
        public void Initialize()
        {
            // With no selected host, both range values stay 0, the date stays null and the ratio
            // falls back to 1000.
            var ctrlHost = SelectedHostHolder.SelectedControlHost;
            var minValue = 0;
            var maxValue = 0;
            ctrlHost?.GetProcessingPointPowerRange(out minValue, out maxValue);
            // Host values are scaled by 0.001; for example, 5000 becomes 5.0.
            ProcessingPointPowerMax = minValue * 0.001;
            ProcessingPointPowerMin = maxValue * 0.001;
            LastCalibrationDate = ctrlHost?.GetLastCalibrationDate();
            var raw = ctrlHost?.GetPowerCorrectionRatio() ?? 1000;
            RawPowerCorrectionRatio = raw;
            // Records the baseline so that step 2 writes to the host only when the ratio has
            // changed since this point.
            _prevRawPowerCorrectionRatio = raw;
            GuideViewCommandParameter = new GuideViewCommandParameter
            {
                GuideViewMode = GuideViewMode.Always,
                GuideScanSpeed = 2000,
                Z_henni = 0
            };
        }

        /// <summary>
        /// 指定したステップに移動する
        /// </summary>
        /// <param name="step">ステップ</param>
        private void MoveStep(int step)
        {
            if (!CanMoveStep(step))
            {
                return;
            }
            // Only entering step 2 pushes the ratio to the host. If the ratio changed from 1000 to
            // 1050, SetPowerCorrectionRatio(1050) is called and 1050 becomes the baseline;
            // entering step 2 again with 1050 writes nothing.
            if (2 == step)
            {
                var ratio = RawPowerCorrectionRatio;
                if (ratio != _prevRawPowerCorrectionRatio)
                {
                    SelectedHostHolder.SelectedControlHost?.SetPowerCorrectionRatio(ratio);
                    _prevRawPowerCorrectionRatio = ratio;
                }
            }
            // The step changes after the write, so bindings see step 2 only once the host has been
            // given the new ratio.
            CurrentStep = step;
        }

        /// <summary>
        /// キャリブレーション実施完了ステップに移動する
        /// </summary>
        internal void MoveCompletedStep()
        {
            // Step 3 is the completion step and is reached from the calibration completion
            // callback; if the dialog is already on step 3, nothing happens.
            MoveStep(3);
        }

        /// <summary>
        /// 補正レーザー照射開始コマンドを作成する
        /// </summary>
        /// <returns>補正レーザー照射開始コマンド</returns>
        private StartCorrectedPointIrradiationCommand CreateStartCorrectedPointIrradiationCommand()
        {
            // Built through the registry with this view model's execute delegate, and it is always
            // reported as executable.
            var command = MarkerOperationCommands.GetInstance().CreateCommand<StartCorrectedPointIrradiationCommand>(
                p => StartCorrectedPointIrradiation(), p => true);
            // Removing the tag first drops any earlier Operating subscription, so at most one
            // handler is held under this tag.
            const string tagName = "StartCorrectedPointIrradiationCommand_Operating";
            RemoveTaggedDisposable(tagName);
            // If the registry returns null, no subscription is made and the property exposes null.
            if (command != null)
            {
                AddTaggedDisposable(tagName, command.SubscribeOperating(OnStartCorrectedPointIrradiationCommandOperating));
            }
            return command;
        }

        private void OnStartCorrectedPointIrradiationCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Defaults to cancel, so an operation from any sender other than this command type is
            // blocked.
            var cancel = true;
            if (sender is StartCorrectedPointIrradiationCommand _)
            {
                var messenger = CreateMessengerProxy();
                // Confirmation messages from the pre-check reach the view under this message key.
                messenger.Register(PointIrradiationProcessToken.Confirm, "MK_ShowMessageOnPowerMonitorCalibrator");
                var process = new PointIrradiationProcess(messenger);
                // The pre-check decides from the laser pump status whether to proceed, and a false
                // result cancels the operation.
                cancel = !process.PrePointIrradiation(e.HostStatus.LaserPumpStatus);
            }
            e.Cancel = cancel;
        }

        /// <summary>
        /// 補正ポイント照射を開始する
        /// </summary>
        private void StartCorrectedPointIrradiation()
        {
            // Sends the raw ratio, not the value divided by 10.
            SelectedHostHolder.SelectedControlHost?.DoPointIrradation(RawPowerCorrectionRatio);
        }

        /// <summary>
        /// パワーモニタキャリブレーションコマンドを作成する
        /// </summary>
        /// <returns>パワーモニタキャリブレーションコマンド</returns>
        private CalibratePowerMonitorCommand CreateCalibratePowerMonitorCommand()
        {
            var command = MarkerOperationCommands.GetInstance().CreateCommand<CalibratePowerMonitorCommand>(
                p => StartCalibration(p?.ControlHost), p => true);
            // This tag differs from the irradiation tag, so the two subscriptions never replace
            // each other.
            const string tagName = "StartTestMarkingCommand_Operating";
            RemoveTaggedDisposable(tagName);
            if (command != null)
            {
                AddTaggedDisposable(tagName, command.SubscribeOperating(OnCalibratePowerMonitorCommandOperating));
            }
            return command;
        }

        private void OnCalibratePowerMonitorCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            var cancel = true;
            if (sender is CalibratePowerMonitorCommand)
            {
                var messenger = CreateMessengerProxy();
                messenger.Register(PowerMonitorCalibrationProcessToken.Confirm, "MK_ShowMessageOnPowerMonitorCalibrator");
                var process = new PowerMonitorCalibrationProcess(messenger);
                cancel = !process.PreStartCalibration(e.HostStatus.LaserPumpStatus);
            }
            e.Cancel = cancel;
        }

        /// <summary>
        /// パワーモニタキャリブレーションを開始する
        /// </summary>
        /// <param name="ctrlHost">制御系アダプター</param>
        private void StartCalibration([SuppressMessage("ReSharper", "ParameterHidesMember")] IControlHost ctrlHost)
        {
            // The work is queued on the UI dispatcher at ContextIdle priority, so it runs after
            // higher-priority work already queued there rather than inside the command's own
            // execution.
            DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
            {
                // The date read before measuring is the reference used to decide whether
                // calibration completed.
                var prevDate = ctrlHost?.GetLastCalibrationDate();
                using (var vm = new PowerMeasuringViewModel())
                {
                    vm.StartProcessing = h => h?.CalibratePowerMonitor();
                    vm.CompleteProcessing = h =>
                    {
                        // Dates are compared as ticks, with null counted as 0. If the previous
                        // date was null and a date now exists, they differ, so the new date is
                        // recorded and the dialog moves to step 3. An unchanged date leaves the
                        // step as it is.
                        if ((h?.GetLastCalibrationDate()?.Ticks ?? 0L) != (prevDate?.Ticks ?? 0L))
                        {
                            LastCalibrationDate = h?.GetLastCalibrationDate();
                            MoveCompletedStep();
                        }
                    };
                    vm.CancelProcessing = h => h?.CancelMeasurePower();
                    // The message is raised inside the using block, so the view model is disposed
                    // as soon as RaiseMessage returns.
                    var m = new GenericInteractionMessage<object>(vm);
                    RaiseMessage("MK_ShowPowerMeasurementViewerOnPowerMonitorCalibrator", m);
                }
            }));
        }

        /// <summary>
        /// 指定したパワーモニタ校正を閉じるよう通知する
        /// </summary>
        /// <param name="isCancel">キャンセルの場合は<c>true</c>、それ以外の場合は<c>false</c></param>
        private void CloseView(bool isCancel)
        {
            // The handler receives Cancel true for the cancel command and false for the close
            // command.
            RaiseWindowCloseRequest(this, new CancelEventArgs(isCancel));
        }

        /// <summary>
        /// WindowCloseRequestが発火可能な場合、WindowCloseRequestイベントを発火させる
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
