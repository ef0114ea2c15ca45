/*
 * Code-behind for a view that only loads its XAML. Its attributes supply a key with min_width:250
 * and min_height:150 entries, a display name, a mapping from PocketGlobal.HelpView, a component
 * key typed as Level5Component and a toolbar icon.
 */
using System.Windows;
using System.Windows.Controls;
using LmCore.UserControls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// HelpView.xaml の相互作用ロジック
    /// </summary>
    [DepictKey("B484B863-7BC9-40E3-9E12-48ACCC391595", new[] { "min_width:250", "min_height:150" })]
    [DisplayName("ヘルプ", "ヘルプページを表示します。")]
    [Map(typeof(PocketGlobal.HelpView), typeof(HelpView))]
    [ComponentKey("1B139B47-794B-4738-A869-19F1C5392894", DataType = typeof(Level5Component))]
    [Icon(@"pack://application:,,,/LmCore;component/Assets/Toolbar/Help.png", DataType = IconType.View)]
    public partial class HelpView : UserControl
    {
        public HelpView()
        {
            InitializeComponent();
        }
    }
}
