/*
 * Dialog code-behind with no logic of its own; its constructor simply loads the XAML.
 */
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// MarkingEnergyCalibration.xaml の相互作用ロジック
    /// </summary>
    public partial class MarkingEnergyCalibrationDialog : Dialog
    {
        public MarkingEnergyCalibrationDialog()
        {
            InitializeComponent();
        }
    }
}
