using Livet.Messaging.Windows;

namespace DeleteUserData.ViewModels
{
    /// <summary>
    /// 処理中ダイアログビューモデルクラス
    /// </summary>
    public class InitializingDialogViewModel : Livet.ViewModel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InitializingDialogViewModel()
        {
        }

        /// <summary>
        /// Whether the dialog may close: false until <see cref="CloseWindow"/> sends MK_CloseDialog,
        /// so the view refuses any other close (its title-bar button, Alt+F4) while the erase runs.
        /// </summary>
        public bool CanClose { get; private set; }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public void CloseWindow()
        {
            CanClose = true;
            // ウィンドウを閉じる
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "MK_CloseDialog"));
        }
    }
}
