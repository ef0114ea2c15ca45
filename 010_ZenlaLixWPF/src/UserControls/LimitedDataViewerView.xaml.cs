/*
 * A user control with nothing in code beyond loading its XAML layout.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// LimitedDataViewerView.xaml の相互作用ロジック
	/// </summary>
	public partial class LimitedDataViewerView : UserControl
	{
		public LimitedDataViewerView()
		{
			this.InitializeComponent();
		}
	}
}
