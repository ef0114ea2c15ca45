using ZenlaLix.Navi.DrawCommands;
using LmCore.Message;
using System.Windows;
using ZenlaLix.WPF.UserControls;
using System.IO.Ports;
using LmCore.Controller;
using LmCore.DeviceDevelop;
using LmCore.Threads;
using LmCore.HardWareAccessor;
using LmCore.Util;
using LmCore.WinSock;
using LmCore.Log;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class ExternalDeviceSearchDialog : Dialog
    {
        public ExternalDeviceSearchDialog()
        {
            // The upper panel and the cb combo box stay null until this call creates them.
            InitializeComponent();
        }
    }
}
