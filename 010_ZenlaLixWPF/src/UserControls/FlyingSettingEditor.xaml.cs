/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// FlyingSettingEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class FlyingSettingEditor : UserControl
    {
        public FlyingSettingEditor()
        {
            InitializeComponent();
        }
    }
}
