namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The service system setting (ServiceSystemSettingViewModel).
    /// </summary>
    public partial class ServiceSystemSettingDialog : Dialog
    {
        public ServiceSystemSettingDialog()
        {
            InitializeComponent();
        }
    }
}
