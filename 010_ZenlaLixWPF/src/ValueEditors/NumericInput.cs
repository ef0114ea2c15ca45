/*
 * Filters typing and pasting in a templated text box through IsValidText, records whether the user
 * changed the text in IsDirty, and raises ValueSettled when the edit is committed by Enter or by
 * loss of keyboard focus. OnApplyTemplate finds PART_TextBox, makes it the TargetObject and hooks
 * its events, so Value then reads that box. Edits that raise no text input, such as deletions, are
 * caught by snapshotting the text at the first key-down and comparing it at key-up.
 * NotifyValueSettled clears IsDirty before raising the event, so each edit is reported once.
 */
using LmCore.Utility;
using ZenlaLix.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// The template must supply PART_TextBox as a TInputControl; without it no input handlers are
    /// hooked and Value reads whatever TargetObject is otherwise set.
    /// </summary>
    [TemplatePart(Name = PART_TextBox, Type = typeof(Control))]
    public class NumericInput<TInputControl> : PropertyValueEditingControl
        where TInputControl : Control
    {
        /// <summary>
        /// Holds the templated PART_TextBox, or null when the part is missing or is not a
        /// TInputControl.
        /// </summary>
        protected TInputControl? textBox;
        private const string PART_TextBox = "PART_TextBox";

        /// <summary>
        /// Raised only by NotifyValueSettled, and only when an edit is pending.
        /// </summary>
        public event EventHandler<ValueSettledEventArgs>? ValueSettled;

        /// <summary>
        /// Yields null until both TargetObject and TargetProperty are set; for IntInput this is the
        /// text box's Text string.
        /// </summary>
        protected object? Value => (TargetObject is not null && TargetProperty is not null) ? TargetObject.GetValue(TargetProperty) : default;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            textBox = GetTemplateChild(PART_TextBox) as TInputControl;
            if (textBox is not null)
            {
                // Pointing TargetObject at the box makes Value and the editor's value binding use
                // it.
                TargetObject = textBox;
                textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                DataObject.AddPastingHandler(textBox, TextBox_Pasting);
            }

            // Raised after the wiring, so listeners that bind TargetObject already see the text
            // box.
            NotifyTemplateApplied();
        }

        /// <summary>
        /// データが編集されたかどうか
        /// </summary>
        protected bool IsDirty
        {
            get => isDirty;
            // Calls OnIsDirtyChanged on every assignment, even when the value is unchanged, so
            // overrides must tolerate repeated calls.
            private set
            {
                var old = isDirty;
                isDirty = value;
                OnIsDirtyChanged(old, value);
            }
        }
        private bool isDirty = false;

        private void TextBox_PreviewTextInput(object? sender, TextCompositionEventArgs e)
        {
            if (sender is not TextBox textBox)
            {
                return;
            }

            // In overwrite mode a selection is replaced, else as many characters as were typed,
            // capped at the characters after the caret: Text "1234", caret at 2, typing "9"
            // removes 1 and gives "1294". Otherwise only the selection is removed.
            var removeLength = Keyboard.IsKeyToggled(Key.Insert) ? (0 <= textBox.SelectionStart && 0 < textBox.SelectionLength ? textBox.SelectionLength : Math.Max(0, Math.Min(textBox.Text.Length - textBox.SelectionStart, e.Text.Length))) : textBox.SelectionLength;
            // Builds the text as it would read after this input, e.g. "12" with the caret at 1 and
            // "-" typed gives "1-2".
            var newText = textBox.Text.Remove(textBox.SelectionStart, removeLength).Insert(textBox.SelectionStart, e.Text);
            if (!IsValidText(newText))
            {
                // Handling the preview event keeps the character out of the box.
                e.Handled = true;
                return;
            }
            IsDirty = true;
        }

        private void TextBox_Pasting(object? sender, DataObjectPastingEventArgs e)
        {
            // Clipboard data without a string form is checked as an empty string.
            var pastedText = e.DataObject.GetData(typeof(string)) as string ?? string.Empty;
            if (!IsValidText(pastedText))
            {
                // CancelCommand stops the paste itself; Handled ends routing.
                e.CancelCommand();
                e.Handled = true;
                return;
            }
            IsDirty = true;
        }

        private void TextBox_LostKeyboardFocus(object? sender, RoutedEventArgs e)
        {
            // Compares any pending key snapshot first, so a deletion followed directly by a focus
            // change still counts as an edit.
            DetermineIsDirtyIfValueTextChanged();
            NotifyValueSettled();
        }

        /// <summary>
        /// Holds at most one entry: it is pushed only when empty and cleared after each pop.
        /// </summary>
        private readonly Stack<string> _prevTextsOnKeyInput = new Stack<string>();

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Keys from other parts of the template, such as a slider in a subclass, are left to
            // the default handling.
            if (!IsTextBoxInput(e.OriginalSource))
            {
                return;
            }

            // Only the first press of a held key takes a snapshot.
            if (e.IsRepeat)
            {
                return;
            }
            if (Key.Space == e.Key)
            {
                e.Handled = true;
                return;
            }
            else if (Key.Return == e.Key)
            {
                // Enter commits the same way as focus loss.
                DetermineIsDirtyIfValueTextChanged();
                NotifyValueSettled();
                e.Handled = true;
                return;
            }
            else if (_prevTextsOnKeyInput.Count < 1)
            {
                // The snapshot is taken only when the value is a string.
                if (Value is string valueText)
                {
                    _prevTextsOnKeyInput.Push(valueText);
                }
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            if (!IsTextBoxInput(e.OriginalSource))
            {
                return;
            }

            DetermineIsDirtyIfValueTextChanged();
        }

        /// <summary>
        /// True when the source is this control's box or GetAncestorFromType from the source yields
        /// that box; null gives false.
        /// </summary>
        private bool IsTextBoxInput(object originalSource)
        {
            if (originalSource is not null)
            {
                return (originalSource as TInputControl) switch
                {
                    var textBox and not null => textBox == this.textBox,
                    _ => (originalSource as DependencyObject) switch
                    {
                        var container and not null => container.GetAncestorFromType<TInputControl>() == this.textBox,
                        _ => false,
                    },
                };
            }
            return false;
        }

        /// <summary>
        /// Pops the snapshot, empties the stack and sets IsDirty when the text differs: snapshot
        /// "12", text "1" after Backspace. It never clears IsDirty, and does nothing without a
        /// snapshot.
        /// </summary>
        private void DetermineIsDirtyIfValueTextChanged()
        {
            if (_prevTextsOnKeyInput.Count > 0)
            {
                var lastText = _prevTextsOnKeyInput.Pop();
                _prevTextsOnKeyInput.Clear();

                if (Value is string currentText)
                {
                    // Null on either side is compared as an empty string.
                    if (!StringHelper.CompareOrdinal(currentText ?? string.Empty, lastText ?? string.Empty))
                    {
                        IsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// データ編集の確定処理を行います。
        /// </summary>
        protected void NotifyValueSettled()
        {
            // Focus loss or Enter without an edit raises nothing.
            if (!IsDirty)
            {
                return;
            }
            // Cleared before raising, so a nested call made from a handler returns at once.
            IsDirty = false;

            if (Value is string valueText && !IsValidText(valueText))
            {
                // The event then carries Value as read after UpdateTarget.
                UpdateTarget();
            }
            ValueSettled?.Invoke(this, new(Value));
        }

        /// <summary>
        /// データ編集の有無の状態が変更された場合に呼び出されます。
        /// </summary>
        /// <param name="oldValue">変更前のデータ編集の有無</param>
        /// <param name="newValue">変更後のデータ編集の有無</param>
        protected virtual void OnIsDirtyChanged(bool oldValue, bool newValue) { }
    }

    public class ValueSettledEventArgs : EventArgs
    {
        public ValueSettledEventArgs(object? newValue)
        {
            NewValue = newValue;
        }

        public object? NewValue { get; set; }
    }
}
