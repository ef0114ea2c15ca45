/*
 * Code-behind for a Dialog window that only loads its XAML layout through InitializeComponent.
 */
using LmCore.Utility;
using System.Windows.Controls;


namespace ZenlaLix.WPF.Dialogs
{
	/// <summary>
	/// AlSettingFileView.xaml の相互作用ロジック
	/// </summary>
	public partial class AlSettingFileView : Dialog
	{
		public AlSettingFileView()
		{
			InitializeComponent();
		}
	}
}
