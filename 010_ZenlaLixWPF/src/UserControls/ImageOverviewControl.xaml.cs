/*
 * Keeps an image overview's viewport thumb and flying-direction arrows in step with an
 * ImageOverviewControlViewModel taken from the DataContext. On each DataContext change,
 * SetViewModel drops the old subscriptions and stores the new view model. It then listens weakly
 * to the view model's DirectionChanged event and redraws the arrows at once from its current mode
 * and direction. Thumb drags and left clicks become offsets passed to MoveViewport, so the view
 * model decides where the viewport ends up. ChangeDirection rebuilds the arrow container from
 * scratch on every call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using LmCore.MarkingData;
using Livet.EventListeners.WeakEvents;
using Navi.Utilities;
using Navi.ViewModels;

namespace ZenlaLix.WPF.UserControls
{
    public partial class ImageOverviewControl
    {
        /// <summary>
        /// View model in use, or null whenever the DataContext is anything else; the handlers check
        /// it for null or compare senders against it.
        /// </summary>
        private ImageOverviewControlViewModel _viewModel;

        /// <summary>
        /// コントロールを初期化する
        /// </summary>
        public ImageOverviewControl()
        {
            InitializeComponent();

            // Picks up a view model that is already the DataContext once InitializeComponent has
            // run.
            ImageOverviewControlViewModel vm;
            if ((vm = DataContext as ImageOverviewControlViewModel) != null)
            {
                SetViewModel(vm);
            }
        }

        /// <summary>
        /// ビューモデルを設定する
        /// </summary>
        /// <param name="newValue"></param>
        private void SetViewModel(ImageOverviewControlViewModel newValue)
        {
            // Reassigning the same view model returns early, so its subscription is not torn down
            // and rebuilt.
            if (_viewModel == newValue)
            {
                return;
            }

            // Listeners for the previous view model are removed before the field changes, so that
            // view model can no longer reach OnDirectionChanged.
            RemoveAllTaggedDisposables();
            _viewModel = newValue;

            if (newValue != null)
            {
                SubscribeDirectionChanged(newValue);
                // Draws the arrows from the current state immediately instead of waiting for the
                // next DirectionChanged.
                ChangeDirection(newValue.CurrentMode, newValue.CurrentDirection);
            }
        }

        /// <summary>
        /// DataContextが変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="a"></param>
        private void RootControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs a)
        {
            // Ignores notifications that were not raised for this control itself.
            if (sender != this)
            {
                return;
            }

            ImageOverviewControlViewModel vm;
            if ((vm = DataContext as ImageOverviewControlViewModel) != null)
            {
                SetViewModel(vm);
            }
            else
            {
                // Any other DataContext, including null, clears the view model, so thumb drags and
                // clicks stop having an effect.
                SetViewModel(null);
            }
        }

        /// <summary>
        /// ビューポートのTumbのドラッグ移動量が変化したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewportThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            _viewModel?.MoveViewport(e.HorizontalChange, e.VerticalChange);
        }

        /// <summary>
        /// マウスの左ボタンが押されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RootControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without the named thumb there is nothing to centre on the click point.
            if (viewportThumb == default(Thumb))
            {
                return;
            }

            if (_viewModel != null)
            {
                // TransformToAncestor gives the thumb's top-left corner in this control's
                // coordinates, the same space as the click position.
                Point thumbPoint = viewportThumb.TransformToAncestor(this).Transform(new Point(0, 0));
                Point clickPoint = e.GetPosition(this);
                // The delta moves the thumb's centre onto the click: a thumb at (10,20) sized
                // 30×20 with a click at (100,50) gives a target top-left of (85,40) and a call
                // MoveViewport(75, 20).
                double dist = clickPoint.X - viewportThumb.Width / 2.0;
                double duty = clickPoint.Y - viewportThumb.Height / 2.0;

                _viewModel.MoveViewport(dist - thumbPoint.X, duty - thumbPoint.Y);
            }
        }

        #region DirectionChanged

        /// <summary>
        /// DirectionChangedイベントの監視を開始
        /// </summary>
        /// <param name="vm"></param>
        private void SubscribeDirectionChanged(ImageOverviewControlViewModel vm)
        {
            // A fixed tag lets a repeated call replace the listener instead of stacking a second
            // one.
            string tag = "ImageOverviewControlViewModel_DirectionChanged";
            RemoveTaggedDisposable(tag);

            if (vm != null)
            {
                // The Livet weak listener attaches through the add and remove lambdas, so the view
                // model's event does not keep this control alive, and disposing the listener
                // detaches the handler.
                var observer
                    = new LivetWeakEventListener<EventHandler<ImageOverviewDirectionChangedEventArgs>, ImageOverviewDirectionChangedEventArgs>(
                        h => h.Invoke,
                        h => vm.DirectionChanged += h,
                        h => vm.DirectionChanged -= h,
                        OnDirectionChanged);
                AddTaggedDisposable(tag, observer);
            }
        }

        /// <summary>
        /// ビューモデルのDirectionChangedイベントが発行されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDirectionChanged(object sender, ImageOverviewDirectionChangedEventArgs e)
        {
            // The sender check drops events from a view model that is no longer the current one.
            if (e == null || sender != _viewModel)
            {
                return;
            }

            ChangeDirection(e.Mode, e.Direction);
        }

        /// <summary>
        /// インジケータの方向を変更する
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="direction"></param>
        private void ChangeDirection(FlyingModeOptions mode, FlyingDirectionOptions direction)
        {
            // Only FLYING mode shows arrows; any other mode empties the container and resets its
            // rows and columns to 0.
            if (mode == FlyingModeOptions.FLYING)
            {
                // Nine arrows go in one row for the X directions or one column for the Y
                // directions, rotated 0° for +X, 180° for -X, 270° for +Y and 90° for -Y.
                int arrowCount = 9;
                int rows = 0;
                int columns = 0;
                double angle = 0;
                // A direction outside these four cases leaves rows, columns and angle at 0, but
                // nine unrotated arrows are still added.
                switch (direction)
                {
                    case FlyingDirectionOptions.TO_PLUS_X:
                        rows = 0;
                        columns = arrowCount;
                        angle = 0;
                        break;
                    case FlyingDirectionOptions.TO_MINUS_X:
                        rows = 0;
                        columns = arrowCount;
                        angle = 180;
                        break;
                    case FlyingDirectionOptions.TO_PLUS_Y:
                        rows = arrowCount;
                        columns = 0;
                        angle = 270;
                        break;
                    case FlyingDirectionOptions.TO_MINUS_Y:
                        rows = arrowCount;
                        columns = 0;
                        angle = 90;
                        break;
                }

                flyingDirectionContainer.Rows = rows;
                flyingDirectionContainer.Columns = columns;
                // Old arrows are cleared before new ones are added, so repeated calls never
                // accumulate children.
                flyingDirectionContainer.Children.Clear();

                // TryFindResource returns null when arrowStyle cannot be found, which leaves the
                // paths unstyled.
                Style style = flyingDirectionContainer.TryFindResource("arrowStyle") as Style;
                for (int i = 0; i < arrowCount; i++)
                {
                    RotateTransform transform = new RotateTransform(angle);
                    // Each path gets its own transform, frozen so it becomes read-only.
                    transform.Freeze();

                    // The origin (0.5,0.5) rotates each arrow about its own centre.
                    Path path = new Path()
                    {
                        Style = style,
                        RenderTransformOrigin = new Point(0.5, 0.5),
                        RenderTransform = transform,
                    };

                    flyingDirectionContainer.Children.Add(path);
                }
            }
            else
            {
                flyingDirectionContainer.Rows = 0;
                flyingDirectionContainer.Columns = 0;
                flyingDirectionContainer.Children.Clear();
            }
        }


        #endregion
    }
}
