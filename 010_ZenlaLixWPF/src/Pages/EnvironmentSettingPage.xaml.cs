/*
 * Code-behind for the environment settings page; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Pages {
	/// <summary>EnvironmentSettingPage.xaml の相互作用ロジック</summary>
	public partial class EnvironmentSettingPage : UserControl {
		public EnvironmentSettingPage()
		{
			InitializeComponent();
		}
	}
}
