namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The calibration of the power monitor (PowerMonitorCalibratorViewModel).
    /// </summary>
    public partial class PowerMonitorCalibrator : Dialog
    {
        public PowerMonitorCalibrator()
        {
            InitializeComponent();
        }
    }
}
