namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The service MAC address setting (ServiceMacAddressViewModel).
    /// </summary>
    public partial class ServiceMacAddressSettingDialog : Dialog
    {
        public ServiceMacAddressSettingDialog()
        {
            InitializeComponent();
        }
    }
}
