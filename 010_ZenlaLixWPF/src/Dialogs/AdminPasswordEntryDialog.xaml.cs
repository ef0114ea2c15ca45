using System.Windows.Controls;

namespace ZenlaLix.WPF.Dialogs
{
	/// <summary>
	/// AdminPasswordEntryDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class AdminPasswordEntryDialog : Dialog
	{
		/// <summary>
		/// Parameterless so it can be created by type through Activator.
		/// </summary>
		public AdminPasswordEntryDialog()
		{
			InitializeComponent();
		}
	}
}
