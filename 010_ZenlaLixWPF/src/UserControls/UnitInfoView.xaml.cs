/*
 * Counts left clicks on a text block and, after enough clicks, sets ShowHiddenUserFunctions to
 * Visible on the bound SystemInfoViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Navi.ViewModels;

namespace ZenlaLix.WPF.UserControls
{
	/// <summary>
	/// UnitInfoView.xaml の相互作用ロジック
	/// </summary>
	public partial class UnitInfoView : UserControl
	{
		/// <summary>
		/// The click count is kept per control instance and is never reset.
		/// </summary>
		private int UserFunctionEnableClickCount;
		public UnitInfoView()
		{
			this.InitializeComponent();
		}

		private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The first seven clicks only raise the count from 0 to 7. The eighth click and every
			// later one set the visibility.
			if (this.UserFunctionEnableClickCount >= 7)
			{
				SystemInfoViewModel systemInfoViewModel = base.DataContext as SystemInfoViewModel;
				systemInfoViewModel.ShowHiddenUserFunctions = Visibility.Visible;
			}
			else
			{
				this.UserFunctionEnableClickCount++;
			}
		}
	}
}
