/*
 * Keeps a ThumbnailViewer's thumbnail in step with a bound file row. On setup and on every
 * TargetFile change, the behavior queues a refresh on the viewer's ThumbnailViewerViewModel. While
 * the viewer is visible, it also listens weakly to that row's RefreshThumbnailRequested event so
 * the row can ask for another refresh. At most one such listener exists at a time, held under a
 * single tag.
 */
using Livet;
using Livet.EventListeners.WeakEvents;
using Navi.Utilities;
using Navi.ViewModels;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;
using System;
using System.Windows;

namespace ZenlaLix.WPF.Behaviors
{
    public class RefreshThumbnailViewerBehavior : BehaviorBase<ThumbnailViewer>
    {        
        public object TargetFile
        {
            get { return GetValue(TargetFileProperty); }
            set { SetValue(TargetFileProperty, value); }
        }

        public static readonly DependencyProperty TargetFileProperty =
            DependencyProperty.Register(nameof(TargetFile), typeof(object), typeof(RefreshThumbnailViewerBehavior), new PropertyMetadata(default(object), new PropertyChangedCallback(OnTargetFilePropertyChanged), new CoerceValueCallback(OnCoerceTargetFileValueCallback)));

        private static void OnTargetFilePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is RefreshThumbnailViewerBehavior behavior)
                behavior.OnTargetFileChanged(e.NewValue as FileRowInfoBase);
        }

        /// <summary>
        /// Coercion turns any value that is not a FileRowInfoBase into null, so OnTargetFileChanged
        /// receives only a file row or null.
        /// </summary>
        private static object? OnCoerceTargetFileValueCallback(DependencyObject o, object? baseValue)
        {
            if (o is RefreshThumbnailViewerBehavior && baseValue is FileRowInfoBase)
                return baseValue;
            return null;
        }


        public RefreshThumbnailViewerBehavior()
        {
        }

        protected override void OnSetup()
        {
            this.RefreshThumbnail(this.AssociatedObject, this.TargetFile as FileRowInfoBase);
        }

        protected override void OnCleanup()
        {
            this.RemoveAllTaggedDisposables();
        }

        private void OnTargetFileChanged(FileRowInfoBase? newValue)
        {
            RefreshThumbnail(this.AssociatedObject, newValue);
        }

        private void RefreshThumbnail(ThumbnailViewer? view, FileRowInfoBase? info)
        {
            // The old row's listener is removed first, so a hidden viewer, a missing view model or
            // a null row leaves nothing subscribed.
            this.SubscribeRefreshThumbnailRequestedEvent(null);

            if (view == null) return;

            if (view.DataContext is not ThumbnailViewerViewModel vm)
                return;

            // When the viewer is hidden or no row is given, the view model is still asked to
            // refresh, but with null as the target.
            FileRowInfoBase? refreshTarget = null;
            if (view.IsVisible && info != null)
            {
                refreshTarget = info;
                this.SubscribeRefreshThumbnailRequestedEvent(info);
            }

            // The refresh runs at ContextIdle, after pending layout and input work on the UI
            // dispatcher.
            DispatcherHelper.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, 
                new Action( () => vm.RefreshThumbnail(refreshTarget)));                     
        }        
        
        private void SubscribeRefreshThumbnailRequestedEvent(FileRowInfoBase? info)
        {
            const string TagId = @"RefreshThumbnailRequested";
            this.RemoveTaggedDisposable(TagId);

            if (info is not null)
            {
                var listener = new LivetWeakEventListener<EventHandler, EventArgs>(
                h => new EventHandler(h.Invoke),
                h => info.RefreshThumbnailRequested += h,
                h => info.RefreshThumbnailRequested -= h,
                OnRefreshThumbnailRequested);

                this.AddTaggedDisposable(TagId, listener);
            }
        }

        private void OnRefreshThumbnailRequested(object? sender, EventArgs e)
        {
            // A request re-enters RefreshThumbnail with the row that raised it, which subscribes
            // to that row again. The call is deferred so the row's event finishes before its
            // listener is replaced.
            DispatcherHelper.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                new Action(() => this.RefreshThumbnail(this.AssociatedObject, sender as FileRowInfoBase)));
        }
    }
}
