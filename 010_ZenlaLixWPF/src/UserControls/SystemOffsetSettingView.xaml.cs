/*
 * Code-behind whose constructor loads the offset setting view's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class SystemOffsetSettingView : UserControl
	{
		public SystemOffsetSettingView()
		{
			this.InitializeComponent();
		}
	}
}
