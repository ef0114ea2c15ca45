using ZenlaLix.Navi.DrawCommands;
using ZenlaLix.Navi.Utilities;
using ZenlaLix.WPF.AttachedProperties;
using LmCore.Message;
using System.Windows;
using LmCore.DeviceDevelop;
using LmCore.Controller;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FinderSettingEditor : Dialog
    {
        public FinderSettingEditor()
        {
            // This creates the camera parameter grid and the on, off and close buttons.
            InitializeComponent();
        }
    }
}
