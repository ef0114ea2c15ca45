/*
 * Code-behind for the data management page; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Pages {
	/// <summary>DataManagementPage.xaml の相互作用ロジック</summary>
	public partial class DataManagementPage : UserControl {
		public DataManagementPage()
		{
			InitializeComponent();
		}
	}
}
