/*
 * Code-behind for the command history view; its constructor only loads the control's XAML markup.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// CommandHistoryView.xaml の相互作用ロジック
	/// </summary>
	public partial class CommandHistoryView : UserControl
	{
		public CommandHistoryView()
		{
			this.InitializeComponent();
		}
	}
}
