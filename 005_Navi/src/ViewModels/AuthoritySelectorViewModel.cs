/*
 * Lets the user choose between administrator and operator editing rights and turns that choice
 * into the marking data's access mode. Initialize reads the password requirement from
 * DataAccessManager.Current and the current rights from the marking data. The IsAdmin and
 * IsOperator setters keep AllowInputPassword in step, and Activate re-raises change notifications
 * once the window is active. ApplyCommand, guarded by CanApply, checks the administrator password,
 * switches the access mode when needed, clears IsCanceled and asks the window to close.
 * CancelCommand only asks it to close, leaving IsCanceled true.
 */
using System.ComponentModel;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels {
    /// <summary>
    /// 編集権限の選択ウィンドウ用ViewModelクラスです。
    /// </summary>
    public class AuthoritySelectorViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation {
        #region イベント

        /// <summary>
        /// ウィンドウ終了要求時に発生するイベントです。
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region フィールド

        /// <summary>アクティブになったときに実行するコマンド。</summary>
        private ICommand _activateCommand;
        /// <summary>ウィンドウがアクティブになったか。</summary>
        private bool _isActivated;

        /// <summary>提案が選択された時に実行するコマンド。</summary>
        private ICommand _applyCommand;
        /// <summary>キャンセルが選択された時に実行するコマンド。</summary>
        private ICommand _cancelCommand;

        /// <summary>ウィンドウの処理がキャンセルされたか。</summary>
        private bool _isCanceled = true;

        /// <summary>管理者権限でのログインが許可されたか。</summary>
        private bool? _isAdmin;
        /// <summary>運転者権限でのログインが許可されたか。</summary>
        private bool? _isOperator;

        /// <summary>管理者権限でログインする場合にパスワード入力欄を表示するかどうか。</summary>
        private bool _allowInputPassword;

        /// <summary>起動IDに設定されている管理者権限パスワードの要求も確認して、パスワード必須か判定した値。</summary>
        private bool _isRequiredPasswordInput;

        /// <summary>入力されたパスワードのStr。</summary>
        private string _inputPassword = string.Empty;

        #endregion

        #region プロパティ

        /// <summary>ページ遷移で画面を閉じるする場合に、終了をキャンセルするかどうか判断します。</summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>ウィンドウの処理がキャンセルされたか。</summary>
        public bool IsCanceled {
            get { return this._isCanceled; }
            // IsCanceled starts true and only Apply sets it to false, so a close by any other
            // route reads as cancelled.
            private set { this.SetPropertyValue(value, ref this._isCanceled); }
        }

        /// <summary>管理者権限でのログインが許可されたか。</summary>
        public bool? IsAdmin {
            get {
                return this._isAdmin;
            }
            set {
                this.SetPropertyValue(value, ref this._isAdmin);
                // Changing IsAdmin recomputes AllowInputPassword from the new value.
                this.RefreshPasswordInputAllowable();
            }
        }
        /// <summary>運転者権限でのログインが許可されたか。</summary>
        public bool? IsOperator {
            get {
                return this._isOperator;
            }
            set {
                this.SetPropertyValue(value, ref this._isOperator);
                // The IsOperator setter recomputes AllowInputPassword too, although only IsAdmin
                // affects its result.
                this.RefreshPasswordInputAllowable();
            }
        }

        /// <summary>管理者権限でログインする場合にパスワード入力欄を表示するかどうか。</summary>
        public bool AllowInputPassword {
            get { return this._allowInputPassword; }
            private set { this.SetPropertyValue(value, ref this._allowInputPassword); }
        }

        /// <summary>入力されたパスワードのStr。</summary>
        public string InputPassword {
            // The getter is private and the setter raises no change notification; the value is
            // read only by CanApply and Apply.
            private get { return this._inputPassword; }
            set { this._inputPassword = value; }
        }

        /// <summary>起動IDに設定されている管理者権限パスワードの要求も確認して、パスワード必須か判定した値。</summary>
        /// <remarks>パスワードボックスを必須表示するか、*の表記をするかに使用する。</remarks>
        public bool IsRequiredPasswordInput {
            get { return this._isRequiredPasswordInput; }
            private set { this.SetPropertyValue(value, ref this._isRequiredPasswordInput); }
        }

        /// <summary>
        /// アクティブになったときに実行するコマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand {
            get {
                return this.CreateRelayCommand(
                    ref this._activateCommand,
                    (p) => this.Activate() // 実行
                );
            }
        }
        /// <summary>
        /// ウィンドウがアクティブになったかの値を取得します。
        /// </summary>
        public bool IsActivated {
            get {
                return this._isActivated;
            }
            set {
                // Stored without raising PropertyChanged.
                this._isActivated = value;
            }
        }

        /// <summary>
        /// 提案が選択された時に実行するコマンドを取得します。
        /// </summary>
        public ICommand ApplyCommand {
            get {
                // CanApply decides whether the command can run, and Apply checks it again before
                // acting.
                return this.CreateRelayCommand(
                    ref this._applyCommand,
                    (p) => this.Apply(), (p) => this.CanApply());
            }
        }
        /// <summary>
        /// キャンセルが選択された時に実行するコマンドを取得します。
        /// </summary>
        public ICommand CancelCommand {
            get {
                return this.CreateRelayCommand(
                    ref this._cancelCommand,
                    (p) => this.Cancel()
                );
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// このオブジェクトを初期化します。
        /// </summary>
        internal void Initialize() {
            {
                // Without a current DataAccessManager the password is treated as not required.
                this.IsRequiredPasswordInput = DataAccessManager.Current?.IsAdminPasswordRequired ?? false;
            }

            {
                // 選択肢の取得・設定
                var marking = CommonFeatures.MarkingDataManager;
                // Both setters run RefreshPasswordInputAllowable, so AllowInputPassword follows
                // the marking data's admin flag from the start.
                this.IsAdmin = marking.IsEditAsAdmin;
                this.IsOperator = marking.IsEditAsOperator;
            }
        }

        /// <summary>ウィンドウが表示されたら実行されるメソッドです。</summary>
        private void Activate() {
            { // 関連項目の再評価を通知
                // Raising these notifications again makes bound controls re-read the values
                // Initialize set earlier.
                this.RaisePropertyChanged(nameof(this.IsRequiredPasswordInput));
                this.RaisePropertyChanged(nameof(this.IsAdmin));
                this.RaisePropertyChanged(nameof(this.IsOperator));
            }
        }

        /// <summary>値の入力を可能にするかを評価し、結果を反映します。</summary>
        private void RefreshPasswordInputAllowable() {
            // A null IsAdmin counts as false, so the password box is allowed only for an explicit
            // true.
            var result = this.IsAdmin ?? false; // パスワード入力欄が必要なのは管理者権限の場合
            this.AllowInputPassword = result;
        }

        /// <summary>
        /// Applyコマンドを実行できるかどうか返します。
        /// </summary>
        /// <returns>true / 実行可能。、false / 実行不可能。</returns>
        private bool CanApply() {
            // どっちも未知状況で確定できないのは弾く
            if (!this.IsAdmin.HasValue) {
                // Both flags unknown (null) blocks Apply; one known flag is enough to go on.
                if (!this.IsOperator.HasValue) { return false; }
            }

            // From here a null flag counts as false. With a password required, admin true with an
            // empty password fails, and so does admin false with operator false, while admin false
            // with operator true passes. Without the requirement, every state past the null check
            // passes.
            var admin = this.IsAdmin ?? false;
            var oper = this.IsOperator ?? false;

            // パスワードが要求されているのに、パスワード入力欄が空っぽだったら弾く
            if (this.IsRequiredPasswordInput) {
                // 管理者権限でログインするのにパスワード空っぽは確定させられない
                if ((admin && string.IsNullOrEmpty(this.InputPassword)) || (!admin && !oper)) { return false; }
            }

            return true;
        }

        /// <summary>編集権限を確定させます。</summary>
        private void Apply() {
            // Apply repeats CanApply so it does nothing in any state the command guard would
            // reject.
            if (!this.CanApply()) { return; }

            var admin = this.IsAdmin ?? false;
            // The password is checked only when administrator rights are chosen. A false result
            // shows an error and returns without a close request, so the window stays open and
            // IsCanceled stays true.
            if (admin && DataAccessManager.Current?.VerifyAdminPassword(this.InputPassword) == false) {
                var errorCode = "E2004";
                var message = StringHelper.GetErrorMessage(errorCode);
                var caption = LmData.Properties.Resources.RES_Error;
                var icon = MessageIconHelper.GetMessgeIcon("WrongPassword");
                var button = System.Windows.MessageBoxButton.OK;
                var result = System.Windows.MessageBoxResult.OK;
                var m1 = new ConfirmationMessage2(message, caption, icon, button, result);
                MessengerHelper.Raise("MK_ShowMessage", m1);
                return;
            }

            // マークデータのオブジェクトを取得し、入力した情報をマークデータに設定
            var marking = CommonFeatures.MarkingDataManager;
            var oldAdmin = marking.IsEditAsAdmin;
            var oldOperator = marking.IsEditAsOperator;

            // The mode is set unless admin rights were held and are chosen again, or operator
            // rights were held and admin is not chosen. Example: old operator true with admin
            // false skips the call; old admin false, old operator true with admin true sets ADMIN;
            // old admin true, old operator false with admin false sets OPERATOR.
            if (!(oldAdmin && admin)) {
                if (!oldOperator || admin) {
                    var access = admin ? DataAccessMode.ADMIN : DataAccessMode.OPERATOR;
                    marking.SetCurrentAccessMode(access);
                }
            }

            // IsCanceled is cleared before the close request, so a handler reading it during the
            // event sees the choice as applied.
            this.IsCanceled = false;
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// ウィンドウの処理がキャンセルされた場合に、ウィンドウを閉じます。
        /// </summary>
        private void Cancel() {
            // Cancel is true here, unlike in Apply, and IsCanceled keeps its initial true.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        /// <summary>
        /// 親ウィンドウに対し、CloseCommandで指定されたコマンドを実行するイベントを発行します。
        /// </summary>
        /// <param name="sender">イベントを実行するウィンドウ。</param>
        /// <param name="e">イベントのパラメータ。</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e) {
            // With no subscriber the request is dropped.
            this.WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion
    }
}
