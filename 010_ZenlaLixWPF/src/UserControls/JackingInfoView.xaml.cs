/*
 * A user control with no code logic; its XAML supplies all content.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// JackingInfoView.xaml の相互作用ロジック
	/// </summary>
	public partial class JackingInfoView : UserControl
	{
		public JackingInfoView()
		{
			this.InitializeComponent();
		}
	}
}
