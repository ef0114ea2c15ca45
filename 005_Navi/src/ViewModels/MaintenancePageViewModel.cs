/*
 * Runs the maintenance page. It builds the page's tab contents and keeps three feature flags in
 * step with the connected host. InitializeContexts fills the contents with an operation-info view,
 * an error-history view and, when the feature checker allows it, command-history and
 * laser-power-measurement history views. It then selects the operation-info view and subscribes to
 * host connect and disconnect events that recompute the flags. Three commands open the point
 * irradiation, terminal simulator and laser power checker dialogs by raising Livet interaction
 * messages, each gated by the manager's allowed operations or by a flag.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Navi.Utilities;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

using CommonFeatures = LmCore.CommonFeatures;

namespace Navi.ViewModels
{
    /// <summary>
    /// The Allow flags are true only while a control host is connected and the feature checker
    /// supports the matching function.
    /// </summary>
    public class MaintenancePageViewModel : PageCompositeContentViewModel
    {
        private bool allowTerminalSimulator;
        private bool allowPointIrradiation;
        private bool allowLaserPowerMeasurement;

        public MaintenancePageViewModel()
            : base()
        {
        }

        public bool AllowTerminalSimulator
        {
            get
            {
                return allowTerminalSimulator;
            }
            private set
            {
                SetPropertyValue(value, ref allowTerminalSimulator);
            }
        }

        public bool AllowPointIrradiation
        {
            get
            {
                return allowPointIrradiation;
            }
            private set
            {
                SetPropertyValue(value, ref allowPointIrradiation);
            }
        }

        public bool AllowLaserPowerMeasurement
        {
            get
            {
                return allowLaserPowerMeasurement;
            }
            private set
            {
                SetPropertyValue(value, ref allowLaserPowerMeasurement);
            }
        }

        public ICommand ShowPointIrradiationControlCommand
        {
            get
            {
                return CreateRelayCommand(ref showPointIrradiationControlCommand,
                                          p => ShowPointIrradiationControlDialog(),
                                          p => CanShowPointIrradiationControlDialog());
            }
        }
        private ICommand showPointIrradiationControlCommand;

        public ICommand ShowTerminalSimulatorCommand
        {
            get
            {
                return CreateRelayCommand(ref showTerminalSimulatorCommand,
                                          p => ShowTerminalSimulator(),
                                          p => CanShowTerminalSimulator());
            }
        }
        private ICommand showTerminalSimulatorCommand;

        public ICommand ShowLaserPowerCheckerCommand
        {
            get
            {
                return CreateRelayCommand(ref showLaserPowerCheckerCommand,
                                          p => ShowLaserPowerChecker(),
                                          p => CanShowLaserPowerChecker());
            }
        }
        private ICommand showLaserPowerCheckerCommand;

        protected override void BeginPageSession()
        {
            var manager = CommonFeatures.MarkingDataManager;
            // Turns off the manager's updating of data tied to host status for as long as this
            // page's session lasts.
            manager.IsUpdateHostStatusRelatedData = false;
        }

        protected override void InitializeContexts(bool isDefaultPage)
        {
            var contents = new DispatcherCollectionEx<ViewModelBase>();
            // The collection is filled inside a single Update call; the views are added in display
            // order.
            contents.Update(
                target =>
                {
                    {
                        // CreateOperationInfoVM either returns a view model or throws, so this
                        // entry is always present unless an exception ends the method.
                        var vm = CreateOperationInfoVM();
                        if (vm != null)
                        {
                            target.Add(vm);
                        }
                    }
                    {
                        var vm = CreateErrorHistoriesVM();
                        if (vm != null)
                        {
                            target.Add(vm);
                        }
                    }
                    // Both history views are added only when the matching function is supported.
                    if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.CommandHistory))
                    {
                        var vm = CreateCommandHistoriesVM();
                        if (vm != null)
                        {
                            target.Add(vm);
                        }
                    }
                    if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_LASERPOWERMEASUREMENT))
                    {
                        var vm = CreateLaserPowerMeasurementHistoriesVM();
                        if (vm != null)
                        {
                            target.Add(vm);
                        }
                    }
                }, true);
            Contents = contents;
            // Single requires exactly one operation-info view in the contents; the block above
            // adds one.
            SelectedContent = contents.OfType<OperationInfoViewModel>().Single();

            var host = SelectedHostHolder.SelectedHost;
            // A selected host that is not an IControlHost becomes null here, which turns all three
            // flags off.
            UpdateLimitations(host as IControlHost);

            // After setup, the flags follow the connection state through these two handlers.
            SubscribeHostDisconnected(OnHostDisconnected);
            SubscribeHostConnected(OnHostConnected);
        }

        /// <summary>
        /// オペレーション情報ページのビューモデルを作成します。
        /// </summary>
        private OperationInfoViewModel CreateOperationInfoVM()
        {
            var viewModel = new OperationInfoViewModel();

            try
            {
                // If Initialize throws, the view model is disposed before the exception is
                // rethrown, so no half-initialized child is left behind; the three Create methods
                // that follow work the same way.
                viewModel.Initialize();

                return viewModel;
            }
            catch
            {
                viewModel.Dispose();
                throw;
            }
        }

        /// <summary>
        /// エラー履歴ページのビューモデルを作成します。
        /// </summary>
        private ErrorHistoriesViewModel CreateErrorHistoriesVM()
        {
            var viewModel = new ErrorHistoriesViewModel();

            try
            {
                viewModel.Initialize();
                return viewModel;
            }
            catch
            {
                viewModel.Dispose();
                throw;
            }
        }

        /// <summary>
        /// コマンド履歴ページのビューモデルを作成します。
        /// </summary>
        private CommandHistoriesViewModel CreateCommandHistoriesVM()
        {
            var viewModel = new CommandHistoriesViewModel();

            try
            {
                viewModel.Initialize();
                return viewModel;
            }
            catch
            {
                viewModel.Dispose();
                throw;
            }
        }

        /// <summary>
        /// レーザーパワー測定ページのビューモデルを作成します。
        /// </summary>
        private LaserPowerMeasurementHistoriesViewModel CreateLaserPowerMeasurementHistoriesVM()
        {
            var viewModel = new LaserPowerMeasurementHistoriesViewModel();

            try
            {
                viewModel.Initialize();
                return viewModel;
            }
            catch
            {
                viewModel.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 任意位置照射コントロールを表示します。
        /// </summary>
        private void ShowPointIrradiationControlDialog()
        {
            // The view model is disposed when RaiseMessage returns, so it lives only while the
            // dialog message is being handled.
            using (var vm = new PointIrradationViewModel())
            {
                var msg = new Livet.Messaging.GenericInteractionMessage<object>(vm);
                RaiseMessage("MK_ShowPointIrradiationControlDialog", msg);
            }
        }

        /// <summary>
        /// 任意位置照射コントロールを表示出来るかを判断します。
        /// </summary>
        private bool CanShowPointIrradiationControlDialog()
        {
            var manager = CommonFeatures.MarkingDataManager;
            // Enabled only when the manager currently permits point irradiation; the
            // AllowPointIrradiation flag is not read here.
            return manager.CanOperate(ExecutableOperationId.PointIrradiate);
        }

        /// <summary>
        /// レーザーパワー測定チェッカーを表示します。
        /// </summary>
        private void ShowLaserPowerChecker()
        {
            // Passed to the checker so that, once it calls back, the laser-power measurement
            // history moves to its first page; the history is found in Contents when the callback
            // runs.
            Action andThen = () =>
            {
                var laserPowerMeasurementHistories = this.Contents?.OfType<LaserPowerMeasurementHistoriesViewModel>().Single();
                laserPowerMeasurementHistories?.ForceMoveFirstPage();
            };

            var vm = new LaserPowerCheckerViewModel(andThen);

            try
            {
                vm.Initialize();
            }
            catch
            {
                vm.Dispose();
                throw;
            }

            var msg = new Livet.Messaging.GenericInteractionMessage<object>(vm);
            RaiseMessage("MK_ShowLaserPowerChecker", msg);
        }

        /// <summary>
        /// レーザーパワー測定チェッカーを表示出来るかを判断します。
        /// </summary>
        private bool CanShowLaserPowerChecker()
        {
            var manager = CommonFeatures.MarkingDataManager;
            return manager.CanOperate(ExecutableOperationId.PowerMeasure);
        }

        /// <summary>
        /// ターミナルシミュレータを表示します。
        /// </summary>
        private void ShowTerminalSimulator()
        {
            // Initialize runs before the message is raised, and the view model is disposed once
            // RaiseMessage returns.
            using (var vm = new TerminalSimulatorViewModel())
            {
                vm.Initialize();

                var msg = new Livet.Messaging.GenericInteractionMessage<object>(vm);
                RaiseMessage("MK_ShowTerminalSimulator", msg);
            }
        }

        /// <summary>
        /// ターミナルシミュレータを表示出来るかを判断します。
        /// </summary>
        private bool CanShowTerminalSimulator()
        {
            // Unlike the other two commands, this one depends only on the flag that
            // UpdateLimitations set, not on the manager's allowed operations.
            return this.AllowTerminalSimulator;
        }

        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // A disconnect turns all three flags off.
            UpdateLimitations(null);
        }

        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            // A new host that is not an IControlHost leaves the flags at their previous values.
            if (e.NewHost is IControlHost host)
            {
                UpdateLimitations(host);
            }
        }

        /// <summary>
        /// A null host turns every flag off; otherwise each flag takes the feature checker's answer
        /// for its function.
        /// </summary>
        private void UpdateLimitations(IControlHost ctrlHost)
        {
            if (ctrlHost != null)
            {
                AllowTerminalSimulator = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.ConvenientFunctionInMaintenance);
                AllowPointIrradiation = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.PointIrradiation);
                AllowLaserPowerMeasurement = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_LASERPOWERMEASUREMENT);
            }
            else
            {
                AllowTerminalSimulator = false;
                AllowPointIrradiation = false;
                AllowLaserPowerMeasurement = false;
            }
        }
    }
}
