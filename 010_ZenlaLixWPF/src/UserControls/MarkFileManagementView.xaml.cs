/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to load its
 * markup; it has no other behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// MarkFileManagementView.xaml の相互作用ロジック
    /// </summary>
    public partial class MarkFileManagementView : UserControl
    {
        public MarkFileManagementView()
        {
            InitializeComponent();
        }
    }
}
