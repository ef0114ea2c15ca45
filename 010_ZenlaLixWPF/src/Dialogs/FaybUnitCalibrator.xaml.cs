namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The calibration of the FAYb unit (FaybUnitCalibratorViewModel).
    /// </summary>
    public partial class FaybUnitCalibrator : Dialog
    {
        public FaybUnitCalibrator()
        {
            InitializeComponent();
        }
    }
}
