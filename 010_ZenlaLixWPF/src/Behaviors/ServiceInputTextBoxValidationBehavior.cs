/*
 * Keeps a bound TextBox's text free of characters matched by a regular expression and no longer
 * than a maximum count, and pushes the text to its binding source when Enter is pressed. OnSetup
 * attaches weak TextChanged and PreviewKeyDown listeners under fixed tags, and OnCleanup disposes
 * all of them. ProcessInputText reacts to each edit by rewriting Text through InnerSetText.
 * InnerSetText sets a flag so that the TextChanged raised by that rewrite returns early instead of
 * being checked again.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using LmCore.Utility;
using Livet.EventListeners.WeakEvents;

namespace ZenlaLix.WPF.Behaviors
{
    public class ServiceInputTextBoxValidationBehavior : BehaviorBase<TextBox>
    {
        //--- 定数項目 ---
        // 無効パターンプロパティ
        public static readonly DependencyProperty InValidPatternProperty = DependencyProperty.Register(nameof(InvalidPattern), typeof(string), typeof(ServiceInputTextBoxValidationBehavior), new PropertyMetadata(default(string)));
        // 入力最大文字数プロパティ
        public static readonly DependencyProperty MaxCharCountProperty = DependencyProperty.Register(nameof(MaxCharCount), typeof(uint), typeof(ServiceInputTextBoxValidationBehavior), new PropertyMetadata((uint)0));

        //--- フィールド項目 ----
        // 入力値差し替え中フラグ
        private bool _supressInputTextChanged = false;

        //--- プロパティ項目 ---
        // 無効パターン
        public string InvalidPattern
        {
            get { return (string)GetValue(InValidPatternProperty); }
            set { SetValue(InValidPatternProperty, value); }
        }

        // 入力最大文字数
        public uint MaxCharCount
        {
            // Defaults to 0. With that value, ProcessInputText cuts every non-empty text to empty,
            // so a positive limit has to be set for any input to remain.
            get { return (uint)GetValue(MaxCharCountProperty); }
            set { SetValue(MaxCharCountProperty, value); }
        }

        //--- メソッド項目 ---
        // 初期化
        protected override void OnSetup()
        {
            // アソシエーションにTextBox単体が登録されていない場合はスルー
            var txb = AssociatedObject;
            // Without an associated TextBox, no listener is attached and the IME setting is left
            // unchanged.
            if (txb == null)
                return;

            // 入力/キーダウンイベントへのイベントハンドラを登録
            SubscribeTextChangedEvent(txb);
            SubscribeEnterKeyPressEvent(txb);

            // ATOK等の日本語入力モードによる入力は禁止(半角英数モードにて入力)
            InputMethod.SetIsInputMethodEnabled(txb, false);
        }

        // 終期化
        protected override void OnCleanup()
        {
            // 登録したイベントハンドラを解除
            RemoveAllTaggedDisposables();
        }

        // TextChangedイベントへのハンドラ登録
        private void SubscribeTextChangedEvent(TextBox textBox)
        {
            ThrowIf.Null(textBox, nameof(textBox));

            // Removing the tag first means a repeated call replaces the listener instead of
            // attaching a second one; the key listener below follows the same pattern.
            var tag = "AssociatedObject_TextChanged";

            // 既に追加済みであればRemove
            RemoveTaggedDisposable(tag);

            // 弱参照を用いたイベント登録(メモリリーク防止のため)
            var listener = new LivetWeakEventListener<TextChangedEventHandler, TextChangedEventArgs>(
                h => new TextChangedEventHandler(h),
                h => textBox.TextChanged += h,
                h => textBox.TextChanged -= h,
                ProcessInputText
            );

            // 登録したイベントハンドラを内部プロパティへ保持
            AddTaggedDisposable(tag, listener);
        }

        // PreviewKeyDownイベントへキーハンドラ登録
        private void SubscribeEnterKeyPressEvent(TextBox textBox)
        {
            ThrowIf.Null(textBox, nameof(textBox));

            var tag = "AssociatedObject_PressEnterkey";

            // 既に追加済みであればRemove
            RemoveTaggedDisposable(tag);

            // 弱参照を用いたキーイベント登録(メモリリーク防止のため)
            var listener = new LivetWeakEventListener<KeyEventHandler, KeyEventArgs>(
                h => new KeyEventHandler(h),
                h => textBox.PreviewKeyDown += h,
                h => textBox.PreviewKeyDown -= h,
                OnPreviewKeyDown
            );

            // 登録したハンドラを内部プロパティへ保持
            AddTaggedDisposable(tag, listener);
        }

        // 入力値のvalidation処理
        protected void ProcessInputText(object sender, TextChangedEventArgs e)
        {
            // 入力値差し替え中の場合は差し替えたことで発生したイベントのためスルー
            if (_supressInputTextChanged)
                return;

            // sender
            if (!(sender is TextBox txb) || txb != AssociatedObject)
                return;

            // 入力値にアルファベット・記号以外の文字が含まれている場合は
            // 記号以外の入力値を除去する
            string newInputtedTxt = txb.Text;
            // IsMatch succeeds when the pattern matches anywhere in the text, so one invalid
            // character rejects the whole latest edit. When this branch runs, the length limit is
            // not checked in this pass.
            if (InvalidPattern != null && Regex.IsMatch(newInputtedTxt, InvalidPattern))
            {
                if (e?.Changes.IsNullOrEmpty() ?? true)
                    return;

                // Only the first change is undone. For "ab" with "c" typed at the end, Offset 2
                // and AddedLength 1 give Remove(2, 1) = "ab", and the caret at 3 moves back to 2.
                var change = e.Changes.ToList()[0];
                int addTextLen = change.AddedLength;
                int afterChangeTextHeadIndex = change.Offset;
                var newTxt = newInputtedTxt.Remove(afterChangeTextHeadIndex, addTextLen);
                var nextCaretPosition = (txb.SelectionStart - addTextLen);
                InnerSetText(txb, newTxt);
                txb.SelectionStart = nextCaretPosition;
            }
            else if (newInputtedTxt.Length > MaxCharCount)
            {
                // 最大文字数以上は入力させない(最大文字数以上はカットする)
                var newTxt = newInputtedTxt.Remove((int)MaxCharCount, (int)(newInputtedTxt.Length - MaxCharCount));
                // Surplus characters at the end are dropped, not the latest edit. With a limit of
                // 5, "abcdefg" becomes "abcde" and the caret goes to 5.
                InnerSetText(txb, newTxt);
                txb.SelectionStart = (int)MaxCharCount;
            }
        }

        // 入力項目の値をセットする(イベントは発生しない)
        private void InnerSetText(TextBox txb, string text)
        {
            // Setting Text raises TextChanged synchronously, so the flag must be true during the
            // assignment for ProcessInputText to skip that event.
            _supressInputTextChanged = true;
            txb.Text = text;
            _supressInputTextChanged = false;
        }

        // キー押下時(PreviewKeyDown)
        protected void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox txb)
            {
                // Enter writes the current Text to the binding source at once, which matters when
                // the binding's update trigger is not every keystroke. Without a binding nothing
                // happens. The key is not marked handled, so it still reaches the TextBox.
                if (e.Key == Key.Return)
                {
                    var prop = TextBox.TextProperty;
                    var bindingExpression = BindingOperations.GetBindingExpression(txb, prop);
                    bindingExpression?.UpdateSource();
                }
            }
        }
    }
}
