/*
 * Code-behind for a user control whose constructor only calls InitializeComponent; it contains no
 * logic of its own.
 */
using Navi;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// OperationSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class OperationSettingView : UserControl
    {
        public OperationSettingView()
        {
            InitializeComponent();
        }
    }
}
