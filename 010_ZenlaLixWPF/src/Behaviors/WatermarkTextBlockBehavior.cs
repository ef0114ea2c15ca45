/*
 * Shows a watermark text over a TextBlock while the block is visible and its Text is empty, using
 * a TextBlockAdorner attached to the block. OnSetup applies the initial state, then watches the
 * Text and IsVisible properties through property descriptors, and every change routes into
 * UpdateAdorner. Changing WatermarkText or Padding clears the cached adorner so that the next
 * attach uses the new values. The descriptor subscriptions are kept as tagged disposables, so
 * OnCleanup removes both in one call.
 */
using System;
using Livet.Behaviors;
using LmCore.Utility;
using Livet;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Behaviors
{
    public class WatermarkTextBlockBehavior : BehaviorBase<TextBlock>
    {
        /// <summary>
        /// WatermarkTextプロパティのIDです。
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty
            = DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(WatermarkTextBlockBehavior), new PropertyMetadata(string.Empty, OnWatermarkTextPropertyChanged));

        /// <summary>
        /// Paddingプロパティのプロパティです。
        /// </summary>
        public static readonly DependencyProperty PaddingProperty
            = DependencyProperty.Register(nameof(Padding), typeof(Thickness), typeof(WatermarkTextBlockBehavior), new PropertyMetadata(TextBlockAdorner.DefaultPadding, OnPaddingPropertyChanged));

        /// <summary>
        /// Holds the single adorner, created lazily with the WatermarkText and Padding current at
        /// creation. Null means it is rebuilt on the next display.
        /// </summary>
        private TextBlockAdorner _adorner;

        public WatermarkTextBlockBehavior()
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
            var behavior = o as WatermarkTextBlockBehavior;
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
            var behavior = o as WatermarkTextBlockBehavior;
            if (behavior is not null)
            {
                // Padding only takes effect when the adorner is constructed, so a padding change
                // needs the same cache reset as a text change.
                behavior.OnWatermarkTextChanged();
            }
        }

        /// <summary>
        /// ビヘイビアのアタッチ時処理です。
        /// </summary>
        protected override void OnSetup()
        {
            TextBlock? tbk = this.AssociatedObject;

            if (tbk is not null)
            {
                // Called before subscribing so that a block which is empty at attach time shows
                // the watermark immediately.
                UpdateAdorner(tbk);
                SubscribeTextChangedEvent(tbk);
                SubscribeIsVisibleChangedEvent(tbk);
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
            // If the property is set before attachment, AssociatedObject is null and nothing is
            // displayed. The cleared cache then lets OnSetup build the adorner from the final
            // values.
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
        /// TextBlockのTextプロパティ変更の監視を開始します。
        /// </summary>
        /// <param name="tbk">TextBlockクラスのインスタンス</param>
        private void SubscribeTextChangedEvent(TextBlock? tbk)
        {
            ThrowIf.Null(tbk, nameof(tbk));

            // The tag is the handler's name, which differs from the IsVisible tag, so the two
            // subscriptions never replace each other when cleared by tag.
            const string tag = nameof(AssociatedObject_TextChanged);

            RemoveTaggedDisposable(tag);

            // TextBlock has no TextChanged event, so Text changes are watched through the property
            // descriptor. The handler stays registered until the stored AnonymousDisposable runs
            // RemoveValueChanged.
            var descriptor = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));
            descriptor.AddValueChanged(tbk, AssociatedObject_TextChanged);

            AddTaggedDisposable(tag, new AnonymousDisposable(() => descriptor.RemoveValueChanged(tbk, AssociatedObject_TextChanged)));
        }

        /// <summary>
        /// TextBlockのIsVisibleChangedイベントの監視を開始します。
        /// </summary>
        /// <param name="tbk">TextBlockクラスのインスタンス</param>
        private void SubscribeIsVisibleChangedEvent(TextBlock? tbk)
        {
            ThrowIf.Null(tbk, nameof(tbk));

            // Removing this tag first makes a repeated call replace the earlier IsVisible handler
            // instead of registering it twice.
            const string tag = "AssociatedObject_IsVisibleChanged";

            RemoveTaggedDisposable(tag);

            var descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(TextBlock));
            descriptor.AddValueChanged(tbk, OnIsVisibleChanged);

            AddTaggedDisposable(tag, new AnonymousDisposable(() => descriptor.RemoveValueChanged(tbk, OnIsVisibleChanged)));
        }

        /// <summary>
        /// TextBlockのTextプロパティ変更時、アドーナ表示を切り替えます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void AssociatedObject_TextChanged(object? sender, EventArgs e)
        {
            UpdateAdorner(AssociatedObject);
        }

        /// <summary>
        /// TextBlockのIsVisibleChangedイベント発生時、アドーナ表示を切り替えます。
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
        /// <param name="tbk">TextBlockクラスのインスタンス</param>
        private void UpdateAdorner(TextBlock? tbk)
        {
            if (tbk is not null)
            {
                // Text is read at call time, so the result does not depend on which notification
                // caused the update.
                UpdateAdorner(tbk.Text, tbk);
            }
        }

        /// <summary>
        /// アドーナ表示を更新します。
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="adornedElement">アドーナの装飾対象の要素</param>
        private void UpdateAdorner(string text, UIElement adornedElement)
        {
            if (adornedElement is null)
            {
                return;
            }

            // Visible with "" attaches the watermark, visible with "Hello" detaches it, and not
            // visible detaches it regardless of the text. A null Text counts as empty.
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
