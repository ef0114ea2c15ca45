using Fluent;
using ZenlaLix.Navi.DrawCommands;
using ZenlaLix.Navi.Utilities;
using ZenlaLix.WPF.AttachedProperties;
using LmCore.Message;
using System.Windows;
using LmCore.CustomException;
using LmCore.DeviceDevelop;
using LmCore.Controller;
using LmCore.Log;
using ZenlaLix.WPF.Utilities;
using LmCore.Util;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FinderCameraCalibrationDialog : Dialog
    {
        public FinderCameraCalibrationDialog()
        {
            // The named buttons, images and chessboard size boxes are null until
            // InitializeComponent returns.
            InitializeComponent();
        }
    }
}
