/*
 * Code-behind whose constructor loads the reservation view's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class SystemReservationView : UserControl
	{
		public SystemReservationView()
		{
			this.InitializeComponent();
		}
	}
}
