/*
 * Supplies the product information page: the application version text, a full version-and-license
 * text, service setting dialogs and entry of the system reserved password. Initialize must run
 * first, because it fills AppVersionText and creates the BoardSystemSettingManager that each
 * service dialog's view model is given. The version texts are cached in fields after the first
 * non-empty result. Each service dialog is opened through an interaction message, and a failure
 * during its setup is shown as an error message instead of being thrown.
 */
using Navi.Messaging;
using Navi.Utilities;
using LmCore.Session;
using LmCore.Utility;
using Livet.Messaging;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Navi.ViewModels {
    public class ProductInfoViewModel : ViewModelBase {
        private ICommand showVersionCommand;

        private string appVersionText = string.Empty;

        /// <summary>
        /// Cached version texts. An empty value means "not built yet", so an empty result is
        /// rebuilt on every call.
        /// </summary>
        private string cachedShortVersion = string.Empty;
        private string cachedFullVersion = string.Empty;

        private string systemReservePassText = string.Empty;

        private ICommand inputSystemReservePassCommand;
        
        #region コンストラクタ/initialize
        public ProductInfoViewModel() {
        }

        /// <summary>
        /// AppVersionText uses the ToString(true) form of the version; the full text uses
        /// ToString(false).
        /// </summary>
        internal void Initialize() {
            AppVersionText = BuildShortVersionText();
            BoardSystemSettingManager = new BoardSystemSettingManager();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Stored as a child through SetChildren, and the same instance is passed to every service
        /// dialog view model.
        /// </summary>
        public BoardSystemSettingManager BoardSystemSettingManager {
            get { return this.GetChildren<BoardSystemSettingManager>(); }
            private set { SetChildren(value); }
        }
        /// <summary>
        /// バージョンテキストを取得
        /// </summary>
        public string AppVersionText {
            get { return appVersionText; }
            private set { SetPropertyValue(value, ref appVersionText); }
        }

        /// <summary>
        /// 本体システム予約パスワードを取得/設定
        /// </summary>
        public string SystemReservePassText {
            get { return systemReservePassText; }
            set { SetPropertyValue(value, ref systemReservePassText); }
        }
        #endregion

        #region コマンド
        /// <summary>
        /// バージョンを表示するコマンド
        /// </summary>
        public ICommand ShowVersionCommand {
            get { return CreateRelayCommand(ref this.showVersionCommand, p => this.ShowVersion()); }
        }

        /// <summary>
        /// 本体システム予約パスワードを入力するコマンド
        /// </summary>
        public ICommand InputSystemReservePassCommand {
            get { return CreateRelayCommand(ref this.inputSystemReservePassCommand, p => this.InputSystemReservePass()); }
        }

        private ICommand showServicePowerTypeSettingDialogCommand;

        public ICommand ShowServicePowerTypeSettingDialogCommand {
            get { return CreateRelayCommand(ref this.showServicePowerTypeSettingDialogCommand, p => this.ShowServicePowerTypeSettingDialog()); }
        }

        private void ShowServicePowerTypeSettingDialog() {
            // The context is disposed when the using block exits, both after the message returns
            // and after an error is reported. The two methods that follow use the same pattern.
            using (var context = new ServicePowerTypeViewModel(BoardSystemSettingManager)) { 
                try { 
                    context.Initialize();
                    var msg = new GenericInteractionMessage<object>(context);
                    RaiseMessage(InteractionMessageType.ShowServicePowerTypeSettingDialog, msg);
            } catch (Exception e) {  // レーザートップの呼び出しで例外が起こる場合 
                    var caption = LmData.Properties.Resources.RES_Error;
                    var image = MessageIconHelper.GetMessgeIcon("ConfirmationMessage");
                    var button = MessageBoxButton.OK;
                    var defalut = MessageBoxResult.OK;
                    var confirmationMessage = new ConfirmationMessage2(e.Message, caption, image, button, defalut);
                    RaiseMessage(InteractionMessageType.ShowConfirmationMessage, confirmationMessage);
                }
            }
        }

        private ICommand showServiceSystemSettingDialogCommand;

        public ICommand ShowServiceSystemSettingDialogCommand {
            get { return CreateRelayCommand(ref this.showServiceSystemSettingDialogCommand, p => this.ShowServiceSystemSettingDialog()); }
        }

        private void ShowServiceSystemSettingDialog() {
            using (var context = new ServiceSystemSettingViewModel(BoardSystemSettingManager)) {
                try {
                    context.Initialize();
                    var msg = new GenericInteractionMessage<object>(context);
                    RaiseMessage(InteractionMessageType.ShowServiceSystemSettingDialog, msg);
                } catch (Exception e) {  // レーザートップの呼び出しで例外が起こる場合 
                    var caption = LmData.Properties.Resources.RES_Error;
                    var image = MessageIconHelper.GetMessgeIcon("ConfirmationMessage");
                    var button = MessageBoxButton.OK;
                    var defalut = MessageBoxResult.OK;
                    var confirmationMessage = new ConfirmationMessage2(e.Message, caption, image, button, defalut);
                    RaiseMessage(InteractionMessageType.ShowConfirmationMessage, confirmationMessage);

                }
            }
        }

        private ICommand showServiceMacAddressSettingDialogCommand;

        public ICommand ShowServiceMacAddressSettingDialogCommand {
            get { return CreateRelayCommand(ref this.showServiceMacAddressSettingDialogCommand, p => this.ShowServiceMacAddressSettingDialog()); }
        }

        private void ShowServiceMacAddressSettingDialog() {
            using (var context = new ServiceMacAddressViewModel(BoardSystemSettingManager)) {
                try {
                    context.Initialize();
                    var msg = new GenericInteractionMessage<object>(context);
                    RaiseMessage(InteractionMessageType.ShowServiceMacAddressSettingDialog, msg);
                } catch (Exception e) {  // レーザートップの呼び出しで例外が起こる場合 
                    var caption = LmData.Properties.Resources.RES_Error;
                    var image = MessageIconHelper.GetMessgeIcon("ConfirmationMessage");
                    var button = MessageBoxButton.OK;
                    var defalut = MessageBoxResult.OK;
                    var confirmationMessage = new ConfirmationMessage2(e.Message, caption, image, button, defalut);
                    RaiseMessage(InteractionMessageType.ShowConfirmationMessage, confirmationMessage);
                }
            }
        }

        #endregion

        #region メソッド定義
        /// <summary>
        /// バージョン情報を表示
        /// </summary>
        private void ShowVersion() {
            // Nothing is shown when both the version text and the license text are empty.
            string fullVersionText = BuildFullVersionText();

            if (!string.IsNullOrEmpty(fullVersionText)) {
                var caption = LmData.Properties.Resources.RES_VersionCap;
                var image = MessageBoxImage.None;
                var button = MessageBoxButton.OK;
                var defalut = MessageBoxResult.OK;
                var msg = new ConfirmationMessage2(fullVersionText, caption, image, button, defalut);
                MessengerHelper.Raise(InteractionMessageType.ShowMessage, msg);
            }
        }

        private string BuildShortVersionText() {
            // If AppVersion.Create returns null, the cache stays empty and creation is attempted
            // again on the next call.
            if (string.IsNullOrEmpty(cachedShortVersion)) {
                var version = AppVersion.Create();
                cachedShortVersion = version?.ToString(true) ?? string.Empty;
            }

            return cachedShortVersion;
        }

        private string BuildFullVersionText() {
            // The result is cached even when it is empty, but an empty cache means the text is
            // rebuilt on the next call.
            if (string.IsNullOrEmpty(cachedFullVersion)) {
                var sb = new StringBuilder();
                {
                    var version = BuildVersionText();
                    if (!string.IsNullOrEmpty(version)) {
                        sb = sb.Append(version);
                    }
                }
                {
                    var license = BuildLicenseText();
                    if (!string.IsNullOrEmpty(license)) {
                        // A blank line separates the two parts only when both are present. For
                        // example, version "V" and license "L" give V, newline, newline, L.
                        if (0 < sb.Length) {
                            sb = sb.AppendLine().AppendLine();
                        }
                        sb = sb.Append(license);
                    }
                }
                cachedFullVersion = sb.ToString();
            }

            return cachedFullVersion;
        }

        private string BuildVersionText() {
            var version = AppVersion.Create();
            if (version == null) {
                return string.Empty;
            }

            var versionStr = version.ToString(false);

            var strb = new StringBuilder();
            // Produces the product name, " Version: " and the version string on one line, followed
            // by a blank line and then the comments.
            strb.Append(version.ProductName).Append(" Version: ").AppendLine(versionStr).AppendLine();
            strb.Append(version.Comments);
            return strb.ToString();
        }

        private string BuildLicenseText() {
            var licenseFilePath = SystemFile.GetLicenseFilePath();
            // Any error while reading the license file is ignored and gives an empty string.
            if (File.Exists(licenseFilePath)) {
                try {
                    using (var sr = new StreamReader(licenseFilePath)) {
                        var strb = new StringBuilder();
                        strb.Append(sr.ReadToEnd());
                        return strb.ToString();
                    }
                } catch {
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 本体システム予約パスワードを入力
        /// </summary>
        private void InputSystemReservePass() {
            // With no provider registered, the typed text is cleared and nothing else happens.
            var provider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
            if ( provider == null ) {
                SystemReservePassText = string.Empty;
                return;
            }

            // 入力テキストを取得
            var password = SystemReservePassText;
            // Re-entering the current password does nothing.
            if ( provider.CurrentPassword != password ) {
                if ( provider.ValidatePassword( password ) ) {
                    provider.CurrentPassword = password;
                }
                else {
                    var message = LmData.Properties.Resources.RES_WrongPassword;
                    var caption = LmData.Properties.Resources.RES_Error;

                    var image = MessageBoxImage.None;
                    var button = MessageBoxButton.OK;
                    var defalut = MessageBoxResult.OK;

                    var msg = new ConfirmationMessage2(message, caption, image, button, defalut);
                    MessengerHelper.Raise(InteractionMessageType.ShowMessage, msg);

                    // A wrong entry also clears any password that was accepted earlier, not just
                    // the text box.
                    provider.CurrentPassword = string.Empty;
                    SystemReservePassText = string.Empty;
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts false. It is changed only through the two public methods below, and each raises
        /// PropertyChanged so bindings refresh.
        /// </summary>
        private bool enableServiceSystemWrite = false;
        public bool EnableServiceSystemWrite {
            get { return enableServiceSystemWrite; }
        }

        public void EnableServiceSystemWriting() {
            enableServiceSystemWrite = true;
            RaisePropertyChanged(nameof(EnableServiceSystemWrite));
        }
        public void DisableServiceSystemWriting() {
            enableServiceSystemWrite = false;
            RaisePropertyChanged(nameof(EnableServiceSystemWrite));
        }
    }
}
