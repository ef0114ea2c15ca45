/*
 * Dialog subclass whose only work is building its XAML-defined content in the constructor.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LaserPowerChecker.xaml の相互作用ロジック
    /// </summary>
    public partial class LaserPowerChecker : Dialog
    {
        public LaserPowerChecker()
        {
            InitializeComponent();
        }


    }
}
