/*
 * A user control defined wholly by its XAML markup.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// LaserPowerMeasurementHistoriesView.xaml の相互作用ロジック
	/// </summary>
	public partial class LaserPowerMeasurementHistoriesView : UserControl
	{
		public LaserPowerMeasurementHistoriesView()
		{
			// Loads the XAML-declared elements and wires up named fields.
			this.InitializeComponent();
		}
	}
}
