/*
 * Code-behind whose constructor loads this editor control's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class PointRadiationObjectEditor : UserControl
	{
		public PointRadiationObjectEditor()
		{
			this.InitializeComponent();
		}
	}
}
