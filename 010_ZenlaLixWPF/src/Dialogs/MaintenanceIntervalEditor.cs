/*
 * Code-behind for a Dialog window that only runs InitializeComponent; everything visible comes
 * from its XAML.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// MaintenanceIntervalEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class MaintenanceIntervalEditor : Dialog
    {
        public MaintenanceIntervalEditor()
        {
            InitializeComponent();
        }
    }
}
