/*
 * Code-behind for a user control that only loads its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// PreferenceSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class PreferenceSettingView : UserControl
    {
        public PreferenceSettingView()
        {
            InitializeComponent();
        }
    }
}
