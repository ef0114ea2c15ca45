/*
 * Keeps an integer text box in which Text is what the user edits and ValueText holds the committed
 * value, either as a canonical integer string or as null. OnPreviewTextInput screens typing: it
 * builds the would-be text, lets a lone sign through by filling it to "+0" or "-0", and applies
 * accepted input itself. OnPasting screens pasting the same way. ValueText changes flow back to
 * Text through OnValueTextChanged and SetText, while SetValueText raises isSuppressTextUpdate so
 * that its own write does not rewrite Text. Parsing uses int.TryParse, so out-of-range numbers
 * count as invalid.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LmCore.Utility;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// 整数の入力に特化したTextBox。
    /// </summary>
    public class IntegerInputTextBox : NumericInputTextBox
    {
        /// <summary>
        /// 初期表示の文字列。
        /// </summary>
        private static readonly string DefaultText;

        /// <summary>
        /// True only while SetValueText runs, so the ValueText callback it triggers leaves the
        /// user's Text untouched.
        /// </summary>
        private bool isSuppressTextUpdate;

        /// <summary>
        /// ValueText依存関係プロパティを識別する。
        /// </summary>
        public static readonly DependencyProperty ValueTextProperty;

        /// <summary>
        /// 静的なコンストラクタ。
        /// </summary>
        static IntegerInputTextBox()
        {
            // The control starts out showing 0.
            DefaultText = 0.ToString();
            // IsValidValueText is handed over as the property's validation callback, and WPF
            // rejects any value for which such a callback returns false.
            ValueTextProperty = RegisterValueText(typeof(IntegerInputTextBox), new ValidateValueCallback(IsValidValueText));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerInputTextBox), new FrameworkPropertyMetadata(typeof(IntegerInputTextBox)));
            // Adds this type as an owner of the inherited routed event, so the event can also be
            // referenced through this class.
            ValueTextChangedEvent.AddOwner(typeof(IntegerInputTextBox));
        }

        /// <summary>
        /// <see cref="IntegerInputTextBox"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public IntegerInputTextBox()
        {
            // SetCurrentValue shows 0 without changing the value source, so a binding or style on
            // Text still takes effect.
            SetCurrentValue(TextProperty, DefaultText);
        }

        /// <summary>
        /// 値としてのテキスト。
        /// </summary>
        public override string ValueText
        {
            get { return (string)GetValue(ValueTextProperty); }
            set { SetValue(ValueTextProperty, value); }
        }

        /// <summary>
        /// ValueText依存関係プロパティが変更されたときのハンドラ。
        /// </summary>
        /// <param name="oldValue">変更前の値。</param>
        /// <param name="newValue">変更後の値。</param>
        protected override void OnValueTextChanged(string oldValue, string newValue)
        {
            // Reformats the value for display: "+5" becomes "5". Null or unparsable text becomes
            // empty, which SetText then turns into null through FillText.
            string valueText = newValue ?? string.Empty;
            string text = string.Empty;
            int? value = ParseText(valueText);
            if (value.HasValue)
                text = value.Value.ToString();
            SetText(text);
        }

        /// <summary>
        /// ValueText依存関係プロパティの検証メソッド。
        /// </summary>
        /// <param name="value">値。</param>
        /// <returns>値が有効な場合はtrue、無効な場合はfalse。</returns>
        public static bool IsValidValueText(object value)
        {
            // Accepts null or a string in canonical integer form; a value of any other type fails.
            if (value is string valueText)
                return IsValidValueTextFormat(valueText);
            return value == null;
        }

        /// <summary>
        /// 貼り付けられた文字列を検証する。
        /// </summary>
        /// <param name="pastedText">貼り付けられた文字列。</param>
        /// <returns>そのまま貼り付けてよい場合はtrue。</returns>
        protected override bool OnPasting(string pastedText)
        {
            // Builds the text as it would read after the paste. Example: with Text "123" and "2"
            // selected, pasting "45" gives "1453", which is valid, so the method returns true.
            string text = Text;
            if (0 <= SelectionStart && 0 < SelectionLength)
                text = text.Remove(SelectionStart, SelectionLength);
            text = text.Insert(SelectionStart, pastedText);

            int? value = ParseText(text);
            // Anything int.TryParse rejects, including values beyond the int range, blocks the
            // paste.
            if (!value.HasValue)
                return false;

            // 数値として解釈できるが書式が正しくない場合は、整形した文字列に置き換える。
            if (!IsValidValueTextFormat(text))
            {
                // Example: pasting "007" into an empty box parses as 7 but fails the format check.
                // "7" is written via RefreshText instead, and returning false cancels the original
                // paste.
                text = value.ToString();
                RefreshText(text, SelectionStart);
                return false;
            }
            return true;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);

            string input = e.Text ?? string.Empty;

            // 先頭の符号を除き、数字以外の入力は受け付けない。
            if (!string.IsNullOrEmpty(input))
            {
                // A sign is accepted only as the first character of the input chunk. A lone "-"
                // has no digits left after the sign and so passes this check.
                if (input.StartsWith("+") || input.StartsWith("-"))
                {
                    string digits = input.Remove(0, 1);
                    if (digits.Any(c => !char.IsDigit(c)))
                        e.Handled = true;
                }
                else if (input.Any(c => !char.IsDigit(c)))
                {
                    e.Handled = true;
                }
            }

            // 入力後の文字列を組み立てる。
            string text = Text;
            if (!e.Handled)
            {
                // The Insert key being toggled on means overwrite mode.
                if (Keyboard.IsKeyToggled(Key.Insert))
                {
                    // 上書きモード。
                    if (0 <= SelectionStart && 0 < SelectionLength)
                    {
                        text = text.Remove(SelectionStart, SelectionLength);
                        text = text.Insert(SelectionStart, input);
                    }
                    else
                    {
                        // Overwrites at most as many characters as are typed, and never past the
                        // end. Example: with Text "1234" and the caret at 2, typing "9" gives
                        // length 1 and "1294". With the caret at 4 the length is 0, so "9" is
                        // appended.
                        int overwriteLength = Math.Max(0, Math.Min(text.Length - SelectionStart, input.Length));
                        if (0 < overwriteLength)
                        {
                            text = text.Remove(SelectionStart, overwriteLength);
                            text = text.Insert(SelectionStart, input);
                        }
                        else
                        {
                            text = text.Insert(SelectionStart, input);
                        }
                    }
                }
                else
                {
                    // 挿入モード。
                    if (0 <= SelectionStart && 0 < SelectionLength)
                        text = text.Remove(SelectionStart, SelectionLength);
                    text = text.Insert(SelectionStart, input);
                }
            }

            if (!e.Handled)
            {
                // FillText turns a lone sign into "+0" or "-0", so a user can start typing a
                // negative number. Example: typing "-" into an empty box checks "-0", which
                // passes. Typing "5" after "0" gives "05", and typing toward "2147483648"
                // overflows; both are refused.
                string filledText = FillText(text);
                if (!IsValidValueTextFormat(filledText))
                    e.Handled = true;
            }

            if (!e.Handled)
            {
                // The unfilled text is written, so "-" stays as typed. Marking the event handled
                // keeps TextBox from inserting the characters a second time, and the caret moves
                // past the input.
                RefreshText(text, SelectionStart + input.Length);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Textプロパティを更新する。
        /// </summary>
        /// <param name="text">更新後の文字列。</param>
        protected override void SetText(string text)
        {
            // Skipped while SetValueText is committing.
            if (!isSuppressTextUpdate)
            {
                // Example: "-" becomes "-0", and blank text becomes null. Text is written only
                // when it does not already compare equal.
                string filledText = FillText(text);
                if (!StringHelper.CompareOrdinalIgnoreCase(Text, filledText))
                    Text = filledText;
            }
        }

        /// <summary>
        /// <para>ValueTextプロパティを更新する。</para>
        /// </summary>
        /// <param name="text">更新後の文字列。</param>
        /// <returns>ValueTextプロパティの値が更新されたときはtrue。</returns>
        protected override bool SetValueText(string text)
        {
            bool result = false;
            try
            {
                // The flag covers both conversion and assignment, and the finally block clears it
                // even if the ValueText setter throws.
                isSuppressTextUpdate = true;
                // Example: "+5" commits as "5", while "-" or "abc" commits as null.
                string convertedText = ConvertTextToValueText(text);
                if (!StringHelper.CompareOrdinalIgnoreCase(ValueText, convertedText))
                {
                    ValueText = convertedText;
                    result = true;
                }
            }
            finally
            {
                isSuppressTextUpdate = false;
            }
            return result;
        }

        /// <summary>
        /// 入力文字列をValueTextの形式に変換する。
        /// </summary>
        /// <param name="text">入力文字列。</param>
        /// <returns>変換後の文字列。数値として解釈できない場合はnull。</returns>
        private string ConvertTextToValueText(string text)
        {
            int? value = ParseText(text);
            if (!value.HasValue)
                return null;
            return value.Value.ToString();
        }

        /// <summary>
        /// 符号のみの入力を補完する。
        /// </summary>
        /// <param name="text">文字列。</param>
        /// <returns>補完後の文字列。空白のみの場合はnull。</returns>
        protected override string FillText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            // This is string concatenation: "-" becomes "-0", which parses as 0.
            if (text.Equals("+") || text.Equals("-"))
                text = text + 0;
            return text;
        }

        /// <summary>
        /// ValueTextとして有効な書式であるかを判定する。
        /// </summary>
        /// <param name="valueText">文字列。</param>
        /// <returns>有効な場合はtrue。</returns>
        private static bool IsValidValueTextFormat(string valueText)
        {
            // The parse check rejects out-of-range numbers before the pattern is tried.
            if (!ParseText(valueText).HasValue)
                return false;

            // The pattern is an optional sign followed by either a lone 0 or a nonzero first
            // digit. "10" and "-0" match; "01" and "+" do not.
            var regex = new Regex("^[\\+-]?(0$|[1-9]+[0-9]*$)", RegexOptions.None);
            return regex.IsMatch(valueText);
        }

        /// <summary>
        /// 文字列を整数として解釈する。
        /// </summary>
        /// <param name="text">文字列。</param>
        /// <returns>解釈できた場合は値、それ以外はnull。</returns>
        private static int? ParseText(string text)
        {
            // int.TryParse uses the current culture and allows a leading sign and surrounding
            // white space, so " 5" parses even though the format check rejects it.
            if (!string.IsNullOrEmpty(text) && int.TryParse(text, out int value))
                return value;
            return null;
        }
    }
}
