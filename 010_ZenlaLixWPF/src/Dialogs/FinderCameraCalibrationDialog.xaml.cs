/*
 * Code-behind that only loads its markup, relying on Dialog for all window behavior.
 */
using Fluent;
using ZenlaLix.WPF.AttachedProperties;
using System.Windows;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FinderCameraCalibrationDialog : Dialog
    {
        public FinderCameraCalibrationDialog()
        {
            InitializeComponent();
        }
    }
}
