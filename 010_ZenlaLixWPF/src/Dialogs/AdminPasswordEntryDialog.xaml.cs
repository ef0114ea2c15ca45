using System.Windows;
using System.Windows.Controls;

using Navi.ViewModels;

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

		/// <summary>
		/// Hands the typed password to the view model, since PasswordBox.Password cannot be bound.
		/// </summary>
		private void NewPassword_PasswordChanged(object sender, RoutedEventArgs e)
		{
			if (DataContext is AdminPasswordEntryDialogViewModel vm)
			{
				vm.NewPassword = pwbNewPassword.Password;
			}
		}

		/// <summary>
		/// Hands the re-entered password to the view model.
		/// </summary>
		private void ReEnterPassword_PasswordChanged(object sender, RoutedEventArgs e)
		{
			if (DataContext is AdminPasswordEntryDialogViewModel vm)
			{
				vm.ReEnterPassword = pwbReEnterPassword.Password;
			}
		}
	}
}
