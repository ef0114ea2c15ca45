/*
 * A message-box style Dialog that picks which button is the default and focused one, and reports
 * which button closed it. Callers set Layout and DefaultResult before the template is applied,
 * because OnApplyTemplate reads both. It chooses the default button from DefaultResult and
 * otherwise falls back to the layout's OK or Yes button. Button_Click maps the clicked button to a
 * MessageBoxResult through ToResult, stores it and closes the window, so callers read
 * MessageBoxResult after the dialog closes.
 */
using System.Windows;
using System.Windows.Controls;
using Navi.Utilities;
using System.Windows.Threading;

namespace ZenlaLix.WPF.Dialogs {
    public partial class MessageBox2 : Dialog {
        MessageBoxButton _layout;
        MessageBoxResult _defaultResult;
        MessageBoxResult _dialogResult;

        public MessageBox2() {
            InitializeComponent();
        }

        public MessageBoxButton Layout { 
            private get {
                return this._layout;
            }
            set {
                _layout = value;
            } 
        }
        public MessageBoxResult DefaultResult {
            private get {
                return this._defaultResult;
            }
            set {
                this._defaultResult = value;
            }
        }
        public MessageBoxResult MessageBoxResult {
            get {
                return this._dialogResult;
            }
            private set {
                this._dialogResult = value;
            }
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            switch (this.Layout) {
                case MessageBoxButton.OK:
                    // With only an OK button, Esc also triggers OK, so the box can be dismissed
                    // without a separate Cancel button.
                    this.okButton.IsCancel = true;
                    break;
                case MessageBoxButton.OKCancel:
                    break;
                case MessageBoxButton.YesNoCancel:
                    break;
                case MessageBoxButton.YesNo:
                    break;
            }

            // DefaultResult wins when it names a button. For example, YesNo with DefaultResult
            // None gets null from the first overload, so Yes becomes the default.
            var defaultButton =
                this.GetDefaultButton(this.DefaultResult) ?? this.GetDefaultButton(this.Layout);

            if (defaultButton != null) {
                defaultButton.IsDefault = true;
                // Focus is requested through RunInDispatcherAsync rather than inline during the
                // template pass.
                this.RunInDispatcherAsync(() => defaultButton.Focus());
            }
        }

        /// <summary>
        /// None and any unlisted result return null, which lets the caller fall back to the
        /// layout-based choice.
        /// </summary>
        Button GetDefaultButton(MessageBoxResult result) {
            switch (result) {
                case MessageBoxResult.OK:
                    return this.okButton;
                case MessageBoxResult.Cancel:
                    return this.cancelButton;
                case MessageBoxResult.Yes:
                    return this.yesButton;
                case MessageBoxResult.No:
                    return this.noButton;
                case MessageBoxResult.None:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks the affirmative button for the layout; an unknown value returns null, leaving no
        /// default button.
        /// </summary>
        Button GetDefaultButton(MessageBoxButton layout) {
            switch (layout) {
                case MessageBoxButton.OK:
                case MessageBoxButton.OKCancel:
                    return this.okButton;
                case MessageBoxButton.YesNo:
                case MessageBoxButton.YesNoCancel:
                    return this.yesButton;
                default:
                    return null;
            }
        }

        /// <summary>
        /// OriginalSource identifies the clicked button. e.Handled is set even when the source is
        /// not a Button, so the click stops routing here.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            var button = e.OriginalSource as Button;
            if (button != null) {
                this.MessageBoxResult = this.ToResult(button);
                this.Close();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Compares by reference against the four named buttons; any other source maps to None.
        /// </summary>
        private MessageBoxResult ToResult(Button button) {
            if (this.yesButton == button) {
                return MessageBoxResult.Yes;
            } else if (this.noButton == button) {
                return MessageBoxResult.No;
            } else if (this.okButton == button) {
                return MessageBoxResult.OK;
            } else if (this.cancelButton == button) {
                return MessageBoxResult.Cancel;
            } else {
                return MessageBoxResult.None;
            }
        }
    }
}
