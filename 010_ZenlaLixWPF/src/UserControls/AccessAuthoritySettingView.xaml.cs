/*
 * Code-behind for a user control that only loads its XAML layout. Its attributes give it a key, a
 * display name and a setup constant, and map IAccessAuthoritySettingView to this type.
 */
using System.Windows;
using System.Windows.Controls;
using LmCore.UserControls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// AccessAuthoritySettingView.xaml の相互作用ロジック
    /// </summary>
    [DepictKey("DAE1E0DB-1B61-443B-AF42-F324A275A415")]
    [DisplayName("アクセス権設定", "アクセス権設定を表示します。")]
    [ApplicationSetup(ApplicationSetupConstants.AccessAuthoritySetting)]
    [Map(typeof(LmData.Communication.IAccessAuthoritySettingView), typeof(AccessAuthoritySettingView))]
    public partial class AccessAuthoritySettingView : UserControl
    {
        public AccessAuthoritySettingView()
        {
            InitializeComponent();
        }

    }
}
