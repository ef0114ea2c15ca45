/*
 * Connects an image-viewing control to its ImageViewerViewModel. Mouse, wheel and pinch input go
 * to the view model with positions relative to the Image, and canvas size changes are reported to
 * it. In the other direction, weak listeners on the view model's two scroll-bar events copy its
 * ImageViewerScrollBarParam values onto the vertical and horizontal ScrollBars, either in full or
 * value only. While those copies run, the isScrollByCode flag is raised so the Scroll handlers do
 * not send the values back. Changing the DataContext disposes the old listeners and subscribes to
 * the new view model.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Navi.ViewModels;
using Livet.EventListeners.WeakEvents;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// ImageViewer.xaml の相互作用ロジック
    /// </summary>
    public partial class ImageViewer : UserControlEx
    {
        /// <summary>ViewModelへの参照</summary>
        private ImageViewerViewModel _viewModel;

        /// <summary>複数点タッチによる拡大縮小操作中の場合はtrueを格納する。</summary>
        private bool _isManipulating;

        /// <summary>スクロールバーのスクロールをコード上で行う場合はtrueを格納する。スクロールバーのコード上での処理は無限ループになりやすいため。</summary>
        private bool isScrollByCode;

        public ImageViewer()
        {
            this.InitializeComponent();

            // A DataContext that is already present at construction is picked up here; later
            // changes arrive through ImageViewer_DataContextChanged.
            if (DataContext is ImageViewerViewModel newValue)
            {
                SetViewModel(newValue);
            }
        }

        #region EVENT HANDLER

        /// <summary>ViewModelのセット時の処理</summary>
        private void SetViewModel(ImageViewerViewModel newValue)
        {
            // The same instance, including null twice, is a no-op, so the listeners are not torn
            // down and rebuilt.
            if (_viewModel == newValue) return;

            // Disposes the listeners on the previous view model before switching, so its scroll
            // events stop reaching this control.
            RemoveAllTaggedDisposables();
            _viewModel = newValue;

            if (newValue != null)
            {
                SubscribeScrollBarParamEvents(newValue);
                // Sends the current canvas size at once, because Canvas_SizeChanged only reports
                // later changes; before layout the size is 0 x 0.
                if (canvas != null)
                    newValue?.SetCanvasSize(new Size(canvas.ActualWidth, canvas.ActualHeight));
            }
        }

        /// <summary>ViewModelの設定時の登録/削除</summary>
        private void ImageViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender != this) return;

            if (DataContext is ImageViewerViewModel newValue)
            {
                SetViewModel(newValue);
            }
            else
            {
                // Any other DataContext, including null, detaches the view model; the input
                // handlers then do nothing because they call through _viewModel?.
                SetViewModel(null);
            }
        }

        #endregion EVENT HANDLER
        #region EVENT HANDLER:ScrollBar

        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Ignored while values are being copied in from the view model, so those values are
            // not echoed back.
            if (!isScrollByCode)
            {
                // The view model always gets both coordinates: the current horizontal value
                // together with the new vertical one.
                _viewModel?.OnScrollValueChanged(HorizontalScrollBar.Value, e.NewValue);
            }
        }

        private void HorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (!isScrollByCode)
            {
                _viewModel?.OnScrollValueChanged(e.NewValue, VerticalScrollBar.Value);
            }
        }

        private void SubscribeScrollBarParamEvents(ImageViewerViewModel vm)
        {
            // Fixed tags let a later call find and replace exactly these two listeners.
            var tagInit = "ImageViewerViewModel_ScrollBarParamInitialized";
            var tagChange = "ImageViewerViewModel_ScrollBarParamValueChanged";

            // Earlier entries under these tags are dropped before the new ones are added.
            RemoveTaggedDisposable(tagInit);
            RemoveTaggedDisposable(tagChange);

            if (vm != null)
            {
                // The Livet weak listener keeps the view model's event from holding this control
                // strongly; disposing it through the tagged container unsubscribes it.
                AddTaggedDisposable(tagInit,
                    new LivetWeakEventListener<EventHandler, EventArgs>(
                        h => new EventHandler(h),
                        h => vm.ScrollBarParamInitialized += h,
                        h => vm.ScrollBarParamInitialized -= h,
                        OnScrollBarParamInitialized
                    ));

                AddTaggedDisposable(tagChange,
                    new LivetWeakEventListener<EventHandler, EventArgs>(
                        h => new EventHandler(h),
                        h => vm.ScrollBarParamValueChanged += h,
                        h => vm.ScrollBarParamValueChanged -= h,
                        OnScrollBarParamValueChanged
                    ));
            }
        }

        private void OnScrollBarParamInitialized(object sender, EventArgs e)
        {
            // Acts only when the sender is the view model itself, and copies range, step sizes,
            // visibility and value in full.
            if (sender is ImageViewerViewModel vm)
            {
                try
                {
                    // Raised for the duration of the copy so the Scroll handlers skip anything
                    // that happens meanwhile.
                    isScrollByCode = true;
                    SyncScrollBarParam(VerticalScrollBar, vm.VerticalScrollBar);
                    SyncScrollBarParam(HorizontalScrollBar, vm.HorizontalScrollBar);
                    isScrollByCode = false;
                }
                catch
                {
                    // The flag is lowered before rethrowing so that a failed copy does not leave
                    // user scrolling ignored for good.
                    isScrollByCode = false;
                    throw;
                }
            }
        }

        private void OnScrollBarParamValueChanged(object sender, EventArgs e)
        {
            if (sender is ImageViewerViewModel vm)
            {
                try
                {
                    isScrollByCode = true;
                    // Only positions are copied here; range and thumb size stay as the last
                    // initialization set them.
                    SyncScrollBarValue(VerticalScrollBar, vm.VerticalScrollBar);
                    SyncScrollBarValue(HorizontalScrollBar, vm.HorizontalScrollBar);
                    isScrollByCode = false;
                }
                catch
                {
                    isScrollByCode = false;
                    throw;
                }
            }
        }

        private static void SyncScrollBarParam(ScrollBar scrollBar, ImageViewerScrollBarParam parameter)
        {
            // If either the bar or the parameter is missing, the bar is left untouched.
            if (scrollBar == null || parameter == null)
            {
                return;
            }

            // Visibility 表示/非表示設定
            scrollBar.Visibility = parameter.ScrollBarVisible ? Visibility.Visible : Visibility.Collapsed;

            // 矢印キー押下時にスクロールバーの値が変化する量
            scrollBar.SmallChange = parameter.ScrollMinChange;

            // スクロールバーの背景をクリック時にスクロールバーの値が変化する量
            scrollBar.LargeChange = parameter.ScrollMaxChange;

            // スクロールバーの値がとりうる最大値
            scrollBar.Maximum = parameter.ScrollMaxValue;

            // スクロールバーの値がとりうる最小値
            scrollBar.Minimum = parameter.ScrollMinValue;

            // スクロールバーの現在の値
            scrollBar.Value = parameter.ScrollValue;

            // Value was assigned after the new Maximum and Minimum, so WPF coerces it into that
            // range.
            var scrollExtent = scrollBar.Maximum - scrollBar.Minimum;
            var viewportSize = parameter.ViewportSize;
            // The thumb is sized only when the viewport is positive and smaller than the extent;
            // otherwise the bar is hidden, even if ScrollBarVisible was true.
            if (0 < viewportSize && viewportSize < scrollExtent)
            {
                // スクロールバーのつまみの大きさ
                double viewportArea = scrollExtent * viewportSize;
                // WPF draws the thumb as ViewportSize / (Maximum - Minimum + ViewportSize) of the
                // track, so this value makes the thumb take viewport/extent of it. For example,
                // with range 0..100 and viewport 20: 100*20/80 = 25, and 25/125 = 0.2, a thumb one
                // fifth of the track.
                double scrollableArea = scrollExtent - viewportSize;
                scrollBar.ViewportSize = viewportArea / scrollableArea;
            }
            else
            {
                scrollBar.ViewportSize = double.MaxValue; // スクロール動作しない
                scrollBar.Visibility = Visibility.Collapsed; // 非表示
            }
        }

        private static void SyncScrollBarValue(ScrollBar scrollBar, ImageViewerScrollBarParam parameter)
        {
            if (scrollBar == null || parameter == null)
            {
                return;
            }

            // Range and visibility are left as they are; only the position moves.
            scrollBar.Value = parameter.ScrollValue;
        }

        #endregion EVENT HANDLER::ScrollBar

        #region EVENT HANDLER::_imageCanvas

        private void ImageViewer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Left double-clicks count only over the Image and not over overviewControl, so clicks
            // inside that control never reach the view model here.
            if (e.ChangedButton == MouseButton.Left && Image.IsMouseOver && !overviewControl.IsMouseOver)
            {
                _viewModel?.OnMouseDoubleClick(e.GetPosition(Image));
            }
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Positions are taken relative to Image, the same frame the other mouse handlers
                // use.
                _viewModel?.OnMouseDown(e.GetPosition(Image));
            }
        }

        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are forwarded whatever the button state.
            _viewModel?.OnMouseMove(e.GetPosition(Image));
        }

        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Only a left-button release pairs with the press sent by Image_MouseDown.
                _viewModel?.OnMouseUp();
            }
        }

        private void Image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The raw wheel Delta is passed on, and its sign gives the direction.
            _viewModel?.OnMouseWheel(e.Delta);
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            _viewModel?.OnMouseLeave();
        }
        #endregion EVENT HANDLER::_imageCanvas

        #region EVENT HANDLER::Manipulation

        private void Image_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Manipulation coordinates are taken relative to the whole control.
            e.ManipulationContainer = this;
            e.Handled = true;
        }

        private void Image_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (e.OriginalSource is Image image)
            {
                // Two or more touch points start a pinch; the flag then stays true until inertia
                // starts, so lifting one finger mid-pinch keeps zooming.
                int manipulatorCount = e.Manipulators.Count();
                if (2 <= manipulatorCount)
                {
                    _isManipulating = true;
                }

                if (_isManipulating)
                {
                    // The scale values are deltas since the previous event, so 1.1 means ten
                    // percent larger than last time.
                    _viewModel?.ZoomByManipulation(e.DeltaManipulation.Scale.X, e.DeltaManipulation.Scale.Y);
                }
                else
                {
                    // A single-finger manipulation is cancelled, so it never zooms.
                    e.Cancel();
                }
            }
            // Marked handled whether or not the source was the Image.
            e.Handled = true;
        }

        private void Image_ManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            // The pinch ends when inertia would begin, so the next gesture has to reach two points
            // again.
            if (_isManipulating)
            {
                _isManipulating = false;
            }
            else
            {
                // With no pinch in progress there is no inertial movement.
                e.Cancel();
            }
            e.Handled = true;
        }

        #endregion EVENT HANDLER::Manipulation

        /// <summary>レイアウトが変更されたときの処理</summary>
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Equal sizes are skipped, and nothing is sent while no view model is attached;
            // SetViewModel sends the initial size.
            if (_viewModel != null && e.PreviousSize != e.NewSize)
            {
                _viewModel.SetCanvasSize(e.NewSize);
            }
        }
    }
}
