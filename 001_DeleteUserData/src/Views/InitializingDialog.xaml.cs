using System.ComponentModel;
using System.Windows;
using DeleteUserData.ViewModels;

namespace DeleteUserData.Views
{
    /// <summary>
    /// 処理中ダイアログ (view of <see cref="ViewModels.InitializingDialogViewModel"/>)
    /// </summary>
    public partial class InitializingDialog : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InitializingDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cancels every close but the one its view model asks for with MK_CloseDialog, so the
        /// end page is not built while the erase still runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DataContext is InitializingDialogViewModel viewModel && !viewModel.CanClose)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
    }
}
