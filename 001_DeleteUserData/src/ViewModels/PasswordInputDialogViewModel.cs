/*
 * View model for the password dialog. The view binds InputPassword and the two commands, and the
 * opener supplies CheckAction to verify the text. Check only forwards the entered password;
 * CheckAction decides whether to call CloseWindow, so a wrong password keeps the dialog open.
 * Cancel and CloseWindow send the same close message, so the opener can tell them apart only
 * through its own state, such as the authResult flag in MainWindowViewModel.
 */
using System;
using System.Windows.Input;
using DeleteUserData.ViewModels.Commands;
using Livet.Messaging.Windows;

namespace DeleteUserData.ViewModels
{
    /// <summary>
    /// パスワード入力ダイアログビューモデルクラス
    /// </summary>
    public class PasswordInputDialogViewModel : Livet.ViewModel
    {
        #region フィールド / プロパティ
        private ICommand checkCommand;      // 確認処理
        private ICommand cancelCommand;     // キャンセル処理

        /// <summary>
        /// 入力パスワード
        /// </summary>
        public string InputPassword { get; set; }
        #endregion

        #region コマンド処理
        /// <summary>
        /// 確認処理
        /// </summary>
        public ICommand CheckCommand
        {
            get
            {
                // RelayCommandBase hooks CanExecuteChanged to CommandManager.RequerySuggested.
                // CanCheck is therefore re-evaluated on UI activity, and confirm becomes enabled
                // once text is entered.
                return checkCommand ?? (
                    checkCommand = new RelayCommand<object>(p =>
                        Check(),
                        p =>
                        CanCheck()));
            }
        }
        /// <summary>
        /// キャンセル処理
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand<object>(p =>
                        Cancel()));
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 確認処理アクション
        /// </summary>
        internal Action<string> CheckAction { private get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PasswordInputDialogViewModel()
        {
        }

        #region メソッド
        /// <summary>
        /// 確認処理
        /// </summary>
        private void Check()
        {
            // If no CheckAction is set, confirming does nothing and the dialog stays open.
            CheckAction?.Invoke(InputPassword);
        }

        /// <summary>
        /// 確認処理実行可否
        /// </summary>
        /// <returns>結果</returns>
        private bool CanCheck()
        {
            // Only null or empty disables confirm. A password made only of spaces still counts as
            // entered.
            if (string.IsNullOrEmpty(InputPassword))
            {   // パスワードが入力されていない場合
                // 確認処理実行ボタンを無効状態にする
                return false;
            }
            else
            {   // パスワードが入力されている場合
                // 確認処理実行ボタンを有効状態にする
                return true;
            }
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public void CloseWindow()
        {
            RaiseWindowCloseRequest();
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        private void Cancel()
        {
            RaiseWindowCloseRequest();
        }

        /// <summary>
        /// ウィンドウ終了要求を発行する
        /// </summary>
        private void RaiseWindowCloseRequest()
        {
            // The key must match the view's close trigger. InitializingDialogViewModel sends the
            // same key to close its own window.
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "MK_CloseDialog"));
        }
        #endregion
    }
}
