/*
 * Runs a calibration dialog for the internal displacement sensor. It loads three AD values (near,
 * base, far) from the selected host's system reserve settings, lets a calibration reading replace
 * the one picked in SurfaceSelection, and shows a test reading as ZOffset. Applying sends the
 * three values through the shared ApplyInternalDisplacementSensorSettingCommand, writes them back
 * into the reserve settings, and then calls the refresh callback given at construction.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using VeltaLor;
using LmCore;
using LmCore.MarkingData;
using Navi.Commands;
using Navi.Commands.MarkerOperation;
using Navi.Utilities;

namespace Navi.ViewModels
{
    public class InternalDisplacementSensorCalibrationViewModel : ViewModelBase, IWindowCloseRequester
    {
        private ICommand _closeDialogCommand;
        private ICommand _calibrationMeasurementCommand;
        private ICommand _testMeasurementCommand;
        private ICommand _applyInternalDisplacementSensorSettingCommand;
        private readonly Action _refreshEnvContents;
        /// <summary>
        /// Index 0 is near, 1 is base and 2 is far, with base selected at start;
        /// StartCalibrationMeasurement checks them in that order, so only the first true entry is
        /// updated.
        /// </summary>
        private readonly bool[] _surfaceSelection = new[] {false, true, false};


        public InternalDisplacementSensorCalibrationViewModel(Action refreshEnvContents)
        {
            // With no host or no reserve setting, the three AD values stay 0.
            ReadDisplacementSensorADValueSetting();
            _refreshEnvContents = refreshEnvContents;
        }

        private void ReadDisplacementSensorADValueSetting()
        {
            SystemReserveSetting reserveSetting = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;
            if (reserveSetting != null)
            {
                // Values are stored as int under the enum member's name and cast to uint here;
                // UpdateSystemReserveSetting casts them back to int.
                ADValueAtNear = (uint)reserveSetting.Dict[Enum.GetName(typeof(ConfigAddr), ConfigAddr.internal_autofocus_near_ad_value)];
                ADValueAtBase = (uint)reserveSetting.Dict[Enum.GetName(typeof(ConfigAddr), ConfigAddr.internal_autofocus_base_ad_value)];
                ADValueAtFar = (uint)reserveSetting.Dict[Enum.GetName(typeof(ConfigAddr), ConfigAddr.internal_autofocus_far_ad_value)];
            }
        }

        public event CancelEventHandler WindowCloseRequest;

        #region Property

        public uint ADValueAtNear { get; private set; }
        public uint ADValueAtBase { get; private set; }
        public uint ADValueAtFar { get; private set; }
        /// <summary>
        /// Set only by a test measurement; it is never read back into the reserve settings or the
        /// applied setting.
        /// </summary>
        public double ZOffset { get; private set; }
        public bool[] SurfaceSelection => _surfaceSelection;

        public ICommand CalibrationMeasurementCommand
        {
            get { return CreateRelayCommand(ref _calibrationMeasurementCommand, p => StartCalibrationMeasurement(), p => CanStartCalibrationMeasurement()); }
        }
        #endregion

        #region Method
        private bool CanStartCalibrationMeasurement()
        {
            return true;
        }

        private void StartCalibrationMeasurement()
        {
            IControlHost controller = SelectedHostHolder.SelectedControlHost;
            uint calibratedValue = 0;
            // Without a selected host the result is false and nothing changes; the first out value
            // is the calibration reading.
            bool result = controller?.TryGetNoCalibratedDisplacement(out calibratedValue, out _) ?? false;
            if (result)
            {
                if (SurfaceSelection[0])
                {
                    ADValueAtNear = calibratedValue;
                    RaisePropertyChanged(nameof(ADValueAtNear));
                } else if (SurfaceSelection[1])
                {
                    ADValueAtBase = calibratedValue;
                    RaisePropertyChanged(nameof(ADValueAtBase));
                } else if (SurfaceSelection[2])
                {
                    ADValueAtFar = calibratedValue;
                    RaisePropertyChanged(nameof(ADValueAtFar));
                }
            }
        }

        public ICommand TestMeasurementCommand
        {
            get { return CreateRelayCommand(ref _testMeasurementCommand, p => StartTestMeasurement(), p => CanStartTestMeasurement()); }
        }

        private void StartTestMeasurement()
        {
            IControlHost controller = SelectedHostHolder.SelectedControlHost;
            int value = 0;
            // The test reading uses the second out value; the first is discarded.
            bool result = controller?.TryGetNoCalibratedDisplacement(out _, out value) ?? false;
            if (result)
            {
                // The raw reading is divided by 1000, e.g. 1234 becomes 1.234.
                ZOffset = value / 1000.0;
                RaisePropertyChanged(nameof(ZOffset));
            }
        }

        private bool CanStartTestMeasurement()
        {
            return true;
        }

        public ICommand ApplyInternalDisplacementSensorCalibrationSettingCommand
        {
            get { return CreateRelayCommand(ref _applyInternalDisplacementSensorSettingCommand, p => ApplyInternalDisplacementSensorSetting(), p => CanApplyInternalDisplacementSensorSetting()); }
        }

        private bool CanApplyInternalDisplacementSensorSetting()
        {
            // Enablement follows the shared marker-operation command, so this dialog's apply
            // button tracks its state.
            ICommand command = MarkerOperationCommands.GetInstance().GetCommand<ApplyInternalDisplacementSensorSettingCommand>();
            return command.CanExecute(null);
        }

        private void ApplyInternalDisplacementSensorSetting()
        {
            ApplyInternalDisplacementSensorSettingParam param = CreateApplyInternalDisplacementSensorSettingParam();
            // The shared command's CanExecute is checked again at the moment of applying, not only
            // when the button was enabled.
            if (param == null || !CanApplyInternalDisplacementSensorSetting())
            {
                return;
            }

            ICommand command = MarkerOperationCommands.GetInstance().GetCommand<ApplyInternalDisplacementSensorSettingCommand>();
            command.Execute(param);

            // The reserve settings are updated after Execute, and the refresh callback runs last,
            // so it sees the new values.
            UpdateSystemReserveSetting();
            _refreshEnvContents?.Invoke();
        }

        private ApplyInternalDisplacementSensorSettingParam CreateApplyInternalDisplacementSensorSettingParam()
        {
            var setting = new InternalDisplacementSensorSetting();
            // Array positions follow the same near, base, far order as SurfaceSelection.
            setting.ADValuesAtMarkingSurface[0] = ADValueAtNear;
            setting.ADValuesAtMarkingSurface[1] = ADValueAtBase;
            setting.ADValuesAtMarkingSurface[2] = ADValueAtFar;

            return new ApplyInternalDisplacementSensorSettingParam(setting);
        }
        private void UpdateSystemReserveSetting()
        {
            SystemReserveSetting reserveSetting = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;
            if (reserveSetting == null)
            {
                return;
            }

            reserveSetting.Dict[Enum.GetName(typeof(ConfigAddr), ConfigAddr.internal_autofocus_near_ad_value)] = (int)ADValueAtNear;
            reserveSetting.Dict[Enum.GetName(typeof(ConfigAddr), ConfigAddr.internal_autofocus_base_ad_value)] = (int)ADValueAtBase;
            reserveSetting.Dict[Enum.GetName(typeof(ConfigAddr), ConfigAddr.internal_autofocus_far_ad_value)] = (int)ADValueAtFar;
        }

        public ICommand CloseDialogCommand
        {
            get
            {
                // Created once on first access, as an OperatingDialogCloseCommand rather than a
                // relay command.
                return _closeDialogCommand ?? (_closeDialogCommand = new OperatingDialogCloseCommand(p => CloseDialog()));
            }
        }

        private void CloseDialog()
        {
            // Raises the close request with Cancel initially false.
            OnWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void OnWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }

        public bool IsClosedByPageNavigated
        {
            get { return false; }
        }
        #endregion

    }
}
