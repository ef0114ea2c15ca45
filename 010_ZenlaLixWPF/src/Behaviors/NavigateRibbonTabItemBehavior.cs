/*
 * Sends clicks on ribbon tabs through a cancelable navigator instead of letting the tab control
 * switch tabs itself, then copies the navigator's result back onto tab selection. Setup finds the
 * RibbonTabControl inside the ribbon, forces current-item synchronization, swallows left clicks on
 * tab items and queues a navigation request for the page type stored on the clicked tab. When the
 * navigator reports completion, all tabs are deselected and the first one whose stored type
 * matches the completed item type is selected and focused. Both subscriptions are weak and kept
 * under tags, and a new Navigator value moves the completion listener to it.
 */
using Fluent;
using Livet;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;
using Navi.Utilities;
using ZenlaLix.WPF.AttachedProperties;
using ZenlaLix.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenlaLix.WPF.Behaviors
{
    public class NavigateRibbonTabItemBehavior : BehaviorBase<Ribbon>
    {
        public NavigateRibbonTabItemBehavior()
        {
        }

        /// <summary>
        /// Changing this value at any time moves the completion subscription to the new navigator,
        /// and null leaves no completion subscription.
        /// </summary>
        public ICancelableNavigation Navigator
        {
            get { return (ICancelableNavigation)GetValue(NavigatorProperty); }
            set { SetValue(NavigatorProperty, value); }
        }

        public static readonly DependencyProperty NavigatorProperty =
            DependencyProperty.Register(nameof(Navigator), typeof(ICancelableNavigation), typeof(NavigateRibbonTabItemBehavior), new PropertyMetadata(default(ICancelableNavigation), new PropertyChangedCallback(OnNavigatorPropertyChanged)));

        private static void OnNavigatorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NavigateRibbonTabItemBehavior)?.OnNavigatorChanged(e.NewValue as ICancelableNavigation);
        }

        protected override void OnSetup()
        {
            Ribbon associatedRibbon = this.AssociatedObject;
            if (associatedRibbon is null) return;

            // Setup does nothing if the ribbon or its tab control is not yet in the visual tree,
            // and nothing here tries again later.
            RibbonTabControl tabControl = VisualTreeHelperEx.GetDescendantFromType<RibbonTabControl>(associatedRibbon);
            if (tabControl is null) return;
            if (tabControl.IsSynchronizedWithCurrentItem != true) tabControl.IsSynchronizedWithCurrentItem = true;

            SubscribePreviewMouseLeftButtonDownEvent(tabControl);

            SubscribeNavigationCompleted(this.Navigator);
        }


        protected override void OnCleanup()
        {
            this.RemoveAllTaggedDisposables();
        }

        private void SubscribePreviewMouseLeftButtonDownEvent(RibbonTabControl tabControl)
        {
            ThrowIf.Null(tabControl, nameof(tabControl));
            const string TagID = @"TabControl_PreviewMouseLeftButtonDown";

            this.RemoveTaggedDisposable(TagID);

            var listener = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                handler => new MouseButtonEventHandler(handler.Invoke),
                handler => tabControl.PreviewMouseLeftButtonDown += handler,
                handler => tabControl.PreviewMouseLeftButtonDown -= handler,
                TabControl_PreviewMouseLeftButtonDown);

            this.AddTaggedDisposable(TagID, listener);
        }

        private void TabControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not RibbonTabControl) return;
            if (e.Source is not RibbonTabItem tabItem) return;

            // Marking the click handled stops the tab control from selecting the tab itself, so
            // selection changes only in OnNavigationCompleted, after the navigator has handled the
            // request.
            e.Handled = true;
            this.RequestNavigateAsync(tabItem);
        }

        private void RequestNavigateAsync(RibbonTabItem tabItem)
        {
            if (tabItem is null) return;

            // The request is queued at ContextIdle, so it runs after the current input processing.
            // The page type and Navigator are read at that later time, and a tab with no stored
            // Type or a missing navigator produces no request.
            var async = DispatcherHelper.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => 
            {                
                Type? pageType = this.GetPageType(tabItem);
                ICancelableNavigation? navigator = this.Navigator;

                if (pageType == null || navigator == null) 
                    return;

                navigator.RequestNavigate(pageType);
            }));            
        }

        private Type? GetPageType(RibbonTabItem tabItem)
        {
            // The tab's NavigationParameter attached value is used as the page type only when it
            // is a Type, and any other value gives null.
            return tabItem?.GetValue(RibbonProperties.NavigationParameterProperty) as Type;
        }

        private void OnNavigatorChanged(ICancelableNavigation newValue)
        {
            this.SubscribeNavigationCompleted(newValue);
        }

        private void SubscribeNavigationCompleted(ICancelableNavigation? navigator)
        {
            const string TagID = @"ICancelableNavigation_NavigationCompleted";
            // Clearing the tag first means a null navigator leaves no completion listener and a
            // new navigator replaces the old listener.
            this.RemoveTaggedDisposable(TagID);

            if (navigator is not null)
            {
                var listener = new LivetWeakEventListener<EventHandler<NavigationCompletedEventArgs>, NavigationCompletedEventArgs>(
                        h => new EventHandler<NavigationCompletedEventArgs>(h.Invoke),
                        h => navigator.NavigationCompleted += h,
                        h => navigator.NavigationCompleted -= h,
                        OnNavigationCompleted);

                this.AddTaggedDisposable(TagID, listener);
            }
        }

        private void OnNavigationCompleted(object? sender, NavigationCompletedEventArgs e)
        {
            IEnumerable<RibbonTabItem>? tabItems = (this.AssociatedObject is null ? null : VisualTreeHelperEx
                .GetDescendantFromType<RibbonTabControl>(this.AssociatedObject))?.Items?.OfType<RibbonTabItem>();
            if (tabItems == null) return;

            // All tabs are deselected first. If IsSelected is false, or no tab stores the
            // completed type, the ribbon is left with no selected tab.
            foreach (var item in tabItems)
            {
                if (item.IsSelected == true)
                    item.IsSelected = false;
            }

            if (e.IsSelected)
            {
                foreach (var item in tabItems)
                {
                    Type? navigationParameter = this.GetPageType(item);
                    // Only the first tab whose type equals e.ItemType is selected. Focus moves to
                    // it unless it is already focused, and in both cases the loop stops there.
                    if (navigationParameter == e.ItemType)
                    {
                        item.IsSelected = true;

                        if (item.IsFocused) break;
                        item.Focus();
                        return;
                    }
                }
            }
        }

    }
}
