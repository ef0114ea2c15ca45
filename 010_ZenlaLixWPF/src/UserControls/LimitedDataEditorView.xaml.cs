/*
 * Code behind for a XAML-defined user control; the constructor only loads the markup.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// LimitedDataEditorView.xaml の相互作用ロジック
	/// </summary>
	public partial class LimitedDataEditorView : UserControl
	{
		public LimitedDataEditorView()
		{
			this.InitializeComponent();
		}
	}
}
