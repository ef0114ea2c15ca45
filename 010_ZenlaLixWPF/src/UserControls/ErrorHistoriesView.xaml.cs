/*
 * A user control whose layout and bindings are defined only in its XAML.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// ErrorHistoriesView.xaml の相互作用ロジック
	/// </summary>
	public partial class ErrorHistoriesView : UserControl
	{
		public ErrorHistoriesView()
		{
			this.InitializeComponent();
		}
	}
}
