/*
 * Drives the terminal simulation window on top of the I/O check monitor. Activate asks the host to
 * enter output simulation, and each newer host status then supplies TerminalOutput snapshots: the
 * first becomes the reset baseline and the latest becomes the working copy. Simulate flips one
 * terminal in the working copy and sends it with ApplyOutputSimulateCommand, while ResetSimulation
 * sends the baseline. Closing ends simulation on the host and waits for a newer status outside
 * OutputSimulate before raising the close request.
 */
using System.ComponentModel;
using System.Windows.Input;

using Conet;

using LmCore;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;

using Navi.Commands;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 端子模擬のViewModelを表します。
    /// </summary>
    public class TerminalSimulatorViewModel : IoCheckMonitorViewModel, IWindowClosedHandler, ISupportContentActivation
    {
        /// <summary>
        /// <see cref="TerminalSimulatorViewModel"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TerminalSimulatorViewModel()
        {
        }

        private ICommand activateCommand;
        /// <summary>
        /// IO-Check搭載要求コマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                return CreateRelayCommand(ref activateCommand, p => Activate());
            }
        }

        private bool isActivated;
        /// <summary>
        /// ViewModel適用情報を取得または設定します。
        /// アクティブになっている場合は <c>true</c>、それ以外は <c>false</c>です。
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return isActivated;
            }
            set
            {
                isActivated = value;
            }
        }

        private ICommand simulateCommand;

        /// <summary>
        /// 入出力端子の模擬コマンドを取得します。
        /// </summary>
        public ICommand SimulateCommand
        {
            get { return CreateRelayCommand<TerminalViewModel>(ref simulateCommand, p => Simulate(p), p => CanSimulate(p)); }
        }

        private ICommand resetSimulationCommand;

        /// <summary>
        /// 入出力端子の模擬のリセットコマンドを取得します。
        /// </summary>
        public ICommand ResetSimulationCommand
        {
            get { return CreateRelayCommand(ref resetSimulationCommand, p => ResetSimulation(), p => CanResetSimulation()); }
        }

        private TerminalOutput defaultSimulationTerminals = null;
        private TerminalOutput prevSimulationTerminals = null;

        /// <summary>
        /// Proceeds only when StartOutputSimulateCommand exists, can execute and a host is
        /// selected. The host's docked number is recorded before the command runs, so
        /// OnHostStatusRefreshedInternal reacts only to statuses that arrive after the start
        /// request.
        /// </summary>
        private void Activate()
        {
            var startOutputSimulateCommand = MarkerOperationCommands.GetInstance().GetCommand<StartOutputSimulateCommand>();

            if (startOutputSimulateCommand == null)
            {
                return;
            }

            if (!((System.Windows.Input.ICommand)startOutputSimulateCommand).CanExecute(null))
            {
                return;
            }

            var controlHost = SelectedHostHolder.SelectedControlHost;
            if (controlHost == null)
            {
                return;
            }

            checkingHostStatusDockedNumber = controlHost.GetHostStatusDockedNumber();
            ((System.Windows.Input.ICommand)startOutputSimulateCommand).Execute(null);
        }

        /// <summary>
        /// A terminal can be toggled only when it is simulatable, a working snapshot has been
        /// captured since activation, and ApplyOutputSimulateCommand accepts that snapshot's info.
        /// </summary>
        private bool CanSimulate(TerminalViewModel vm)
        {
            if (vm == null || !vm.IsSimulatable)
            {
                return false;
            }

            if (prevSimulationTerminals == null)
            {
                return false;
            }

            return CanApplySimulation(prevSimulationTerminals);
        }
        private void Simulate(TerminalViewModel vm)
        {
            if (!CanSimulate(vm))
            {
                return;
            }

            // Flips the terminal in the working snapshot, treating an unknown Status as false, so
            // null or false becomes true and true becomes false. The whole snapshot is then sent,
            // so earlier toggles stay in effect.
            prevSimulationTerminals.SetSimulatedValue(vm.Key, !(vm.Status ?? false));
            ApplySimulation(prevSimulationTerminals);
            vm.IsSimulated = true;
        }

        private bool CanResetSimulation()
        {
            return CanApplySimulation(defaultSimulationTerminals);
        }
        /// <summary>
        /// Sends the baseline captured at the first simulated status, then clears IsSimulated on
        /// every row of all four collections, skipping any null collection.
        /// </summary>
        private void ResetSimulation()
        {
            if (!CanResetSimulation())
            {
                return;
            }

            ApplySimulation(defaultSimulationTerminals);

            var collections = new DispatcherCollectionEx<TerminalViewModel>[]
            {
                InputTerminals,
                IoInTerminals,
                OutputTerminals,
                IoOutTerminals,
            };
            foreach (var col in collections)
            {
                if (col != null)
                {
                    foreach (var vm in col)
                    {
                        vm.IsSimulated = false;
                    }
                }
            }

        }

        /// <summary>
        /// Returns false for a null snapshot, or when ApplyOutputSimulateCommand refuses the
        /// snapshot's info.
        /// </summary>
        private bool CanApplySimulation(TerminalOutput terminalOutput)
        {
            if (terminalOutput != null)
            {
                var info = terminalOutput.GetOutputSimulateInfo();

                var applyOutputSimulateCommand = MarkerOperationCommands.GetInstance().GetCommand<ApplyOutputSimulateCommand>();

                if (((System.Windows.Input.ICommand)applyOutputSimulateCommand).CanExecute(info))
                {
                    return true;
                }
            }

            return false;
        }
        private void ApplySimulation(TerminalOutput terminalOutput)
        {
            if (!CanApplySimulation(terminalOutput))
            {
                return;
            }

            var info = terminalOutput.GetOutputSimulateInfo();

            var applyOutputSimulateCommand = MarkerOperationCommands.GetInstance().GetCommand<ApplyOutputSimulateCommand>();

            ((System.Windows.Input.ICommand)applyOutputSimulateCommand).Execute(info);
        }

        /// <summary>
        /// Set by Activate and Close to the host's docked number at that moment. A status counts
        /// only when its DockedNumber is larger, and null turns the matching check off.
        /// </summary>
        private long? checkingHostStatusDockedNumber = null;
        private long? checkingHostStatusDockedNumberForClose = null;

        /// <inheritdoc />
        protected override void OnHostStatusRefreshedInternal(object sender, HostStatusRefreshedEventArgs e)
        {
            base.OnHostStatusRefreshedInternal(sender, e);

            if (e.NewStatus == null)
                return;


            // Only statuses newer than the Activate request touch the snapshots. While the host
            // reports OutputSimulate, the first TerminalOutput is cloned once as the baseline and
            // each newer one replaces the working snapshot. Any other marking status drops both,
            // which disables Simulate and ResetSimulation.
            if (checkingHostStatusDockedNumber.HasValue && e.NewStatus.DockedNumber > checkingHostStatusDockedNumber)
            {
                if (e.NewStatus.MarkingStatus == MarkingStatus.OutputSimulate)
                {
                    if (e.NewStatus.TerminalOutput != null)
                    {
                        if (defaultSimulationTerminals == null)
                        {
                            defaultSimulationTerminals = e.NewStatus.TerminalOutput.CreateClone();
                        }

                        prevSimulationTerminals = e.NewStatus.TerminalOutput.CreateClone();
                    }
                }
                else
                {
                    defaultSimulationTerminals = null;
                    prevSimulationTerminals = null;
                }
            }

            // After Close has ended simulation, the first newer status that is no longer
            // OutputSimulate clears both markers and raises the close request.
            if (checkingHostStatusDockedNumberForClose.HasValue && e.NewStatus.DockedNumber > checkingHostStatusDockedNumberForClose)
            {
                if (e.NewStatus.MarkingStatus != MarkingStatus.OutputSimulate)
                {
                    checkingHostStatusDockedNumber = null;
                    checkingHostStatusDockedNumberForClose = null;

                    RaiseWindowCloseRequest(this, new CancelEventArgs(false));
                }
            }
        }

        /// <inheritdoc />
        protected override void Close()
        {
            // When the host is in OutputSimulate, simulation is ended and the real close waits in
            // OnHostStatusRefreshedInternal for a newer status. Otherwise the activation marker is
            // cleared and the base close runs at once.
            checkingHostStatusDockedNumberForClose = null;

            var controlHost = SelectedHostHolder.SelectedControlHost;

            if (controlHost != null && 
                controlHost.Status != null &&
                controlHost.Status.MarkingStatus == MarkingStatus.OutputSimulate)
            {
                checkingHostStatusDockedNumberForClose = controlHost.GetHostStatusDockedNumber();
                controlHost.EndOutputSimulate();

            }

            if (!checkingHostStatusDockedNumberForClose.HasValue )
            {
                checkingHostStatusDockedNumber = null;
                base.Close();
            }

        }

        /// <summary>
        /// Ends output simulation on the selected host whenever the window has closed, whatever
        /// closeReason is and without checking the host's status.
        /// </summary>
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            var controlHost = SelectedHostHolder.SelectedControlHost;

            controlHost?.EndOutputSimulate();
        }

    }
}
