/*
 * Shows a watermark text over a TextBox while the box is visible and empty, using a
 * TextBlockAdorner attached to the box. OnSetup applies the initial state, then listens to the
 * TextChanged event through a weak listener and to the IsVisible property through its descriptor.
 * Both paths call UpdateAdorner, which attaches or detaches the adorner. A change to WatermarkText
 * or Padding clears the cached adorner so that it is rebuilt with the new values. OnCleanup
 * disposes every tagged subscription at once.
 */
using System;
using Livet.Behaviors;
using LmCore.Utility;
using Livet;
using Livet.EventListeners.WeakEvents;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Behaviors
{
    public class WatermarkTextBoxBehavior : BehaviorBase<TextBox>
    {
        /// <summary>
        /// WatermarkTextプロパティのIDです。
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty
            = DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(WatermarkTextBoxBehavior), new PropertyMetadata(string.Empty, OnWatermarkTextPropertyChanged));

        /// <summary>
        /// Paddingプロパティのプロパティです。
        /// </summary>
        public static readonly DependencyProperty PaddingProperty
            = DependencyProperty.Register(nameof(Padding), typeof(Thickness), typeof(WatermarkTextBoxBehavior), new PropertyMetadata(TextBlockAdorner.DefaultPadding, OnPaddingPropertyChanged));

        /// <summary>
        /// Cached adorner, built on first display from the WatermarkText and Padding of that
        /// moment. Null means the next display creates a new one.
        /// </summary>
        private TextBlockAdorner _adorner;

        public WatermarkTextBoxBehavior()
        { }

        /// <summary>
        /// 透かし表示するテキストを取得または設定します。
        /// </summary>
        public string WatermarkText
        {
            get { return (string)this.GetValue(WatermarkTextProperty); }
            set { this.SetValue(WatermarkTextProperty, value); }
        }

        /// <summary>
        /// WatermarkTextプロパティの変更通知に応答します
        /// </summary>
        /// <param name="o">依存関係オブジェクト</param>
        /// <param name="e">ハンドライベント情報</param>
        private static void OnWatermarkTextPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as WatermarkTextBoxBehavior;
            if(behavior is not null)
            {
                behavior.OnWatermarkTextChanged();
            }
        }

        /// <summary>
        /// Paddingプロパティの取得または設定です。
        /// </summary>
        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        /// <summary>
        /// Paddingプロパティの変更時処理
        /// </summary>
        /// <param name="o">依存関係オブジェクト</param>
        /// <param name="e">ハンドライベント情報</param>
        private static void OnPaddingPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as WatermarkTextBoxBehavior;
            if (behavior is not null)
            {
                // The adorner receives Padding only in its constructor, so a new padding is
                // applied by dropping the cached instance, just as for new text.
                behavior.OnWatermarkTextChanged();
            }
        }

        /// <summary>
        /// ビヘイビアのアタッチ時処理です。
        /// </summary>
        protected override void OnSetup()
        {
            TextBox? tbx = this.AssociatedObject;

            if (tbx is not null)
            {
                // Applied before subscribing so that an initially empty box gets its watermark
                // without waiting for a first TextChanged.
                UpdateAdorner(tbx);
                SubscribeTextChangedEvent(tbx);
                SubscribeIsVisibleChangedEvent(tbx);
            }
        }

        /// <summary>
        /// ビヘイビアのデタッチ時処理です。
        /// </summary>
        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        /// <summary>
        /// WatermarkTextが変更された時に呼び出されます。
        /// </summary>
        private void OnWatermarkTextChanged()
        {
            // Before attachment, AssociatedObject is null, so only the cache is cleared and
            // OnSetup later builds the adorner from the final values.
            _adorner = null;
            UpdateAdorner(AssociatedObject);
        }

        /// <summary>
        /// アドーナを取得または生成します。
        /// </summary>
        /// <param name="adornedElement">アドーナへ装飾される要素</param>
        /// <returns>アドーナ</returns>
        private TextBlockAdorner GetOrCreateAdorner(UIElement adornedElement)
        {
            if (_adorner is null)
            {
                _adorner = new TextBlockAdorner(adornedElement, WatermarkText, Padding);
            }

            return _adorner;
        }

        /// <summary>
        /// TextBoxのTextChangedイベントの監視を開始します。
        /// </summary>
        /// <param name="tbx">TextBoxクラスのインスタンス</param>
        private void SubscribeTextChangedEvent(TextBox? tbx)
        {
            // OnSetup calls this only after its own null check, so ThrowIf.Null acts as a guard
            // for other callers.
            ThrowIf.Null(tbx, nameof(tbx));

            // Using the handler's name as the tag keeps this subscription separate from the
            // IsVisible one. Removing it first makes a repeated call replace the listener rather
            // than add a second one.
            const string tag = nameof(AssociatedObject_TextChanged);

            RemoveTaggedDisposable(tag);

            // The listener is stored as a tagged disposable, which is how OnCleanup unhooks
            // TextChanged.
            var listener = new LivetWeakEventListener<TextChangedEventHandler, TextChangedEventArgs>(
                h => new TextChangedEventHandler(h),
                h => tbx.TextChanged += h,
                h => tbx.TextChanged -= h,
                AssociatedObject_TextChanged);

            AddTaggedDisposable(tag, listener);
        }

        /// <summary>
        /// TextBoxのIsVisibleChangedイベントの監視を開始します。
        /// </summary>
        /// <param name="tbx">TextBoxクラスのインスタンス</param>
        private void SubscribeIsVisibleChangedEvent(TextBox? tbx)
        {
            ThrowIf.Null(tbx, nameof(tbx));

            const string tag = "AssociatedObject_IsVisibleChanged";

            RemoveTaggedDisposable(tag);

            // IsVisible is watched through the property descriptor, and its RemoveValueChanged is
            // wrapped in an AnonymousDisposable so that cleanup detaches it as well.
            var descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(TextBox));
            descriptor.AddValueChanged(tbx, OnIsVisibleChanged);

            AddTaggedDisposable(tag, new AnonymousDisposable(() => descriptor.RemoveValueChanged(tbx, OnIsVisibleChanged)));
        }

        /// <summary>
        /// TextBoxのTextChangedイベント発生時、アドーナ表示を切り替えます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void AssociatedObject_TextChanged(object? sender, TextChangedEventArgs e)
        {
            UpdateAdorner(AssociatedObject);
        }

        /// <summary>
        /// TextBoxのIsVisibleChangedイベント発生時、アドーナ表示を切り替えます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void OnIsVisibleChanged(object? sender, EventArgs e)
        {
            UpdateAdorner(AssociatedObject);
        }

        /// <summary>
        /// アドーナ表示を更新します。
        /// </summary>
        /// <param name="tbx">TextBoxクラスのインスタンス</param>
        private void UpdateAdorner(TextBox? tbx)
        {
            if(tbx is not null)
            {
                // The current Text is passed each time, so the outcome depends only on the box's
                // state at this moment.
                UpdateAdorner(tbx.Text, tbx);
            }
        }

        /// <summary>
        /// アドーナ表示を更新します。
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="adornedElement">アドーナの装飾対象の要素</param>
        private void UpdateAdorner(string text, UIElement adornedElement)
        {
            if(adornedElement is null)
            {
                return;
            }

            // Visible and empty attaches the watermark, typing "a" detaches it, and deleting it
            // again reattaches it. Hiding the box detaches the adorner even when the box is empty,
            // and a null Text counts as empty.
            if (adornedElement.IsVisible && string.IsNullOrEmpty(text))
            {
                var adorner = GetOrCreateAdorner(adornedElement);
                adornedElement.AttachAdorner(adorner, true);
            }
            else
            {
                adornedElement.DetatchAdorner<TextBlockAdorner>();
            }
        }
    }
}
