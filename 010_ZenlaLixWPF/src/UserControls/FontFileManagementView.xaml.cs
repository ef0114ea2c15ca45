/*
 * Code-behind for a user control whose only logic is loading its XAML content on construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// FontFileManagementView.xaml の相互作用ロジック
    /// </summary>
    public partial class FontFileManagementView : UserControl
    {
        public FontFileManagementView()
        {
            InitializeComponent();
        }

    }
}
