/*
 * A user control built from its XAML.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// MarkingObjectInfoView.xaml の相互作用ロジック
	/// </summary>
	public partial class MarkingObjectInfoView : UserControl
	{
		public MarkingObjectInfoView()
		{
			// Named XAML elements are null until this call returns.
			this.InitializeComponent();
		}
	}
}
