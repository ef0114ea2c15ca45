/*
 * A XAML-defined user control; its constructor just builds the markup's element tree.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// LookupListEditorView.xaml の相互作用ロジック
	/// </summary>
	public partial class LookupListEditorView : UserControl
	{
		public LookupListEditorView()
		{
			this.InitializeComponent();
		}
	}
}
