/*
 * Shows arbitrary content, laid out by an optional DataTemplate, in an adorner over the attached
 * element. The adorner is removed when either the behavior's IsVisible property or the element's
 * own visibility turns false. Changes to Content, ContentTemplate or IsVisible, the element's
 * visibility notifications and OnSetup all go through UpdateAdorner, which attaches or detaches
 * using the values it is given. When the element has no adorner layer yet, the update is retried
 * once at Loaded priority. One adorner instance is kept in a field and reused, with its child
 * replaced on each update.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;

using Livet;
using Livet.Commands;
using LmCore.Utility;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>一時要素貼り付け挙動の振る舞いクラス</summary>
    public class ContentAdornerBehavior : BehaviorBase<FrameworkElement>
    {
        #region 依存関係プロパティ定義

        /// <summary>一時要素の表示内容プロパティ</summary>
        public object? Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(
                nameof(Content),
                typeof(object),
                typeof(ContentAdornerBehavior),
                new PropertyMetadata(null, OnContentPropertyChanged)
                );

        /// <summary>
        /// 一時要素の表示内容プロパティ値変更時の挙動
        /// </summary>
        /// <param name="d">対象の<see cref="DependencyObject"/></param>
        /// <param name="e">対象のプロパティ変更時イベント引数</param>
        private static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // After a real change, the adorner is rebuilt from the behavior's current values;
            // before attach, AssociatedObject is null, so UpdateAdorner returns at once.
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            if (d is ContentAdornerBehavior self)
            {
                self.UpdateAdorner(self.AssociatedObject, self.Content, self.ContentTemplate, self.IsVisible);
            }
        }

        /// <summary>一時要素のテンプレートプロパティ</summary>
        public DataTemplate? ContentTemplate
        {
            get => (DataTemplate?)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register(
                nameof(ContentTemplate),
                typeof(DataTemplate),
                typeof(ContentAdornerBehavior),
                new PropertyMetadata(null, OnContentTemplatePropertyChanged)
                );

        /// <summary>
        /// 一時要素のテンプレートプロパティ値変更時の挙動
        /// </summary>
        /// <param name="d">対象の<see cref="DependencyObject"/></param>
        /// <param name="e">対象のプロパティ変更時イベント引数</param>
        private static void OnContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            if (d is ContentAdornerBehavior self)
            {
                self.UpdateAdorner(self.AssociatedObject, self.Content, self.ContentTemplate, self.IsVisible);
            }
        }

        /// <summary>一時要素の可視状態プロパティ</summary>
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(
                nameof(IsVisible),
                typeof(bool),
                typeof(ContentAdornerBehavior),
                new PropertyMetadata(true, OnIsVisiblePropertyChanged)
                );

        /// <summary>
        /// 一時要素の可視状態プロパティ値変更時の挙動
        /// </summary>
        /// <param name="d">対象の<see cref="DependencyObject"/></param>
        /// <param name="e">対象のプロパティ変更時イベント引数</param>
        private static void OnIsVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            if (d is ContentAdornerBehavior self)
            {
                self.UpdateAdorner(self.AssociatedObject, self.Content, self.ContentTemplate, self.IsVisible);
            }
        }

        #endregion // 依存関係プロパティ定義

        #region フィールド

        /// <summary>
        /// The adorner last attached by UpdateAdorner, or null after a detach; GetOrCreateAdorner
        /// reuses it instead of allocating a new one.
        /// </summary>
        private ContentAdorner? _currentAdorner = null;

        #endregion // フィールド

        #region コンストラクタ

        /// <summary>
        /// <see cref="ContentAdornerBehavior"/> クラスのデフォルト コンストラクタ
        /// </summary>
        public ContentAdornerBehavior()
        {
            // 空
        }

        #endregion //コンストラクタ

        #region メソッド

        /// <summary>派生振る舞い初期化</summary>
        protected override void OnSetup()
        {
            var element = AssociatedObject;
            if (element != null)
            {
                // Runs once immediately so content set before loading appears, then starts
                // listening for the element's visibility changes.
                UpdateAdorner(element, Content, ContentTemplate, IsVisible);
                SubscribeIsVisibleChangedEvent(element);
            }
        }

        /// <summary>派生振る舞い終了</summary>
        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        /// <summary>一時要素の貼り付けを更新する</summary>
        private void UpdateAdorner(UIElement? adorned, object? content, DataTemplate? contentTemplate, bool isVisible)
        {
            if( adorned == null) { return; }

            // GetAdornerLayer walks up the visual tree and returns null while no ancestor provides
            // an adorner layer, which is typical before the element is loaded.
            var adornerLayer = AdornerLayer.GetAdornerLayer(adorned);
            if (adornerLayer == null)
            {
                // NOTE : AdornerLayerが無い場合はローデッドまで待って再度実施する
                adorned.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action<UIElement, object?, DataTemplate?, bool>((adorned, content, contentTemplate, isVisible) =>
                {
                    // The arguments were captured when the retry was scheduled. It proceeds only
                    // if the behavior is still attached to the same element and a layer now
                    // exists; if there is still no layer, the update is dropped rather than
                    // retried again.
                    if (AssociatedObject == adorned && AdornerLayer.GetAdornerLayer(adorned) != null)
                    {
                        UpdateAdorner(adorned, content, contentTemplate, isVisible);
                    }
                }), adorned, content, contentTemplate, isVisible);
                return;
            }
            else
            {
                // Both must be true: for example, a Collapsed element with the behavior's
                // IsVisible left at true has adorned.IsVisible false, so the adorner is detached.
                if (adorned.IsVisible && isVisible)
                {
                    var adorner = GetOrCreateAdorner(adorned, content, contentTemplate);
                    adorned.AttachAdorner(adorner, true);
                    _currentAdorner = adorner;
                }
                else
                {
                    // Clearing the field means the next show creates a fresh adorner instead of
                    // reusing the detached one.
                    adorned.DetatchAdorner<ContentAdorner>();
                    _currentAdorner = null;
                }
            }
        }

        private ContentAdorner GetOrCreateAdorner(UIElement adorned, object? content, DataTemplate? contentTemplate)
        {
            // Reuses the current adorner if there is one, but always gives it a new
            // ContentPresenter, so a changed Content or template takes effect.
            var result = _currentAdorner ?? new ContentAdorner(adorned);
            // The presenter is made non-focusable, so keyboard focus does not move into the
            // overlay.
            result.Child = new ContentPresenter()
            {
                Content = content,
                ContentTemplate = contentTemplate,
                Focusable = false,
            };

            return result;
        }

        /// <summary>要素表示状態変更通知イベントの購読</summary>
        /// <param name="uIElement">対象のエレメント</param>
        private void SubscribeIsVisibleChangedEvent(UIElement uIElement)
        {
            ThrowIf.Null(uIElement, nameof(uIElement));

            var key = "AssociatedObject_IsVisibleChanged";
            RemoveTaggedDisposable(key);

            // Watches UIElement.IsVisible through the property descriptor; this handler is not
            // weak and is removed only when the tagged disposable below is disposed in OnCleanup.
            var descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(UIElement));
            if (descriptor != null)
            {
                descriptor.AddValueChanged(uIElement, OnIsVisibleChanged);
            }
            AddTaggedDisposable(key, new AnonymousDisposable(() =>
            {
                descriptor.RemoveValueChanged(uIElement, OnIsVisibleChanged);
            }));
        }
        #endregion

        #region イベント定義

        /// <summary>
        /// イベント：エレメント表示状態変更通知
        /// </summary>
        /// <param name="sender">事象発信者</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void OnIsVisibleChanged(object? sender, EventArgs e)
        {
            // Reads the behavior's current property values, so a visibility change uses the latest
            // content and template.
            UpdateAdorner(AssociatedObject, Content, ContentTemplate, IsVisible);
        }
        #endregion // イベント定義
    }
}
