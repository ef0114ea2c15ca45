/*
 * Shows a watermark text over a PasswordBox while the box is visible and its password is empty,
 * using a TextBlockAdorner attached to the box. OnSetup sets the initial state and then watches
 * PasswordChanged and IsVisible. Those events, and any change to WatermarkText or Padding, all end
 * in UpdateAdorner, which chooses between attaching and detaching. One adorner is cached in
 * _adorner and rebuilt only after the text or padding changes. Both subscriptions are kept as
 * tagged disposables, so the single RemoveAllTaggedDisposables call in OnCleanup unhooks both of
 * them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Livet.Behaviors;
using LmCore.Utility;
using Livet;
using Livet.EventListeners.WeakEvents;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;
using System.ComponentModel;

namespace ZenlaLix.WPF.Behaviors
{
    public class WatermarkPasswordBoxBehavior : BehaviorBase<PasswordBox>
    {
        /// <summary>
        /// WatermarkTextプロパティのIDです。
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty
            = DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(WatermarkPasswordBoxBehavior), new PropertyMetadata(String.Empty, OnWatermarkTextPropertyChanged));

        /// <summary>
        /// Paddingプロパティのプロパティです。
        /// </summary>
        public static readonly DependencyProperty PaddingProperty
            = DependencyProperty.Register(nameof(Padding), typeof(Thickness), typeof(WatermarkPasswordBoxBehavior), new PropertyMetadata(TextBlockAdorner.DefaultPadding, OnPaddingPropertyChanged));

        /// <summary>
        /// Built lazily from WatermarkText and Padding as they are at the time of creation. Null
        /// means the next display builds a fresh adorner with the current values.
        /// </summary>
        private TextBlockAdorner _adorner;

        public WatermarkPasswordBoxBehavior()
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
            var behavior = o as WatermarkPasswordBoxBehavior;
            if (behavior is not null)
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
            var behavior = o as WatermarkPasswordBoxBehavior;
            if (behavior is not null)
            {
                // Padding is read only when the adorner is constructed, so a padding change goes
                // through the same cache reset as a text change.
                behavior.OnWatermarkTextChanged();
            }
        }

        /// <summary>
        /// ビヘイビアのアタッチ時処理です。
        /// </summary>
        protected override void OnSetup()
        {
            PasswordBox? pbx = AssociatedObject;
            if (pbx is not null)
            {
                // Runs before the subscriptions so that a box which starts empty shows the
                // watermark without waiting for a first PasswordChanged.
                UpdateAdorner(pbx);
                SubscribePasswordChangedEvent(pbx);
                SubscribeIsVisibleChangedEvent(pbx);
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
            // Dropping the cache makes the next GetOrCreateAdorner build a new adorner with the
            // new values. If the property is set before the behavior is attached, AssociatedObject
            // is null and only this reset happens, so OnSetup later builds the adorner from the
            // final values.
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
                _adorner = new TextBlockAdorner(adornedElement, this.WatermarkText, this.Padding);
            }

            return _adorner;
        }

        /// <summary>
        /// PasswordBoxのPasswordChangedイベントの監視を開始します。
        /// </summary>
        /// <param name="pbx">Passwordboxクラスのインスタンス</param>
        private void SubscribePasswordChangedEvent(PasswordBox pbx)
        {
            ThrowIf.Null(pbx, nameof(pbx));

            const string tag = nameof(AssociatedObject_PasswordChanged);

            // Clears anything under the same tag first, so calling this again replaces the earlier
            // listener rather than stacking a second one.
            RemoveTaggedDisposable(tag);

            // The weak listener is kept as a disposable under the tag, which is how cleanup
            // unhooks PasswordChanged.
            var listener = new LivetWeakEventListener<RoutedEventHandler, RoutedEventArgs>(
                h => new RoutedEventHandler(h),
                h => pbx.PasswordChanged += h,
                h => pbx.PasswordChanged -= h,
                AssociatedObject_PasswordChanged);

            AddTaggedDisposable(tag, listener);
        }

        /// <summary>
        /// PasswordBoxのIsVisibleChangedイベントの監視を開始します。
        /// </summary>
        /// <param name="pbx">Passwordboxクラスのインスタンス</param>
        private void SubscribeIsVisibleChangedEvent(PasswordBox pbx)
        {
            ThrowIf.Null(pbx, nameof(pbx));

            const string tag = "AssociatedObject_IsVisibleChanged";

            RemoveTaggedDisposable(tag);

            // IsVisible is watched through its property descriptor. The matching
            // RemoveValueChanged is wrapped in an AnonymousDisposable under a separate tag, so
            // cleanup detaches it along with the PasswordChanged listener.
            var descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(PasswordBox));
            descriptor.AddValueChanged(pbx, OnIsVisibleChanged);

            AddTaggedDisposable(tag, new AnonymousDisposable(() => descriptor.RemoveValueChanged(pbx, OnIsVisibleChanged)));
        }

        /// <summary>
        /// PasswordBoxのPasswordChangedイベント発生時、アドーナ表示を切り替えます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void AssociatedObject_PasswordChanged(object sender, RoutedEventArgs e)
        {
            UpdateAdorner(AssociatedObject);
        }

        /// <summary>
        /// PasswordBoxのIsVisibleChangedイベント発生時、アドーナ表示を切り替えます。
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
        /// <param name="pbx">Passwordboxクラスのインスタンス</param>
        private void UpdateAdorner(PasswordBox? pbx)
        {
            if (pbx is not null)
            {
                // The password is read fresh on every call, so the decision always reflects the
                // box's current content, whatever event triggered it.
                UpdateAdorner(pbx.Password, pbx);
            }
        }

        /// <summary>
        /// アドーナ表示を更新します。
        /// </summary>
        /// <param name="password">パスワード文字列</param>
        /// <param name="adornedElement">アドーナの装飾対象の要素</param>
        private void UpdateAdorner(string password, UIElement adornedElement)
        {
            if (adornedElement is null)
            {
                return;
            }
            
            // For example, visible with an empty password attaches the watermark, visible with
            // "abc" detaches it, and hidden with an empty password also takes the detach branch. A
            // null password counts as empty.
            if(adornedElement.IsVisible && string.IsNullOrEmpty(password))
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
