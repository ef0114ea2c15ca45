/*
 * Code-behind whose constructor loads the unit option view's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class UnitOptionView : UserControl
	{
		public UnitOptionView()
		{
			this.InitializeComponent();
		}
	}
}
