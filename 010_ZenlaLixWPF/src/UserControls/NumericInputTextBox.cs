/*
 * Abstract base for a text box that edits a number as text, keeping the visible Text apart from a
 * ValueText dependency property. Subclasses register ValueText through RegisterValueText, which
 * routes changes to OnValueTextChanged, and they supply the rules for pasting, completing text and
 * storing values. When focus leaves, the typed text is completed, stored as ValueText and written
 * back to the box, and ValueTextChanged is raised only if the stored value changed. IME input is
 * suspended, Enter moves focus to the next element, and a copy/cut/paste menu is added when none
 * is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// 数値入力テキストボックスの基底クラススです。
    /// </summary>
    public abstract class NumericInputTextBox : TextBox
    {
        /// <summary>
        /// ValueTextChanged ルーティッド イベントを識別します。
        /// </summary>
        public static readonly RoutedEvent ValueTextChangedEvent = EventManager.RegisterRoutedEvent("ValueTextChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(NumericInputTextBox));

        /// <summary>
        /// 数値の文字列を取得または設定します。
        /// </summary>
        public abstract string ValueText { get; set; }

        /// <summary>
        /// 数値の文字列が変更されたときに呼び出されます。
        /// </summary>
        /// <param name="oldValue">変更前の数値の文字列</param>
        /// <param name="newValue">変更後の数値の文字列</param>
        protected abstract void OnValueTextChanged(string oldValue, string newValue);

        /// <summary>
        /// テキストが貼り付けられたときに呼び出されます。
        /// </summary>
        /// <param name="pastedText">貼り付けられようとしているテキスト</param>
        /// <returns>続行するにはTrue</returns>
        protected abstract bool OnPasting(string pastedText);

        /// <summary>
        /// 文字列を設定します。
        /// </summary>
        /// <param name="text">設定文字列</param>
        protected abstract void SetText(string text);

        /// <summary>
        /// 数値の文字列を設定します。
        /// </summary>
        /// <param name="text">設定文字列</param>
        /// <returns>数値の文字列が変更された場合はTrue</returns>
        protected abstract bool SetValueText(string text);

        /// <summary>
        /// 文字列を補完します。
        /// </summary>
        /// <param name="text">変更文字列</param>
        /// <returns>補完後の文字列</returns>
        protected abstract string FillText(string text);

        /// <summary>
        /// Starts construction of this class.
        /// </summary>
        static NumericInputTextBox()
        {
            // Points the default style key at this base type, and derived types inherit this
            // metadata.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericInputTextBox), new FrameworkPropertyMetadata(typeof(NumericInputTextBox)));
        }

        /// <summary>
        /// Starts construction of this class.
        /// </summary>
        public NumericInputTextBox()
        {
            // Suspending the input method keeps IME composition out, so characters arrive as
            // typed.
            InputMethod.SetIsInputMethodSuspended(this, true);
            // Routes every paste into this box through the private OnPasting handler below.
            DataObject.AddPastingHandler(this, OnPasting);
        }

        /// <summary>
        /// ValueText依存関係プロパティを登録します。
        /// </summary>
        protected static DependencyProperty RegisterValueText(Type ownerType, ValidateValueCallback validateValueCallback)
        {
            // Each subclass calls this once for its own owner type. The default value is null, and
            // bindings are two-way unless a binding sets its own Mode.
            return DependencyProperty.Register(
                          "ValueText",
                          typeof(string),
                          ownerType,
                          new FrameworkPropertyMetadata(null, OnValueTextPropertyChanged)
                          {
                              BindsTwoWayByDefault = true,
                          },
                          validateValueCallback);
        }

        /// <summary>
        /// ValueText依存関係プロパティの値が変更されたときに呼び出されます。
        /// </summary>
        protected static void OnValueTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumericInputTextBox thisObj)
            {
                // Null values become empty strings, so OnValueTextChanged never receives null.
                var oldText = e.OldValue as string ?? string.Empty;
                var newText = e.NewValue as string ?? string.Empty;
                thisObj.OnValueTextChanged(oldText, newText);
            }
        }

        /// <summary>
        /// 数値の文字列が変更されたときに発生します。
        /// </summary>
        public event RoutedPropertyChangedEventHandler<string> ValueTextChanged
        {
            add { AddHandler(ValueTextChangedEvent, value); }
            remove { RemoveHandler(ValueTextChangedEvent, value); }
        }

        /// <summary>
        /// テキストが貼り付けられたときに呼び出されます。
        /// </summary>
        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data can be pasted. Other formats are cancelled, and string text is
            // cancelled when the subclass's OnPasting returns false.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var pastedText = e.DataObject.GetData(typeof(string)) as string ?? string.Empty;
                if (!OnPasting(pastedText))
                {
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// 標準コンテキストメニューを作成します。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A ContextMenu that is already set is kept; a menu is built only when none exists.
            if (ContextMenu == null)
            {
                var dafaultMenu = new System.Windows.Controls.ContextMenu();
                // The items are not focusable, so opening the menu does not pull keyboard focus
                // away from the box the commands act on.
                dafaultMenu.Items.Add(new MenuItem { Focusable = false, Command = ApplicationCommands.Copy });
                dafaultMenu.Items.Add(new MenuItem { Focusable = false, Command = ApplicationCommands.Cut });
                dafaultMenu.Items.Add(new MenuItem { Focusable = false, Command = ApplicationCommands.Paste });
                dafaultMenu.Focusable = false;
                ContextMenu = dafaultMenu;
            }
        }

        /// <summary>
        /// 文言補完処理
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // The old value is captured before SetValueText changes it, so the event can report
            // both values. The box is then overwritten with the stored ValueText, so it shows what
            // was accepted, which may differ from what was typed.
            var oldValue = ValueText;
            var fillText = FillText(Text);
            var updated = SetValueText(fillText);
            var newText = ValueText;
            SetText(newText);
            // The event is raised only when SetValueText reports a change, not on every loss of
            // focus.
            if (updated)
            {
                RaiseEvent(new RoutedPropertyChangedEventArgs<string>(oldValue, newText, ValueTextChangedEvent));
            }
            base.OnLostKeyboardFocus(e);
        }
        /// <summary>
        /// ストロークキーの入力待機
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Space and Return are swallowed on key down, so neither one reaches the text; Return
            // is handled on key up instead.
            if (Key.Space == e.Key || Key.Return == e.Key)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// ストロークキーの確定
        /// </summary>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            if (Key.Return == e.Key)
            {
                // Return commits the input by moving focus to the next element, which runs the
                // focus-loss completion above.
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }

        /// <summary>
        /// テキストボックスの文字とカーソル位置を更新します。
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="position">カーソル位置</param>
        protected void RefreshText(string text, int position)
        {
            // The caret is set after Text, so it is clamped against the new length.
            Text = text;
            SetSelectionStart(position);
        }

        /// <summary>
        /// カーソル位置を設定します。
        /// </summary>
        /// <param name="position">カーソル位置</param>
        protected void SetSelectionStart(int position)
        {
            // Clamps the position to 0..Text.Length. For example, 7 on "123" gives 3, and -2 gives
            // 0.
            var pos = Math.Max(0, Math.Min(position, this.Text.Length));
            this.SelectionStart = pos;
        }
    }
}
