/*
 * Code-behind for a view that only loads its XAML content. Its attributes attach a key, a display
 * name, a setup constant, a mapping from IHiddenVersionInfoView, a component key typed as
 * Level4Component, and an icon image from the LmCore assembly's resources.
 */
using System.Windows;
using System.Windows.Controls;
using LmCore.UserControls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// HiddenVersionInfoView.xaml の相互作用ロジック
    /// </summary>
    [DepictKey("A10B826D-C355-4F99-AD06-5C952555C070")]
    [DisplayName("バージョン情報", "バージョン情報を表示します。")]
    [ApplicationSetup(ApplicationSetupConstants.HiddenVersionIndex)]
    [Map(typeof(LmData.Communication.IHiddenVersionInfoView), typeof(HiddenVersionInfoView))]
    [ComponentKey("9EBCA4DB-2B5C-4498-BC2F-7A9096F1F6D6", DataType = typeof(Level4Component))]
    [Icon(@"pack://application:,,,/LmCore;component/Assets/Toolbar/Info.png", DataType = IconType.View)]
    public partial class HiddenVersionInfoView : UserControl
    {
        public HiddenVersionInfoView()
        {
            InitializeComponent();
        }
    }
}
