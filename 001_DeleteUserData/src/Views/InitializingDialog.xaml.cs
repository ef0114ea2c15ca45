using System.Windows;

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
    }
}
