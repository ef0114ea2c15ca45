/*
 * Code-behind for a Dialog window that only loads its XAML layout on construction.
 */
namespace ZenlaLix.WPF.Dialogs
{
	using LmCore.Utility;
	using System.Windows.Controls;

	/// <summary>
	/// AuxiliaryTextInput.xaml の相互作用ロジック
	/// </summary>
	public partial class AuxiliaryTextInput : Dialog
	{
		public AuxiliaryTextInput()
		{
			InitializeComponent();
		}
	}
}
