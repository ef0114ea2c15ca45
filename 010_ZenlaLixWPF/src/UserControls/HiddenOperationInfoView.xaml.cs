/*
 * Code-behind for a view that only loads its XAML content. Its attributes attach a key, a display
 * name and a setup constant, and map IHiddenOperationInfoView to this type.
 */
using System.Windows;
using System.Windows.Controls;
using LmCore.UserControls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// HiddenOperationInfoView.xaml の相互作用ロジック
    /// </summary>
    [DepictKey("A0CD267E-0BA3-4082-B45F-646172424566")]
    [DisplayName("動作情報", "動作情報を表示します。")]
    [ApplicationSetup(ApplicationSetupConstants.HiddenOperationInfoHomeIndex)]
    [Map(typeof(LmData.Communication.IHiddenOperationInfoView), typeof(HiddenOperationInfoView))]
    public partial class HiddenOperationInfoView : UserControl
    {
        public HiddenOperationInfoView()
        {
            InitializeComponent();
        }
    }
}
