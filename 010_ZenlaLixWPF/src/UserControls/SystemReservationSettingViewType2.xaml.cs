/*
 * Code-behind whose constructor loads this reservation setting view's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class SystemReservationSettingViewType2 : UserControl
	{
		public SystemReservationSettingViewType2()
		{
			this.InitializeComponent();
		}
	}
}
