/*
 * Code-behind whose constructor loads the parameter view's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class SystemParameterView : UserControl
	{
		public SystemParameterView()
		{
			this.InitializeComponent();
		}
	}
}
