/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent, with no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// GeneralSettingEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class GeneralSettingEditor : UserControl
    {
        public GeneralSettingEditor()
        {
            InitializeComponent();
        }
    }
}
