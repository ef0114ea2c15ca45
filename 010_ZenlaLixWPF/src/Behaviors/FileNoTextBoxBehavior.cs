/*
 * Limits a TextBox to digit entry and caps pasted text at four digits. The PreviewKeyDown listener
 * blocks Space. The KeyDown listener marks every other key as handled unless it is a digit,
 * Delete, Back or Tab pressed without Shift. Pasting is intercepted: the clipboard text is
 * filtered by ValidateValue and replaces the whole Text. Key and text listeners are weak listeners
 * stored under tagged keys, so OnCleanup can dispose all of them at once. The paste handler is
 * attached and detached separately.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Livet;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
    public class FileNoTextBoxBehavior : BehaviorBase<TextBox>
    {
        /// <summary>
        /// Only pasted text is cut to this many digits; the key handlers count nothing, so typed
        /// input is not limited here.
        /// </summary>
        private const int MaxLength = 4;

        protected override void OnSetup()
        {
            var tbx = AssociatedObject;
            if (tbx != null) {
                SubscribePreviewKeyDownEvent(tbx);
                SubscribeKeyDownEvent(tbx);
                SubscribeTextChangedEvent(tbx);

                // Paste is a data-object event rather than a key event, so the KeyDown filter
                // alone would not stop text arriving by paste.
                DataObject.AddPastingHandler(tbx, new DataObjectPastingEventHandler(TextBoxPasting));
            }
        }

        protected override void OnCleanup()
        {
            // Disposing the tagged listeners detaches the PreviewKeyDown, KeyDown and TextChanged
            // handlers.
            RemoveAllTaggedDisposables();

            var tbx = AssociatedObject;
            if (tbx != null) {
                DataObject.RemovePastingHandler(tbx, new DataObjectPastingEventHandler(TextBoxPasting));
            }
        }

        private void SubscribePreviewKeyDownEvent(TextBox tbx)
        {
            ThrowIf.Null(tbx, nameof(tbx));

            const string TaggedKey = "FileNoTextBox_PreviewKeyDown";
            // Removing any listener under the same key first keeps at most one subscription per
            // event if setup runs more than once.
            RemoveTaggedDisposable(TaggedKey);
            var wel = new LivetWeakEventListener<KeyEventHandler, KeyEventArgs>(
                h => new KeyEventHandler(h.Invoke),
                h => tbx.PreviewKeyDown += h,
                h => tbx.PreviewKeyDown -= h,
                OnPreviewKeyDown);
            AddTaggedDisposable(TaggedKey, wel);
        }

        private void SubscribeKeyDownEvent(TextBox tbx)
        {
            ThrowIf.Null(tbx, nameof(tbx));

            const string TaggedKey = "FileNoTextBox_KeyDown";
            RemoveTaggedDisposable(TaggedKey);
            var wel = new LivetWeakEventListener<KeyEventHandler, KeyEventArgs>(
                h => new KeyEventHandler(h.Invoke),
                h => tbx.KeyDown += h,
                h => tbx.KeyDown -= h,
                OnKeyDown);
            AddTaggedDisposable(TaggedKey, wel);
        }

        private void SubscribeTextChangedEvent(TextBox tbx)
        {
            ThrowIf.Null(tbx, nameof(tbx));

            const string TaggedKey = "FileNoTextBox_TextChanged";
            RemoveTaggedDisposable(TaggedKey);
            var wel = new LivetWeakEventListener<TextChangedEventHandler, TextChangedEventArgs>(
                h => new TextChangedEventHandler(h.Invoke),
                h => tbx.TextChanged += h,
                h => tbx.TextChanged -= h,
                OnTextChanged);
            AddTaggedDisposable(TaggedKey, wel);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox)) {
                return;
            }

            // Modifiers must equal exactly Shift to be blocked outright, so Shift+D1 is rejected
            // while Ctrl+D1 passes, because D1 lies in the allowed range. Any key outside the
            // listed ones, such as arrows or letters, is marked handled.
            e.Handled = e.KeyboardDevice.Modifiers == ModifierKeys.Shift ||
                // Disable key event like arrow key, ctrl+v, alt + ..
                !(
                // (D0 .. D9) ||
                Key.D0 <= e.Key && e.Key <= Key.D9 ||
                // (NumPad0 .. NumPad9) ||
                Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9 ||
                Key.Delete == e.Key ||
                Key.Back == e.Key ||
                Key.Tab == e.Key);
        }

        /// <summary>
        /// Space is rejected at the preview stage, before the KeyDown filter runs.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox)) {
                return;
            }

            // Disable key event of Space key.
            e.Handled = Key.Space == e.Key;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Clipboard data with no string form becomes an empty string, which then leaves the
            // text unchanged.
            string text = e.DataObject.GetData(typeof(string)) as string ?? string.Empty;

            text = ValidateValue(text);

            // The filtered digits replace the entire content instead of being inserted at the
            // caret; an all-non-digit paste changes nothing.
            if (sender is TextBox this_tbx && !string.IsNullOrEmpty(text)) {
                this_tbx.Text = text;
            }
            // The paste command is cancelled in every case, so the raw clipboard text is never
            // inserted.
            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        /// Keeps digits in their original order, drops everything else and stops after MaxLength
        /// digits. For example, "12-34-56" becomes "1234". The pattern matches ASCII 0 to 9 only,
        /// so full-width digits are dropped.
        /// </summary>
        private static string ValidateValue(string text)
        {
            StringBuilder sb = new StringBuilder();
            int count = 0;

            foreach (var c in text) {
                if (Regex.Match(c.ToString(), "^[0-9]$").Success) {
                    sb = sb.Append(c.ToString());
                    count++;
                    if (count >= MaxLength) {
                        break;
                    }
                }
            }
            return  sb.ToString();
        }
    }
}
