/*
 * Puts a draggable frame over an element placed on a Canvas, so the user can move it or resize it
 * from its corners, and reports the resulting rectangle when a drag ends. Initialize builds five
 * thumbs: one covering the whole element for moving and four small ones at the corners for
 * resizing. It then attaches weak DragDelta and DragCompleted listeners that are kept under string
 * tags. Move drags shift Canvas.Left and Canvas.Top and keep the element inside its parent. Corner
 * drags change the element's Width and Height and the move thumb's size, and every drag end raises
 * RegionChanged. Initialize must run before the first arrange, because ArrangeOverride uses the
 * thumb fields directly.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using LmCore.Utility;
using Livet;
using Livet.EventListeners.WeakEvents;
using Navi.Utilities;

namespace ZenlaLix.WPF.UserControls
{
    public class ResizableRegionAdorner : Adorner
    {
        /// <summary>
        /// Side length of each corner thumb, also used as the stroke width of the hatched band on
        /// the move thumb, so the band and the corner squares line up.
        /// </summary>
        private const double CornerThumbLength = 10.0;

        /// <summary>
        /// Visual children of the adorner in insertion order: the move thumb first, then the corner
        /// thumbs, so the corners draw on top of it and take hits first.
        /// </summary>
        private readonly VisualCollection _children;

        private Thumb _regionThumb;
        private Thumb _cornerThumbTL;
        private Thumb _cornerThumbTR;
        private Thumb _cornerThumbBL;
        private Thumb _cornerThumbBR;
        /// <summary>
        /// Holds the tagged weak-event listeners; Abandon disposes it and sets it to null, and
        /// SetTaggedDisposable creates a new one when it is needed.
        /// </summary>
        private LivetCompositeDisposable _disposables;

        public ResizableRegionAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            _children = new VisualCollection(this);
            _disposables = new LivetCompositeDisposable();
            // The adorner must take hit tests, or its thumbs would never receive the mouse drags.
            IsHitTestVisible = true;
            AllowDrop = false;
        }

        public event EventHandler<RegionChangedEventArgs> RegionChanged;

        internal void Initialize()
        {
            // Calling Initialize again first detaches the old listeners and removes the old
            // thumbs, so the handles never end up doubled.
            if (VisualChildrenCount != 0) { Abandon(); }
            _children.Add(_regionThumb = BuildRegionThumb(Cursors.SizeAll));
            _children.Add(_cornerThumbTL = BuildCornerThumb(Cursors.SizeNWSE, HorizontalAlignment.Left, VerticalAlignment.Top));
            _children.Add(_cornerThumbTR = BuildCornerThumb(Cursors.SizeNESW, HorizontalAlignment.Right, VerticalAlignment.Top));
            _children.Add(_cornerThumbBL = BuildCornerThumb(Cursors.SizeNESW, HorizontalAlignment.Left, VerticalAlignment.Bottom));
            _children.Add(_cornerThumbBR = BuildCornerThumb(Cursors.SizeNWSE, HorizontalAlignment.Right, VerticalAlignment.Bottom));
            // Subscribing comes after all five fields are assigned, because each listener is bound
            // to the thumb instance held at that moment.
            SubscribeThumbEvents();
        }

        /// <summary>
        /// Releases every drag listener and removes the thumbs from the visual tree; a later
        /// Initialize rebuilds both.
        /// </summary>
        internal void Abandon()
        {
            CompositeDisposableHelper.SafeDispose(_disposables);
            this._disposables = null;
            _children.Clear();
        }

        protected override int VisualChildrenCount
        {
            get { return _children.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // ElementAtOrDefault returns null for an index outside the range instead of throwing.
            return _children.Cast<Visual>().ElementAtOrDefault(index);
        }

        /// <summary>
        /// The move thumb fills the whole adorned area, and each corner thumb sits fully inside its
        /// corner. For w=200 and h=100: TL at (0,0), TR at (190,0), BL at (0,90), BR at (190,90),
        /// each 10 by 10.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var r = base.ArrangeOverride(finalSize);
            var w = r.Width;
            var h = r.Height;
            var adornedSize = new Size(w, h);
            _regionThumb.Arrange(new Rect(new Point(0, 0), adornedSize));
            var cornerThumbSize = new Size(CornerThumbLength, CornerThumbLength);
            double leftX = 0.0;
            double rightX = w - CornerThumbLength;
            double topY = 0.0;
            double bottomY = h - CornerThumbLength;
            _cornerThumbTL.Arrange(new Rect(new Point(leftX, topY), cornerThumbSize));
            _cornerThumbTR.Arrange(new Rect(new Point(rightX, topY), cornerThumbSize));
            _cornerThumbBL.Arrange(new Rect(new Point(leftX, bottomY), cornerThumbSize));
            _cornerThumbBR.Arrange(new Rect(new Point(rightX, bottomY), cornerThumbSize));
            return r;
        }

        /// <summary>
        /// The template stacks a 1-pixel black outline and a 10-wide hatched border in a Grid. The
        /// transparent fills keep the interior hit-testable, so a drag anywhere inside the element
        /// moves it.
        /// </summary>
        private Thumb BuildRegionThumb(Cursor cursor)
        {
            var roundRect = new FrameworkElementFactory(typeof(Rectangle));
            roundRect.SetValue(Shape.StrokeProperty, Brushes.Black);
            roundRect.SetValue(Shape.StrokeThicknessProperty, 1.0);
            roundRect.SetValue(Shape.FillProperty, Brushes.Transparent);
            var g = new GeometryDrawing()
            {
                Pen = new Pen(Brushes.Black, 1.0),
                Geometry = Geometry.Parse("M0,5 L5,0 M-2,2 L2,-2 M3,7 L7,3"),
            };
            // Absolute 5-by-5 viewport and viewbox units with tiling repeat the stroke pattern
            // every 5 device-independent units, whatever the element's size.
            var b = new DrawingBrush(g)
            {
                Viewport = RectHelper.Create(0, 0, 5, 5),
                ViewportUnits = BrushMappingMode.Absolute,
                Viewbox = RectHelper.Create(0, 0, 5, 5),
                ViewboxUnits = BrushMappingMode.Absolute,
                TileMode = TileMode.Tile
            };
            var dashedRect = new FrameworkElementFactory(typeof(Rectangle));
            dashedRect.SetValue(Shape.StrokeProperty, b);
            dashedRect.SetValue(Shape.StrokeThicknessProperty, CornerThumbLength);
            dashedRect.SetValue(Shape.FillProperty, Brushes.Transparent);
            var container = new FrameworkElementFactory(typeof(Grid));
            container.AppendChild(roundRect);
            container.AppendChild(dashedRect);
            var thumbTemplate = new ControlTemplate(typeof(Thumb))
            {
                VisualTree = container,
            };
            // The size is taken from the element's RenderSize when the thumb is built. After that,
            // only the corner-drag handlers change it.
            return new Thumb
            {
                Cursor = cursor,
                Height = AdornedElement.RenderSize.Height,
                Width = AdornedElement.RenderSize.Width,
                Template = thumbTemplate
            };
        }

        /// <summary>
        /// The alignment values do more than place the thumb: OnCornerThumbDragDelta reads them to
        /// decide which edges a drag moves.
        /// </summary>
        private Thumb BuildCornerThumb(Cursor cursor, HorizontalAlignment hAlignment, VerticalAlignment vAlignment)
        {
            var roundRect = new FrameworkElementFactory(typeof(Rectangle));
            roundRect.SetValue(Shape.StrokeProperty, Brushes.Black);
            roundRect.SetValue(Shape.StrokeThicknessProperty, 1.0);
            roundRect.SetValue(Shape.FillProperty, Brushes.White);
            var thumbTemplate = new ControlTemplate(typeof(Thumb))
            {
                VisualTree = roundRect,
            };
            return new Thumb
            {
                Cursor = cursor,
                HorizontalAlignment = hAlignment,
                VerticalAlignment = vAlignment,
                Height = CornerThumbLength,
                Width = CornerThumbLength,
                Template = thumbTemplate
            };
        }

        /// <summary>
        /// Each tag identifies one thumb and event pair, so subscribing again replaces a listener
        /// instead of adding a second one.
        /// </summary>
        private void SubscribeThumbEvents()
        {
            SetTaggedDisposable("RegionThumb_DragDelta", CreateDragDeltaListener(_regionThumb, OnRegionThumbDragDelta));
            SetTaggedDisposable("CornerThumbTL_DragDelta", CreateDragDeltaListener(_cornerThumbTL, OnCornerThumbDragDelta));
            SetTaggedDisposable("CornerThumbTR_DragDelta", CreateDragDeltaListener(_cornerThumbTR, OnCornerThumbDragDelta));
            SetTaggedDisposable("CornerThumbBL_DragDelta", CreateDragDeltaListener(_cornerThumbBL, OnCornerThumbDragDelta));
            SetTaggedDisposable("CornerThumbBR_DragDelta", CreateDragDeltaListener(_cornerThumbBR, OnCornerThumbDragDelta));
            SetTaggedDisposable("RegionThumb_DragCompleted", CreateDragCompletedListener(_regionThumb, OnThumbDragCompleted));
            SetTaggedDisposable("CornerThumbTL_DragCompleted", CreateDragCompletedListener(_cornerThumbTL, OnThumbDragCompleted));
            SetTaggedDisposable("CornerThumbTR_DragCompleted", CreateDragCompletedListener(_cornerThumbTR, OnThumbDragCompleted));
            SetTaggedDisposable("CornerThumbBL_DragCompleted", CreateDragCompletedListener(_cornerThumbBL, OnThumbDragCompleted));
            SetTaggedDisposable("CornerThumbBR_DragCompleted", CreateDragCompletedListener(_cornerThumbBR, OnThumbDragCompleted));
        }

        private void OnRegionThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moving keeps the size. The element's current ActualWidth and ActualHeight are passed
            // in, so the clamp keeps the whole element inside the parent.
            if(AdornedElement is FrameworkElement adorned && sender is Thumb)
            {
                MoveLeftPosition(adorned, e.HorizontalChange, adorned.ActualWidth);
                MoveTopPosition(adorned, e.VerticalChange, adorned.ActualHeight);
                e.Handled = true;
            }
        }

        private void OnCornerThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (AdornedElement is FrameworkElement adorned)
            {
                if(sender is Thumb thumb)
                {
                    // Auto sizes and unset Canvas positions are NaN. Without this step the
                    // arithmetic below would give NaN, and the checks against the far edges would
                    // have no parent limit.
                    PrepareResize(adorned);
                    // The vertical edge is handled before the horizontal one, and the two are
                    // independent: a diagonal drag can succeed on one axis and be rejected on the
                    // other.
                    switch (thumb.VerticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            OnMoveTopSideThumb(adorned, e.VerticalChange);
                            break;
                        case VerticalAlignment.Bottom:
                            OnMoveBottomSideThumb(adorned, e.VerticalChange);
                            break;
                        default:
                            break;
                    }
                    switch (thumb.HorizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            OnMoveLeftSideThumb(adorned, e.HorizontalChange);
                            break;
                        case HorizontalAlignment.Right:
                            OnMoveRightSideThumb(adorned, e.HorizontalChange);
                            break;
                        default:
                            break;
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Clamps the new left edge to the range from 0 to parentWidth − adornedWidth. Example with
        /// a parent 500 wide and an element 100 wide: 390+20=410 becomes 400. 10−30=−20 is invalid
        /// and becomes 0. An unset Left (NaN) also gives 0.
        /// </summary>
        private void MoveLeftPosition(FrameworkElement adorned, double offset, double adornedWidth)
        {
            var newLeft = Canvas.GetLeft(adorned) + offset;
            if (!IsValidValue(newLeft))
            {
                newLeft = 0.0;
            }
            if (adorned.Parent is FrameworkElement parent)
            {
                // Math.Max stops the upper limit from going negative when the element is wider
                // than its parent; in that case the element is pinned at 0.
                var rightMargin = Math.Max(0.0, parent.ActualWidth - adornedWidth);
                if (newLeft > rightMargin)
                {
                    newLeft = rightMargin;
                }
            }
            SetLeft(adorned, newLeft);
        }

        /// <summary>
        /// Same clamp as MoveLeftPosition, applied to the vertical axis with the parent's
        /// ActualHeight.
        /// </summary>
        private void MoveTopPosition(FrameworkElement adorned, double offset, double adornedHeight)
        {
            var newTop = Canvas.GetTop(adorned) + offset;
            if (!IsValidValue(newTop))
            {
                newTop = 0.0;
            }
            if (adorned.Parent is FrameworkElement parent)
            {
                var bottomMargin = Math.Max(0.0, parent.ActualHeight - adornedHeight);
                if (newTop > bottomMargin)
                {
                    newTop = bottomMargin;
                }
            }
            SetTop(adorned, newTop);
        }

        private bool IsValidValue(double value)
        {
            // Rejects NaN, both infinities and negative numbers. Negative zero passes, because
            // Math.Sign(-0.0) is 0.
            return !double.IsNaN(value) && !double.IsInfinity(value) && Math.Sign(value) >= 0;
        }

        private void SetLeft(FrameworkElement adorned, double newLeft)
        {
            // Writes only when the value changes, so that an unchanged position does not set the
            // attached property again.
            if (!Canvas.GetLeft(adorned).Equals(newLeft))
            {
                Canvas.SetLeft(adorned, newLeft);
            }
        }

        private void SetTop(FrameworkElement adorned, double newTop)
        {
            if (!Canvas.GetTop(adorned).Equals(newTop))
            {
                Canvas.SetTop(adorned, newTop);
            }
        }

        private void PrepareResize(FrameworkElement adorned)
        {
            if (!IsValidValue(adorned.Width)) { adorned.Width = adorned.RenderSize.Width; }
            if (!IsValidValue(adorned.Height)) { adorned.Height = adorned.RenderSize.Height; }
            var left = Canvas.GetLeft(adorned);
            if (!IsValidValue(left)) { SetLeft(adorned, 0.0); }
            var top = Canvas.GetTop(adorned);
            if (!IsValidValue(top)) { SetTop(adorned, 0.0); }
            if (adorned.Parent is FrameworkElement parent)
            {
                // These limits are the parent's current size. The bottom and right handlers
                // compare the element's far edge against them.
                adorned.MaxHeight = parent.ActualHeight;
                adorned.MaxWidth = parent.ActualWidth;
            }
        }

        /// <summary>
        /// A positive offset moves the top edge down. The height shrinks by the same amount and the
        /// top moves with it, so the bottom edge stays where it was. Example: top 50 and height 100
        /// with offset 10 give top 60 and height 90.
        /// </summary>
        private void OnMoveTopSideThumb(FrameworkElement adorned, double offset)
        {
            var top = Canvas.GetTop(adorned) + offset;
            // A drag that would put the top above the parent's origin is ignored entirely, so no
            // height change happens without a matching move.
            if (!IsValidValue(top)) { return; }
            var newHeight = adorned.Height - offset;
            // The limits here are this adorner's own MinHeight and MaxHeight, not the adorned
            // element's.
            if (MinHeight <= newHeight && newHeight <= MaxHeight)
            {
                adorned.Height -= offset;
                _regionThumb.Height -= offset;
                // The height passed here has already been reduced, so the clamp uses the new size.
                MoveTopPosition(adorned, offset, adorned.Height);
            }
        }

        /// <summary>
        /// Only the height changes; the top stays fixed. Example with MaxHeight 300: top 200,
        /// height 90 and offset 15 give 305, so the drag is ignored.
        /// </summary>
        private void OnMoveBottomSideThumb(FrameworkElement adorned, double offset)
        {
            var bottom = Canvas.GetTop(adorned) + offset + adorned.Height;
            if (bottom > adorned.MaxHeight) { return; }
            var newHeight = adorned.Height + offset;
            if (MinHeight <= newHeight && newHeight <= MaxHeight)
            {
                adorned.Height += offset;
                _regionThumb.Height += offset;
            }
        }

        /// <summary>
        /// Horizontal counterpart of OnMoveTopSideThumb: the right edge stays put while the left
        /// edge and the width change by the offset.
        /// </summary>
        private void OnMoveLeftSideThumb(FrameworkElement adorned, double offset)
        {
            var left = Canvas.GetLeft(adorned) + offset;
            if (!IsValidValue(left)) { return; }
            var newWidth = adorned.Width - offset;
            if (MinWidth <= newWidth && newWidth <= MaxWidth)
            {
                adorned.Width -= offset;
                _regionThumb.Width -= offset;
                MoveLeftPosition(adorned, offset, adorned.Width);
            }
        }

        /// <summary>
        /// Horizontal counterpart of OnMoveBottomSideThumb: the left edge stays put, and the drag
        /// is ignored once left + offset + width would pass the MaxWidth set from the parent.
        /// </summary>
        private void OnMoveRightSideThumb(FrameworkElement adorned, double offset)
        {
            double right = Canvas.GetLeft(adorned) + offset + adorned.Width;
            if (right > adorned.MaxWidth) { return; }
            double newWidth = adorned.Width + offset;
            if (this.MinWidth <= newWidth && newWidth <= this.MaxWidth)
            {
                adorned.Width += offset;
                _regionThumb.Width += offset;
            }
        }

        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (this.AdornedElement is FrameworkElement adorned)
            {
                // Moves and resizes both report the same rectangle: canvas position plus the
                // explicit Width and Height, or the rendered size where those are Auto.
                var width = double.IsNaN(adorned.Width) ? adorned.ActualWidth : adorned.Width;
                // The Auto case is handled here because a pure move never goes through
                // PrepareResize, so Width or Height can still be NaN.
                var height = double.IsNaN(adorned.Height) ? adorned.ActualHeight : adorned.Height;
                var rect = RectHelper.Create(Canvas.GetLeft(adorned), Canvas.GetTop(adorned), width, height);
                // This is raised once per drag end, not for each delta, so listeners see only the
                // final rectangle.
                RegionChanged?.Invoke(this, new RegionChangedEventArgs(rect));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns null for a null thumb, and SetTaggedDisposable then only removes the old entry.
        /// The returned listener adds the handler through the add lambda; disposing it runs the
        /// remove lambda.
        /// </summary>
        internal static IDisposable CreateDragDeltaListener(Thumb thumb, EventHandler<DragDeltaEventArgs> handler)
        {
            if (thumb == null) { return null; }
            return new LivetWeakEventListener<DragDeltaEventHandler, DragDeltaEventArgs>(
                h => new DragDeltaEventHandler(h.Invoke),
                h => thumb.DragDelta += h,
                h => thumb.DragDelta -= h,
                handler);
        }

        /// <summary>
        /// Same as CreateDragDeltaListener, for the DragCompleted event.
        /// </summary>
        internal static IDisposable CreateDragCompletedListener(Thumb thumb, EventHandler<DragCompletedEventArgs> handler)
        {
            if (thumb == null) { return null; }
            return new LivetWeakEventListener<DragCompletedEventHandler, DragCompletedEventArgs>(
                h => new DragCompletedEventHandler(h.Invoke),
                h => thumb.DragCompleted += h,
                h => thumb.DragCompleted -= h,
                handler);
        }

        /// <summary>
        /// Removing the tag first means a later call with the same tag replaces the earlier
        /// listener, or just clears it when the listener is null.
        /// </summary>
        private void SetTaggedDisposable(string tag, IDisposable listener)
        {
            var disposables = _disposables ?? (_disposables = new LivetCompositeDisposable());
            CompositeDisposableHelper.RemoveTaggedDisposable(disposables, tag);
            if (listener == null) { return; }
            CompositeDisposableHelper.AddTaggedDisposable(ref disposables, tag, listener);
        }
    }

    /// <summary>
    /// Carries the element's rectangle in Canvas coordinates after a drag ends; the constructor is
    /// internal, so only this assembly creates it.
    /// </summary>
    public class RegionChangedEventArgs : EventArgs
    {
        internal RegionChangedEventArgs(Rect rect)
        {
            this.Rect = rect;
        }

        public Rect Rect
        {
            get;
            private set;
        }
    }
}
