namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The laser power measurement (PowerMeasuringViewModel).
    /// </summary>
    public partial class PowerMeasuringDialog : Dialog
    {
        public PowerMeasuringDialog()
        {
            InitializeComponent();
        }
    }
}
