/*
 * Calibrates marking energy. It turns a raw test-marking AD reading into an energy factor that
 * maps that reading to a chosen target energy. CalibrateMarkingEnergy reads the raw result from
 * the selected control host and sets EnergyFactor. ApplyEnergyFactor sends the factor through
 * ApplyEnergyFactorValueCommand, copies it into the host's system reserve settings, and then calls
 * the refresh callback given to the constructor. The target is stored as a uint in thousandths of
 * the value shown by TargetEnergy.
 */
using System;
using System.Windows.Input;

using Livet;

using LmCore;
using LmCore.MarkingData;

using VeltaLor;

using Navi.Commands;
using Navi.Commands.MarkerOperation;

namespace Navi.ViewModels
{
    public class MarkingEnergyCalibrationViewModel : ViewModelBase, IWindowCloseRequester
    {
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// Converts the stored target to the displayed one. The default of 10000 is shown as 10.0.
        /// </summary>
        private const double FACTOR_J_TO_MJ = 1000.0;

        private static readonly uint TARGET_ENERGY = 10000;
        private uint _targetEnergy = MarkingEnergyCalibrationViewModel.TARGET_ENERGY;
        /// <summary>
        /// UInt32.MaxValue times 0.1 is 429496729.5, which floors to 429496729 and divides to
        /// 4294967.29. Scaled back by 1000, that is about 4294967290, just under UInt32.MaxValue.
        /// </summary>
        public static readonly double TARGET_ENERGY_MAX = Math.Floor(UInt32.MaxValue * Math.Pow(10, -1)) / 100.0;

        private uint _energyFactor;
        private ICommand _closeDialogCommand;
        private ICommand _calibrateTestMarkingCommand;
        private ICommand _applyEnergyFactorCommand;

        private readonly Action _refreshEnvContents;

        public MarkingEnergyCalibrationViewModel(Action refreshEnvContents)
        {
            this._refreshEnvContents = refreshEnvContents;
        }

        public uint EnergyFactor
        {
            get
            {
                return this._energyFactor;
            }
            private set
            {
                this._energyFactor = value;
                this.RaisePropertyChanged( nameof(this.EnergyFactor) );
            }
        }

        public double TargetEnergy
        {
            get
            {
                return this._targetEnergy / MarkingEnergyCalibrationViewModel.FACTOR_J_TO_MJ;
            }
            set
            {
                // The setter rounds to two decimals away from zero, then scales by 1000 and
                // truncates. For example, 10.254 becomes 1025.4, rounds to 1025, gives 10.25, and
                // is stored as 10250.
                double d = Math.Round(value * 100.0, MidpointRounding.AwayFromZero) / 100.0;
                this._targetEnergy = (uint)(d * MarkingEnergyCalibrationViewModel.FACTOR_J_TO_MJ);
                this.RaisePropertyChanged( nameof(this.TargetEnergy) );
            }
        }

        public ICommand CloseDialogCommand
        {
            get
            {
                return this._closeDialogCommand ??
                    (this._closeDialogCommand = new OperatingDialogCloseCommand(p => this.CloseDialog()));
            }
        }
        private void CloseDialog()
        {
            this.OnWindowCloseRequest( this, new System.ComponentModel.CancelEventArgs( false ) );
        }

        private void OnWindowCloseRequest( object sender, System.ComponentModel.CancelEventArgs e )
        {
            this.WindowCloseRequest?.Invoke( sender, e );
        }

        public bool IsClosedByPageNavigated { get => false; }

        public ICommand CalibrateMarkingEnergyCommand
        {
            get
            {
                return CreateRelayCommand(ref this._calibrateTestMarkingCommand,
                    p => this.CalibrateMarkingEnergy(),
                    p => this.CanCalibrateMarkingEnergy());
            }
        }

        private bool CanCalibrateMarkingEnergy()
        {
            return true;
        }

        private void CalibrateMarkingEnergy()
        {
            // If there is no control host, or GetRawTestMarkingResult returns false, EnergyFactor
            // keeps its previous value.
            IControlHost host = SelectedHostHolder.SelectedControlHost;
            if (host == null)
            {
                return;
            }

            LmCore.MarkerUnitInfo.RawMarkingEnergyResult rawtestMarkingResult;
            if (host.GetRawTestMarkingResult(out rawtestMarkingResult))
            {
                this.CalculateEnergyFactor( rawtestMarkingResult );
            }
        }

        private void CalculateEnergyFactor( LmCore.MarkerUnitInfo.RawMarkingEnergyResult rawTestMarkingResult )
        {
            try
            {
                uint hi = rawTestMarkingResult.energy_ad_hi;
                uint lo = rawTestMarkingResult.energy_ad_lo;
                // The AD reading comes as two 32-bit halves joined as hi*2^32+lo. A zero reading
                // leaves the factor unchanged. For example, with hi 0, lo 1000000 and the default
                // target 10000, the factor is 10000*10^8/1000000 = 1000000.
                double actualAD = hi  * Math.Pow( 2, 32 ) + lo;
                if ( actualAD != 0 )
                {
                    double resultFactor = this._targetEnergy * Math.Pow( 10, 8 ) / actualAD;
                    this.EnergyFactor = (uint)resultFactor;
                }
            }
            catch( Exception )
            {
                // An exception during the calculation resets the factor to 0.
                this.EnergyFactor = 0;
            }
        }

        public ICommand ApplyEnergyFactorCommand
        {
            get
            {
                return CreateRelayCommand(ref this._applyEnergyFactorCommand,
                    p => this.ApplyEnergyFactor(),
                    p => this.CanApplyEnergyFactor());
            }
        }

        private bool CanApplyEnergyFactor()
        {
            return true;
        }

        private void ApplyEnergyFactor()
        {
            if ( !this.CanApplyEnergyFactor() )
            {
                return;
            }
           ICommand command = MarkerOperationCommands.GetInstance().
                GetCommand<ApplyEnergyFactorValueCommand>();
            // The factor goes to the marker first, then into the reserve settings, and only then
            // is the refresh callback called, so the refreshed contents see the new value.
            command.Execute(this.EnergyFactor);

            this.UpdateSystemReserveSetting();

            this._refreshEnvContents?.Invoke();
        }

        private void UpdateSystemReserveSetting()
        {
            SystemReserveSetting setting = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;
            if ( setting == null )
            {
                return;
            }
            // The dictionary key is the enum member's name, and the factor is stored as an int.
            setting.Dict[Enum.GetName( typeof( ConfigAddr ), ConfigAddr.pmonxx_config_energy_factor )] = (int)this.EnergyFactor;
        }
    }
}
