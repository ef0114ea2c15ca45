/*
 * Code-behind whose constructor loads the thumbnail viewer's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class ThumbnailViewer : UserControl
	{
		public ThumbnailViewer()
		{
			this.InitializeComponent();
		}
	}
}
