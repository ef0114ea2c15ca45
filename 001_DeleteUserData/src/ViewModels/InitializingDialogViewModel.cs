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
        /// ウィンドウを閉じる
        /// </summary>
        public void CloseWindow()
        {
            // ウィンドウを閉じる
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "MK_CloseDialog"));
        }
    }
}
