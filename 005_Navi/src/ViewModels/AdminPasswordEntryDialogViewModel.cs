/*
 * Dialog model for entering an administrator password. Initialize sets whether a password is being
 * set and clears both input fields. When IsSettingPass is true, CanApply requires both fields to
 * be non-empty. Apply then checks, in order, that the two entries match, that the length is within
 * the resource-defined maximum, and that only printable ASCII is used. The first failing check
 * shows an error message and leaves the dialog open. On success, or when IsSettingPass is false,
 * the password (or an empty string) goes to CommitAction and the window is asked to close.
 */
using Livet;
using Livet.Commands;
using Navi.Messaging;
using Navi.Utilities;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class AdminPasswordEntryDialogViewModel
        : ViewModelBase, IWindowCloseRequester
    {
        #region メンバ定義

        private bool _isSettingPass;
        private string _newPassword = string.Empty;
        private string _reEnterPassword = string.Empty;

        /// <summary>
        /// Read from a resource string when the instance is created; Convert.ToInt32 throws if that
        /// string is not a number.
        /// </summary>
        private readonly int MaxPasswordLength = Convert.ToInt32(LmData.Properties.Resources.AdminPasswordLengthMax);
        #endregion

        #region デリゲートコマンド

        private ICommand _applyCommand;                     // OK
        private ICommand _cancelCommand;                    // キャンセル
        #endregion

        public AdminPasswordEntryDialogViewModel()
        {
        }

        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;
        public bool IsClosedByPageNavigated => true;
        public bool IsSettingPass
        {
            get => this._isSettingPass;
            set => this.SetPropertyValue(value, ref this._isSettingPass);
        }

        public ICommand ApplyCommand =>
            this.CreateRelayCommand(ref this._applyCommand,
                p => this.Apply(),
                p => this.CanApply());

        public string NewPassword
        {
            get => this._newPassword;
            set => this.SetPropertyValue(value, ref this._newPassword);
        }

        public string ReEnterPassword
        {
            get => this._reEnterPassword;
            set => this.SetPropertyValue(value, ref this._reEnterPassword);
        }

        public ICommand CancelCommand =>
            this.CreateRelayCommand(ref this._cancelCommand, p => this.Cancel());

        /// <summary>
        /// Receives the accepted password; the private getter keeps it callable only from Apply.
        /// </summary>
        internal Action<string> CommitAction { private get; set; }

        internal void Initialize(bool isPasswordEnabled)
        {
            this.IsSettingPass = isPasswordEnabled;
            this.NewPassword = string.Empty;
            this.ReEnterPassword = string.Empty;
        }

        private void Apply()
        {
            // When IsSettingPass is false no checks run and CommitAction receives an empty string.
            var pass = string.Empty;
            if (this.IsSettingPass)
            {
                pass = this.NewPassword ?? string.Empty;

                //パスワードが一致するか確認します
                var reEnter = this.ReEnterPassword ?? string.Empty;
                // An ordinal comparison, so entries differing only in letter case or
                // culture-equivalent characters count as a mismatch.
                var equalityResult = LmCore.Utility.StringHelper.CompareOrdinal(pass, reEnter);

                //パスワードが一致しない場合はエラーメッセージ表示
                if (!equalityResult)
                {
                    this.ShowError(LmData.Properties.Resources.RES_PasswordMismatch);
                    return;
                }

                //パスワードが最大文字数を超える場合はエラーメッセージ表示
                if (pass.Length > this.MaxPasswordLength)
                {
                    this.ShowError(LmData.Properties.Resources.RES_CharCountOver);
                    return;
                }

                //パスワードがASCII文字列以外の場合はエラーメッセージ表示
                if (!Regex.IsMatch(pass, @"^[\x20-\x7e]+$"))
                {
                    this.ShowError(LmData.Properties.Resources.RES_NotAscii);
                    return;
                }
            }

            // Reached only when every check passed, or when no password is being set; the close
            // request that follows sets Cancel to false.
            this.CommitAction?.Invoke(pass);

            //画面を閉じる
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        //エラーメッセージ表示
        private void ShowError(string text)
        {
            // The error dialog has only an OK button and no icon, and it is sent through the
            // messenger under the key "MK_ShowMessage".
            var caption = LmData.Properties.Resources.RES_Error;
            var icon = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultButton = MessageBoxResult.OK;
            var message = new ConfirmationMessage2(text, caption, icon, button, defaultButton);
            MessengerHelper.Raise("MK_ShowMessage", message);
        }

        /// <summary>
        /// When IsSettingPass is false, Apply is always enabled. Otherwise it needs both fields
        /// non-empty; a value of only spaces counts as filled here and is then judged by Apply's
        /// checks.
        /// </summary>
        private bool CanApply()
        {
            if (this.IsSettingPass)
            {
                if (string.IsNullOrEmpty(this.NewPassword) ||
                    string.IsNullOrEmpty(this.ReEnterPassword))
                {
                    return false;
                }
            }
            return true;
        }

        private void Cancel()
        {
            // Closing by cancel never calls CommitAction, so the caller receives no password.
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
