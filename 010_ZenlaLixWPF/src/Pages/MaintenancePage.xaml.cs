/*
 * Code-behind for the maintenance page; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Pages {
	/// <summary>MaintenancePage.xaml の相互作用ロジック</summary>
	public partial class MaintenancePage : UserControl {
		public MaintenancePage()
		{
			InitializeComponent();
		}
	}
}
