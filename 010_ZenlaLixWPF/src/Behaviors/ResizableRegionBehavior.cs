/*
 * Places a ResizableRegionAdorner on the attached element while the element is visible, and
 * reports each region change as a Rect through RegionChangedAction. Setup adds or removes the
 * adorner, then watches IsVisible, and each visibility change queues the same update at
 * ContextIdle. If the adorner layer is missing or the element is not yet initialized, the update
 * queues itself again at Loaded priority. The one live adorner is held in _currentAdorner. The
 * size limits are copied into it when it is created and forwarded on each later change, and its
 * RegionChanged event is listened to weakly under one tag.
 */
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace ZenlaLix.WPF.Behaviors
{
    public class ResizableRegionBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Width and height limits default to 0 and positive infinity, which means no limit until
        /// they are set.
        /// </summary>
        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.Register(nameof(MinWidth), typeof(double), typeof(ResizableRegionBehavior),
                new PropertyMetadata(0d, new PropertyChangedCallback(OnMinWidthPropertyChanged)));

        public static readonly DependencyProperty MaxWidthProperty =
            DependencyProperty.Register(nameof(MaxWidth), typeof(double), typeof(ResizableRegionBehavior),
                new PropertyMetadata(double.PositiveInfinity, new PropertyChangedCallback(OnMaxWidthPropertyChanged)));

        public static readonly DependencyProperty MinHeightProperty =
            DependencyProperty.Register(nameof(MinHeight), typeof(double), typeof(ResizableRegionBehavior),
                new PropertyMetadata(0d, new PropertyChangedCallback(OnMinHeightPropertyChanged)));

        public static readonly DependencyProperty MaxHeightProperty =
            DependencyProperty.Register(nameof(MaxHeight), typeof(double), typeof(ResizableRegionBehavior),
                new PropertyMetadata(double.PositiveInfinity, new PropertyChangedCallback(OnMaxHeightPropertyChanged)));

        /// <summary>
        /// Registered without metadata, so the action defaults to null, and region changes are
        /// dropped until one is set.
        /// </summary>
        public static readonly DependencyProperty RegionChangedActionProperty =
            DependencyProperty.Register(nameof(RegionChangedAction), typeof(Action<Rect>), typeof(ResizableRegionBehavior));

        /// <summary>
        /// The adorner now in use, or null while the element is hidden. The limit callbacks and
        /// OnRegionChanged both read it.
        /// </summary>
        private ResizableRegionAdorner? _currentAdorner;

        public ResizableRegionBehavior()
        {
        }

        public double MinWidth
        {
            get { return (double)GetValue(MinWidthProperty); }
            set { SetValue(MinWidthProperty, value); }
        }

        /// <summary>
        /// Forwards only to an existing adorner. An adorner created later picks up the current
        /// value in GetOrCreateAdorner instead.
        /// </summary>
        private static void OnMinWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ResizableRegionBehavior behavior && behavior._currentAdorner != null)
                behavior._currentAdorner.MinWidth = (double)e.NewValue;
        }

        public double MaxWidth
        {
            get { return (double)GetValue(MaxWidthProperty); }
            set { SetValue(MaxWidthProperty, value); }
        }

        private static void OnMaxWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ResizableRegionBehavior behavior && behavior._currentAdorner != null)
                behavior._currentAdorner.MaxWidth = (double)e.NewValue;
        }

        public double MinHeight
        {
            get { return (double)GetValue(MinHeightProperty); }
            set { SetValue(MinHeightProperty, value); }
        }

        private static void OnMinHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d is ResizableRegionBehavior behavior && behavior._currentAdorner is not null)
                behavior._currentAdorner.MinHeight = (double)e.NewValue;
        }

        public double MaxHeight
        {
            get { return (double)GetValue(MaxHeightProperty); }
            set { SetValue(MaxHeightProperty, value); }
        }

        private static void OnMaxHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d is ResizableRegionBehavior behavior && behavior._currentAdorner is not null)
                behavior._currentAdorner.MaxHeight = (double)e.NewValue;
        }

        public Action<Rect> RegionChangedAction
        {
            get { return (Action<Rect>)GetValue(RegionChangedActionProperty); }
            set { SetValue(RegionChangedActionProperty, value); }
        }

        protected override void OnSetup()
        {
            FrameworkElement? associatedElement = this.AssociatedObject;
            if (associatedElement is null) return;

            UpdateAdorner(associatedElement);
            SubscribeIsVisibleChangedEvent(associatedElement);
        }

        protected override void OnCleanup()
        {
            this.RemoveAllTaggedDisposables();
        }

        private void UpdateAdorner(FrameworkElement adorned)
        {
            if (adorned is null) return;

            var layer = AdornerLayer.GetAdornerLayer(adorned);
            // There is no retry limit: each pass queues again at Loaded priority until a layer
            // exists and the element is initialized.
            if(layer is null || !adorned.IsInitialized)
            {
                BeginInvokeUpdateAdorner(adorned, DispatcherPriority.Loaded);
                return;
            }
            
            if (adorned.IsVisible)
            {
                // Reusing _currentAdorner when one exists means repeated updates while visible
                // keep one adorner and one RegionChanged listener.
                var adorner = GetOrCreateAdorner(adorned);
                adorned.AttachAdorner(adorner, true);
                SetCurrentAdorner(adorner);                
            }
            else
            {                
                // Hiding detaches from the element, and SetCurrentAdorner(null) then drops the
                // listener and abandons the old adorner. The next show therefore builds a new
                // adorner with the current limits.
                adorned.DetatchAdorner<ContentAdorner>();
                SetCurrentAdorner(null);
            }
        }

        private void BeginInvokeUpdateAdorner(FrameworkElement adorned, DispatcherPriority priority)
        {
            Action<FrameworkElement> action = (a) =>
            {
                this.UpdateAdorner(a);
            };
            
            // The element is passed as the argument to the queued delegate, and nothing is queued
            // when the element or its dispatcher is null.
            adorned?.Dispatcher?.BeginInvoke(priority, action, adorned);
        }

        private ResizableRegionAdorner GetOrCreateAdorner(UIElement adorned)
        {
            if (_currentAdorner == null)
            {
                ResizableRegionAdorner adorner = new(adorned)
                {
                    MinWidth = this.MinWidth,
                    MaxWidth = this.MaxWidth,
                    MinHeight = this.MinHeight,
                    MaxHeight = this.MaxHeight,
                };

                // Initialize runs after the limits are set in the initializer. The region listener
                // is attached before the adorner is attached to the element.
                adorner.Initialize();

                SubscribeRegionChangedEvent(adorner);
                return adorner;
            }
            else
                return _currentAdorner;
        }

        private void SubscribeRegionChangedEvent(ResizableRegionAdorner? adorner)
        {
            const string TagID = @"ResizableRegionAdorner_RegionChanged";
            this.RemoveTaggedDisposable(TagID);

            if (adorner is not null)
            {
                var listener = new LivetWeakEventListener<EventHandler<RegionChangedEventArgs>, RegionChangedEventArgs>(
                h => new EventHandler<RegionChangedEventArgs>(h.Invoke),
                h => adorner.RegionChanged += h,
                h => adorner.RegionChanged -= h,
                OnRegionChanged);

                this.AddTaggedDisposable(TagID, listener);
            }
        }

        private void OnRegionChanged(object? sender, RegionChangedEventArgs e)
        {
            // Events from an adorner that is no longer current are ignored. The action runs later
            // on the element's dispatcher at default priority.
            if (sender == _currentAdorner)
            {
                this.AssociatedObject?.Dispatcher?.BeginInvoke(new Action(() =>
                {
                    RegionChangedAction?.Invoke(e.Rect);
                }));
            }
        }

        private void SetCurrentAdorner(ResizableRegionAdorner? adorner)
        {            
            // _currentAdorner is cleared before the old adorner is abandoned, so nothing that
            // reads it during Abandon forwards limits to the old adorner or accepts its events.
            // Passing the adorner that is already current keeps it and its listener unchanged.
            var volatileAdorner = _currentAdorner;
            _currentAdorner = null;

            if (volatileAdorner != null && volatileAdorner != adorner)
            {
                this.SubscribeRegionChangedEvent(null);
                volatileAdorner?.Abandon();                
            }

            _currentAdorner = adorner;
        }

        private void SubscribeIsVisibleChangedEvent(UIElement uiElement)
        {
            ThrowIf.Null(uiElement, nameof(uiElement));
            const string TagID = @"AssociatedObject_IsVisibleChanged";

            this.RemoveTaggedDisposable(TagID);

            // Visibility is watched through a property descriptor's value-changed hook, and the
            // disposable removes the same handler from the same element.
            var descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(UIElement));            
            descriptor?.AddValueChanged(uiElement, this.OnIsVisibleChanged);

            this.AddTaggedDisposable(TagID, new Livet.AnonymousDisposable(() =>
            {
                descriptor!.RemoveValueChanged(uiElement, this.OnIsVisibleChanged);
            }));
        }

        private void OnIsVisibleChanged(object? sender, EventArgs e)
        {
            // Uses the current AssociatedObject rather than the sender, and waits for ContextIdle
            // so work queued at higher priority, including layout for the new visibility, runs
            // first.
            this.BeginInvokeUpdateAdorner(this.AssociatedObject, DispatcherPriority.ContextIdle);
        }
    }
}
