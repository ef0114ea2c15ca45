using System.Windows;
using DeleteUserData.ViewModels;

namespace DeleteUserData.Views
{
    /// <summary>
    /// パスワード入力ダイアログ (view of <see cref="PasswordInputDialogViewModel"/>)
    /// </summary>
    public partial class PasswordInputDialog : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PasswordInputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the typed password to the view model, since PasswordBox.Password cannot be bound.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is PasswordInputDialogViewModel vm)
            {
                vm.InputPassword = passwordBox.Password;
            }
        }
    }
}
