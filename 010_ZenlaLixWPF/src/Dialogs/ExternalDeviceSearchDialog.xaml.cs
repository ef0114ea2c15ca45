/*
 * Code-behind that only loads its XAML; everything else comes from Dialog.
 */
using System.Windows;
using ZenlaLix.WPF.UserControls;
using System.IO.Ports;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class ExternalDeviceSearchDialog : Dialog
    {
        public ExternalDeviceSearchDialog()
        {
            InitializeComponent();
        }
    }
}
