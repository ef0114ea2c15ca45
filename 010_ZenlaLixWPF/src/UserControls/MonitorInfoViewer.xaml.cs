/*
 * Code-behind whose constructor loads the monitoring viewer's XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
	public partial class MonitoringInfoViewer : UserControl
	{
		public MonitoringInfoViewer()
		{
			this.InitializeComponent();
		}
	}
}
