namespace ZenlaLix.WPF.Dialogs
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// AuthoritySelector.xaml の相互作用ロジック
	/// </summary>
	public partial class AuthoritySelector : Dialog
	{
		/// <summary>
		/// Created by type; the view model is assigned as DataContext afterwards.
		/// </summary>
		public AuthoritySelector()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A PasswordBox cannot be bound, so the typed password is handed to the view model here.
		/// </summary>
		private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
		{
			if (this.DataContext is Navi.ViewModels.AuthoritySelectorViewModel vm && sender is PasswordBox box)
			{
				vm.InputPassword = box.Password;
			}
		}
	}
}
