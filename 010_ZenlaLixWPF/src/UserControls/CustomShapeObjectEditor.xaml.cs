/*
 * Code-behind for the custom shape object editor; its constructor only loads the control's XAML
 * markup.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows.Controls;

	/// <summary>
	/// CustomShapeObjectEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class CustomShapeObjectEditor : UserControl
	{
		public CustomShapeObjectEditor()
		{
			this.InitializeComponent();
		}
	}
}
