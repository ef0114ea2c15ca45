/*
 * Keeps an IME composition from reaching a TextBox's bound Text source until the composition is
 * committed. PreviewTextInputStart raises a flag and PreviewTextInput clears it. TextChanged
 * pushes the Text binding to its source only while the flag is down, and PreviewTextInput pushes
 * it itself after clearing the flag. TextChanged uses a weak listener, while the two composition
 * events are attached through TextCompositionManager and detached by an AnonymousDisposable stored
 * under a key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Livet;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
    public class IgnoreImeTextChangedBehavior : BehaviorBase<TextBox>
    {
        /// <summary>
        /// True from the start of a text composition until the next PreviewTextInput. A composition
        /// that ends without that event leaves it true, and TextChanged then pushes nothing.
        /// </summary>
        private bool isImeUsing;

        protected override void OnSetup()
        {
            var textBox = AssociatedObject;
            if (null != textBox)
            {
                SubscribeTextChangedEvent(textBox);
                SubscribePreviewTextInputStartEvent(textBox);
                SubscribePreviewTextInputEvent(textBox);
           }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }
    
        private void SubscribeTextChangedEvent(TextBox tbx)
        {
            ThrowIf.Null(tbx, "tbx");

            var key = "AssociatedObject_TextChanged" ;
            RemoveTaggedDisposable(key);
            var disposable = new LivetWeakEventListener<TextChangedEventHandler, TextChangedEventArgs>(
                (h) => new TextChangedEventHandler(h.Invoke),
                (h) => tbx.TextChanged += h,
                (h) => tbx.TextChanged -= h,
                AssociatedObject_TextChanged);
            AddTaggedDisposable(key, disposable);
        }

        private void SubscribePreviewTextInputStartEvent(TextBox tbx)
        {
            ThrowIf.Null(tbx, "tbx");

            var key = "AssociatedObject_PreviewTextInputStart";
            RemoveTaggedDisposable(key);
            // PreviewTextInputStart is an attached event of TextCompositionManager, so the handler
            // is added here directly, and the disposable removes the same handler from the same
            // TextBox.
            TextCompositionManager.AddPreviewTextInputStartHandler(tbx, AssociatedObject_PreviewTextInputStart);
            var disposable = new AnonymousDisposable(() =>
                { TextCompositionManager.RemovePreviewTextInputStartHandler(
                    tbx, AssociatedObject_PreviewTextInputStart); });
            AddTaggedDisposable(key, disposable);
        }

        private void SubscribePreviewTextInputEvent(TextBox tbx)
        {
            ThrowIf.Null(tbx, "tbx");

            var key = "AssociatedObject_PreviewTextInput" ;
            RemoveTaggedDisposable(key);
            TextCompositionManager.AddPreviewTextInputHandler(tbx, AssociatedObject_PreviewTextInput);
            var disposable = new AnonymousDisposable(() =>
                { TextCompositionManager.RemovePreviewTextInputHandler(tbx, AssociatedObject_PreviewTextInput); });
            AddTaggedDisposable(key, disposable);
        }

        /// <summary>
        /// 対象TextBoxのTextが変更されたイベント。
        /// </summary>
        /// <param name="sender">イベントの出力元。</param>
        /// <param name="e"><see cref="TextChangedEventArgs"/></param>
        private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits made while composing, such as unconverted IME text, are not written to the
            // source.
            if (! this.isImeUsing)
            {
                UpdateSource(sender as TextBox);
            }
        }

        /// <summary>
        /// 対象TextBoxのテキスト入力を開始した時のイベント。
        /// </summary>
        /// <param name="sender">イベントの出力元。</param>
        /// <param name="e"><see cref="TextCompositionEventArgs"/></param>
        private void AssociatedObject_PreviewTextInputStart(object sender, TextCompositionEventArgs e)
        {
            this.isImeUsing = true;
        }

        /// <summary>
        /// 対象TextBoxのテキストを入力した時のイベント。
        /// </summary>
        /// <param name="sender">イベントの出力元。</param>
        /// <param name="e"><see cref="TextCompositionEventArgs"/></param>
        private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.isImeUsing = false;
            // Because the flag is already false, any TextChanged that follows the commit also
            // updates the source.
            UpdateSource(sender as TextBox);
        }

        /// <summary>
        /// Does nothing when the sender is not a TextBox or its Text has no binding. Otherwise it
        /// copies the current Text to the binding source, as an explicit update does.
        /// </summary>
        private void UpdateSource(TextBox tbx)
        {
            if (null != tbx)
            {
                var expression = tbx.GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    expression.UpdateSource();
                }
            }
        }
    }
}
