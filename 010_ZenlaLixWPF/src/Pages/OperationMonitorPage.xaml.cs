/*
 * Code-behind for the operation monitor page; it only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Pages {
	/// <summary>OperationMonitorPage.xaml の相互作用ロジック</summary>
	public partial class OperationMonitorPage : UserControl {
		public OperationMonitorPage()
		{
			InitializeComponent();
		}
	}
}
