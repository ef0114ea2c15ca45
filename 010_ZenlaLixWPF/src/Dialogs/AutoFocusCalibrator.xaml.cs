/*
 * Code-behind for a Dialog window whose constructor only loads its XAML layout.
 */
namespace ZenlaLix.WPF.Dialogs
{
	using System.Windows.Controls;

	/// <summary>
	/// AutoFocusCalibrator.xaml の相互作用ロジック
	/// </summary>
	public partial class AutoFocusCalibrator : Dialog
	{
		public AutoFocusCalibrator()
		{
			InitializeComponent();
		}
	}
}
