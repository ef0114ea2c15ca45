/*
 * Code-behind for a view whose constructor only loads its XAML. Its attributes attach a key, a
 * display name, a setup constant, a mapping from IHostConnector, a component key typed as
 * Level1PageComponent and a USB toolbar icon.
 */
using LmCore.UserControls;
using LmCore.Utility;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using static LmData.Communication.IHostConnector;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// HostConnector.xaml の相互作用ロジック
    /// </summary>
    [DepictKey("6AE44CFF-32E7-4607-8A78-221A50FFF898")]
    [DisplayName("本体接続", "本体データの読み込みを行います。")]
    [ApplicationSetup(ApplicationSetupConstants.HostConnectorHomeIndex)]
    [Map(typeof(LmData.Communication.IHostConnector), typeof(HostConnector))]
    [ComponentKey("2D3F379E-429F-46F3-8072-70D107EEC715", DataType = typeof(Level1PageComponent))]
    [Icon(@"pack://application:,,,/LmCore;component/Assets/Toolbar/USB.png", DataType = IconType.View)]
    public partial class HostConnector : UserControl
    {
        public HostConnector()
        {
            // InitializeComponent must run before any element named in the XAML is accessed,
            // because those fields stay null until it does.
            InitializeComponent();
        }

    }
}
