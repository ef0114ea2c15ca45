using Fluent;
using LmCore.DeviceDevelop;
using LmCore.Controller;
using LmCore.Message;
using System.Windows;
using LmCore.Log;
using ZenlaLix.WPF.Utilities;
using LmCore.Util;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FinderMarkingAreaMappingCorrectionDialog : Dialog
    {
        public FinderMarkingAreaMappingCorrectionDialog()
        {
            // This creates the four corner images and their X and Y coordinate boxes.
            InitializeComponent();
        }
    }
}
