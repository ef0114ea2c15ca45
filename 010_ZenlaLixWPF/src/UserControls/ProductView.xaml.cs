/*
 * Code-behind for a user control; its constructor only calls InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// ProductView.xaml の相互作用ロジック
    /// </summary>
    public partial class ProductView : UserControl
    {
        public ProductView()
        {
            InitializeComponent();
        }
    }
}
