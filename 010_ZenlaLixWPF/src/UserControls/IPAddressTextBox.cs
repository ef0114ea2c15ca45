/*
 * Keeps an IP-address text box in which Text is what the user edits and ValueText is the
 * committed, two-way-bindable value. A change to ValueText flows into Text through
 * OnValueTextPropertyChanged and SetText. When keyboard focus is lost, the typed Text is written
 * to ValueText and Text is reset from ValueText; ValueTextChanged is raised if the value changed.
 * The isSuppressTextUpdate flag stops that write from echoing back into Text mid-commit. The typed
 * text gets no format check here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LmCore.UserControls;
using LmCore.Utility;
using Livet.Messaging;
using Livet.Messaging.Windows;
using NetworkSetting = LmData.Communication.IPClient.NetworkSettingView;
using static LmData.Communication.IHostConnector;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// IPアドレスの入力に特化したTextBox。
    /// </summary>
    [DepictKey("4CEF3B46-4299-46CC-A5A3-58B5B8E8C234")]
    [NonLocalizedString]
    [TypeSplitter(":")]
    [Map(typeof(NetworkSetting.Network), typeof(IPAddressTextBox), PreferredBinding = MappingPreferredBinding.ValueText)]
    public class IPAddressTextBox : TextBox
    {
        /// <summary>
        /// ValueText依存関係プロパティを識別する。
        /// </summary>
        public static readonly DependencyProperty ValueTextProperty;

        /// <summary>
        /// ValueTextChangedイベントを識別する依存関係プロパティ。
        /// </summary>
        public static readonly RoutedEvent ValueTextChangedEvent;

        /// <summary>
        /// 静的なコンストラクタ。
        /// </summary>
        static IPAddressTextBox()
        {
            // Because ValueText binds two-way by default, a plain binding pushes committed input
            // back to its source. The callback keeps Text in step with every value change.
            ValueTextProperty = DependencyProperty.Register(nameof(ValueText), typeof(string), typeof(IPAddressTextBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnValueTextPropertyChanged)) { BindsTwoWayByDefault = true });
            // This bubbling event is raised only from OnLostKeyboardFocus, not when ValueText is
            // set in code or by a binding.
            ValueTextChangedEvent = EventManager.RegisterRoutedEvent(nameof(ValueTextChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(IPAddressTextBox));
            // Makes the control look up a default style keyed to its own type instead of
            // TextBox's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IPAddressTextBox), new FrameworkPropertyMetadata(typeof(IPAddressTextBox)));
        }

        public IPAddressTextBox()
        {
            // Suspending the input method editor keeps typed characters going straight into the
            // box as plain keystrokes.
            InputMethod.SetIsInputMethodSuspended(this, true);
        }
        public string ValueText
        {
            get { return (string)GetValue(ValueTextProperty); }
            set { SetValue(ValueTextProperty, value); }
        }

        /// <summary>
        /// ValueText依存関係プロパティが変更されたときのハンドラ。
        /// </summary>
        /// <param name="d">IPAddressTextBox クラス。</param>
        /// <param name="e">依存関係プロパティの詳細。</param>
        private static void OnValueTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so it routes the change to the instance whose property
            // changed.
            if (d is IPAddressTextBox textBox)
                textBox.OnValueTextChanged();
        }

        /// <summary>
        /// ValueText依存関係プロパティが変更されたときのハンドラ。
        /// </summary>
        private void OnValueTextChanged()
        {
            // A null ValueText is shown as an empty box.
            string text = string.Empty;
            if (ValueText != null)
            {
                text = ValueText.ToString();
            }
            SetText(text);
        }

        /// <summary>
        /// ValueTextの変更に応答して発生するイベント。
        /// </summary>
        public event RoutedPropertyChangedEventHandler<string> ValueTextChanged
        {
            add { AddHandler(ValueTextChangedEvent, value); }
            remove { RemoveHandler(ValueTextChangedEvent, value); }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Captured before the commit so the event can report both the old and the new value.
            string oldValueText = ValueText;

            // 入力値がValueTextに設定可能なら設定する。
            bool isModified = SetValueText(Text);

            // 入力に関わらず、ValueTextをもとにテキストを更新する。
            string newValueText = ValueText;

            // Reapplies ValueText to Text, since the property callback was suppressed during the
            // commit. SetText leaves Text alone when the two already compare equal.
            SetText(newValueText);

            // Raised only when SetValueText actually assigned a new value, so leaving the box
            // without edits fires nothing.
            if (isModified)
                RaiseEvent(new RoutedPropertyChangedEventArgs<string>(oldValueText, newValueText, ValueTextChangedEvent));

            // RoutedEventの本来の動作を行う。
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>
        /// Textプロパティを更新する。
        /// </summary>
        /// <param name="text">更新後の文字列。</param>
        private void SetText(string text)
        {
            // Skipped while a commit is in progress. Also skipped when
            // StringHelper.CompareOrdinalIgnoreCase reports Text equal to the new string, which
            // avoids needless writes.
            if (!this.isSuppressTextUpdate && !StringHelper.CompareOrdinalIgnoreCase(this.Text, text))
                this.Text = text;
        }

        /// <summary>
        /// <para>ValueTextプロパティを更新する。</para>
        /// </summary>
        /// <param name="text">更新後の文字列。</param>
        /// <returns>ValueTextプロパティの値が更新されたときはtrue。TextプロパティはValueTextに依存し、更新した場合は依存関数の更新処理経由でSetTextが呼び出される。</returns>
        private bool SetValueText(string text)
        {
            bool result = false;
            string convertedText = text.ToString();
            // No assignment happens when the current ValueText already compares equal, and the
            // method then returns false.
            if (!StringHelper.CompareOrdinalIgnoreCase(this.ValueText, convertedText))
            {
                try
                {
                    // The flag is raised before the assignment so the synchronous property-changed
                    // callback does not write back into Text. The finally block clears it even if
                    // the setter throws.
                    isSuppressTextUpdate = true;
                    this.ValueText = convertedText;
                    result = true;
                }
                finally
                {
                    isSuppressTextUpdate = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Set only inside SetValueText and read by SetText.
        /// </summary>
        private bool isSuppressTextUpdate;
    }
}
