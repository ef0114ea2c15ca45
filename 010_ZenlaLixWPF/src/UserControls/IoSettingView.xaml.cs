/*
 * Code-behind for a user control whose only logic is loading its XAML content on construction.
 */
using System.Windows;
using System.Windows.Controls;
using LmCore.UserControls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// IoSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class IoSettingView : UserControl
    {
        public IoSettingView()
        {
            InitializeComponent();
        }

    }
}
