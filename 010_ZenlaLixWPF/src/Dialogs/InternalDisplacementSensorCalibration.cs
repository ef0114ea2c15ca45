/*
 * Code-behind for a Dialog window whose content and behavior come entirely from its XAML markup.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class InternalDisplacementSensorCalibration : Dialog
    {
        public InternalDisplacementSensorCalibration()
        {
            InitializeComponent();
        }
    }
}
