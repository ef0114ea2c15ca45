/*
 * Code-behind whose constructor loads the 3D setting editor's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class ThreeDimensionalSettingEditor : UserControl
	{
		public ThreeDimensionalSettingEditor()
		{
			this.InitializeComponent();
		}
	}
}
