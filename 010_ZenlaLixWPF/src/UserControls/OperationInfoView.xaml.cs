/*
 * Code-behind for a user control; its constructor only loads the markup via InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// OperationInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class OperationInfoView : UserControl
    {
        public OperationInfoView()
        {
            InitializeComponent();
        }
    }
}
