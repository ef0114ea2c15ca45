/*
 * Keeps a small overview canvas that shows where the current display region lies inside a marking
 * area, in world coordinates centred on the area. Setting MarkingArea picks a canvas size from the
 * area's aspect, and that in turn resets the margin, the per-axis scale and the centre offset.
 * Paint clips a world display region to the area plus margins and stores the resulting pixel
 * rectangle in ViewportRegion. MoveViewport turns a pixel drag into a world move with inverted
 * sign and raises ViewportMoved, while ChangeDirection stores a mode and direction and raises
 * DirectionChanged. Until MarkingArea has been given a non-zero, valid width and height, Paint and
 * MoveViewport do nothing.
 */
using System;
using System.Windows;
using LmCore.MarkingData;
using LmCore.Utility;
using Livet;

namespace Navi.ViewModels
{
    public class ImageOverviewControlViewModel : ViewModelBase
    {

        public event EventHandler<ImageOverviewViewportMovedEventArgs> ViewportMoved;
        public event EventHandler<ImageOverviewDirectionChangedEventArgs> DirectionChanged;

        private Rect _viewportRegion = Rect.Empty;
        /// <summary>
        /// Pixel rectangle of the clipped display region, relative to the canvas origin; it stays
        /// Rect.Empty until a Paint call passes every validity check.
        /// </summary>
        public Rect ViewportRegion
        {
            get { return this._viewportRegion; }
            set { SetPropertyValue(value, ref this._viewportRegion, "ViewportRegion"); }
        }

        private Thickness _canvasMargin = new Thickness(0);
        /// <summary>
        /// Pixel margin around the canvas: 10 on each side for a square canvas, 5 for a strip, 0
        /// when there is no canvas; a zero side makes RefreshViewport skip its work.
        /// </summary>
        public Thickness CanvasMargin
        {
            get { return this._canvasMargin; }
            set { SetPropertyValue(value, ref this._canvasMargin, "CanvasMargin"); }
        }

        private Size _canvasSize = System.Windows.Size.Empty;
        public Size CanvasSize
        {
            get { return this._canvasSize; }
            // Only RefreshCanvasSize assigns this, and only when the size differs, so margin,
            // scale and offset are recomputed once per real size change.
            private set
            {
                SetPropertyValue(value, ref this._canvasSize, "CanvasSize");
                OnCanvasSizeChanged();
            }
        }

        private Rect _markingArea = Rect.Empty;
        /// <summary>
        /// The getter is private; outside callers can only push a new area, and each assignment
        /// recomputes canvas size and scale even if the value is unchanged.
        /// </summary>
        internal Rect MarkingArea
        {
            private get { return this._markingArea; }
            set
            {
                this._markingArea = value;
                OnMarkingAreaChanged();
            }
        }

        /// <summary>
        /// Pixels-per-world-unit factors per axis; both are zero when canvas or area is invalid,
        /// which disables Paint and MoveViewport.
        /// </summary>
        private double _vScale;
        private double _hScale;

        /// <summary>
        /// Canvas centre in whole pixels, where world origin lands; for a 25 x 250 canvas this is
        /// (12, 125).
        /// </summary>
        private Point _offset = new Point(0, 0);

        private FlyingModeOptions _currentMode;
        internal FlyingModeOptions CurrentMode
        {
            get { return this._currentMode; }
        }

        private FlyingDirectionOptions _currentDirection;
        internal FlyingDirectionOptions CurrentDirection
        {
            get { return this._currentDirection; }
        }

        public ImageOverviewControlViewModel()
        {
        }

        public void Paint(Rect wcsDispRegion)
        {
            RefreshViewport(wcsDispRegion);
        }

        /// <summary>
        /// Stores mode and direction without raising DirectionChanged, unlike ChangeDirection.
        /// </summary>
        internal void Initialize(FlyingModeOptions mode, FlyingDirectionOptions direction)
        {
            this._currentMode = mode;
            this._currentDirection = direction;
        }

        internal void ChangeDirection(FlyingModeOptions mode, FlyingDirectionOptions direction)
        {
            this._currentMode = mode;
            this._currentDirection = direction;
            RaiseDirectionChanged(mode, direction);
        }

        internal void MoveViewport(double dcsMoveX, double dcsMoveY)
        {
            // Nothing is raised when both components are zero, either is not a valid number, or
            // while no scale exists.
            if ((DoubleOperations.AreVirtuallyEqual(dcsMoveX, 0.0) && DoubleOperations.AreVirtuallyEqual(dcsMoveY, 0.0)) || !DoubleOperations.IsValid(dcsMoveX) || !DoubleOperations.IsValid(dcsMoveY))
                return;
            if (!IsValidScale())
                return;

            // 座標系の違いを考慮するように(DCS: 左上原点下向きY軸正、WCS：中央原点上向きY軸正)
            double wcsMoveX = -dcsMoveX / this._hScale;
            // Example: dcsMoveX = 10 with _hScale = 0.5 gives wcsMoveX = -20; a downward drag of
            // 10 with _vScale = 0.5 gives wcsMoveY = -20 as well.
            double wcsMoveY = -dcsMoveY / this._vScale;

            RaiseViewportMoved(wcsMoveX, wcsMoveY);
        }

        private void RefreshViewport(Rect wcsDispRegion)
        {
            // Every derived value must exist and the region must have a real position and non-zero
            // size, otherwise the previous ViewportRegion is kept.
            if (!IsValidCanvasSize() || !IsValidScale() || !IsValidMarkingArea() || !IsValidCanvasMargin() || !IsValidOffset())
                return;
            if (!DoubleOperations.IsValid(wcsDispRegion.X) || !DoubleOperations.IsValid(wcsDispRegion.Y) ||
                DoubleOperations.AreVirtuallyEqual(wcsDispRegion.Width, 0.0) || !DoubleOperations.IsValid(wcsDispRegion.Width) ||
                DoubleOperations.AreVirtuallyEqual(wcsDispRegion.Height, 0.0) || !DoubleOperations.IsValid(wcsDispRegion.Height))
                return;

            // 表示域をマーキングエリアに収まるように調整
            double marginLeft = CoordinateConverter.ToWorldDistance(CanvasMargin.Left, this._hScale);
            // The pixel margins are turned into world distances so the region may extend past the
            // area by exactly the margin shown on the canvas.
            double marginTop = CoordinateConverter.ToWorldDistance(CanvasMargin.Top, this._vScale);
            double marginRight = CoordinateConverter.ToWorldDistance(CanvasMargin.Right, this._hScale);
            double marginBottom = CoordinateConverter.ToWorldDistance(CanvasMargin.Bottom, this._vScale);
            double rectLeft = wcsDispRegion.X;
            double rectWidth = wcsDispRegion.Width;
            double areaHalfWidth = MarkingArea.Width / 2;
            // Horizontal world axis runs from -areaHalfWidth to +areaHalfWidth. Example: half
            // width 50, left margin 2, X = -60, width 30: width becomes 30 + (-60 + 52) = 22 and
            // left becomes -52, so the right edge stays at -30.
            if (rectLeft < -(areaHalfWidth + marginLeft))
            {
                rectWidth += rectLeft + (areaHalfWidth + marginLeft);
                rectLeft = -(areaHalfWidth + marginLeft);    // デフォルトのマージンを含める(エリア外まで表示)
            }
            // If the right edge passes the area plus right margin, only the width shrinks; the
            // left edge is kept.
            double diffRight = rectLeft + rectWidth - (areaHalfWidth + marginRight);
            if (diffRight > 0)
            {
                rectWidth -= diffRight;
            }

            double rectTop = wcsDispRegion.Y;
            double rectHeight = wcsDispRegion.Height;
            double areaHalfHeight = MarkingArea.Height / 2;
            // World Y points up, so the region's top is its largest Y; a top above the area plus
            // top margin is lowered and the height cut by the same amount.
            if (rectTop > areaHalfHeight + marginTop)
            {
                rectHeight -= rectTop - (areaHalfHeight + marginTop);
                rectTop = areaHalfHeight + marginTop;    // デフォルトのマージンを含める(エリア外まで表示)
            }
            // rectTop - rectHeight is the bottom edge; diffBottom is how far it lies below
            // -(areaHalfHeight + marginBottom), and a negative value is taken off the height.
            double diffBottom = rectTop - rectHeight + (areaHalfHeight + marginBottom);
            if (diffBottom < 0)
            {
                rectHeight += diffBottom;
            }

            // Positions and sizes are truncated to whole world units before conversion; Y is
            // negated because canvas Y grows downward, then both are shifted by the centre offset.
            double x = CoordinateConverter.ConvertUmToDispPx((int)rectLeft, this._hScale) + this._offset.X;
            double y = -CoordinateConverter.ConvertUmToDispPx((int)rectTop, this._vScale) + this._offset.Y;
            int width = CoordinateConverter.ConvertUmToDispPx((int)rectWidth, this._hScale);
            int height = CoordinateConverter.ConvertUmToDispPx((int)rectHeight, this._vScale);

            // The top-left corner is kept within the canvas plus margins, from minus the left/top
            // margin to the far edge plus the right/bottom margin.
            x = Math.Min(Math.Max(x, -CanvasMargin.Left), CanvasSize.Width + CanvasMargin.Right);
            y = Math.Min(Math.Max(y, -CanvasMargin.Top), CanvasSize.Height + CanvasMargin.Bottom);
            // Width and height are clamped to zero or more and to at most the canvas plus both
            // margins on that axis.
            width = Math.Min(Math.Max(width, 0), (int)(CanvasSize.Width + CanvasMargin.Left + CanvasMargin.Right));
            height = Math.Min(Math.Max(height, 0), (int)(CanvasSize.Height + CanvasMargin.Top + CanvasMargin.Bottom));
            this.ViewportRegion = new Rect(x, y, width, height);
        }

        private void OnMarkingAreaChanged()
        {
            // RefreshScale is also called here because the area can change while the canvas size
            // stays the same (same aspect class), in which case OnCanvasSizeChanged does not run.
            RefreshCanvasSize();
            RefreshScale();
        }

        /// <summary>
        /// The margin is set before the scale and the offset, which do not depend on it.
        /// </summary>
        private void OnCanvasSizeChanged()
        {
            RefreshCanvasMargin();
            RefreshScale();
            RefreshOffset();
        }

        private void RefreshCanvasMargin()
        {
            var newMargin = new Thickness(0);
            if (IsValidCanvasSize())
            {
                // Square canvas (equal sides) gets 10 per side, a strip gets 5.
                newMargin = DoubleOperations.AreVirtuallyEqual(CanvasSize.Width, CanvasSize.Height) ? new Thickness(10) : new Thickness(5);
            }
            if (newMargin != CanvasMargin)
            {
                CanvasMargin = newMargin;
            }
        }

        private void RefreshCanvasSize()
        {
            var newSize = System.Windows.Size.Empty;
            if (IsValidMarkingArea())
            {
                // Only the aspect class matters: square area gives 100 x 100, wider gives 250 x
                // 25, taller gives 25 x 250; the area's actual size only affects the scale.
                if (DoubleOperations.AreVirtuallyEqual(MarkingArea.Width, MarkingArea.Height))
                {
                    newSize = new Size(100, 100);
                }
                else if (MarkingArea.Width > MarkingArea.Height)
                {
                    newSize = new Size(250, 25);
                }
                else
                {
                    newSize = new Size(25, 250);
                }
            }

            // Assigning through the property runs OnCanvasSizeChanged; skipping equal sizes avoids
            // a repeated recalculation and notification.
            if (newSize != CanvasSize)
            {
                CanvasSize = newSize;
            }
        }

        /// <summary>
        /// Each axis scale is the canvas dimension divided by the constant, divided by the area
        /// dimension on that axis, so a wide strip gets different horizontal and vertical factors.
        /// </summary>
        private void RefreshScale()
        {
            if (!IsValidCanvasSize() || !IsValidMarkingArea())
            {
                this._hScale = 0;
                this._vScale = 0;
                return;
            }

            double markingAreaWidthDisp = this.CanvasSize.Width / 0.003779527559055118;
            this._hScale = markingAreaWidthDisp / MarkingArea.Width;
            double markingAreaHeightDisp = this.CanvasSize.Height / 0.003779527559055118;
            this._vScale = markingAreaHeightDisp / MarkingArea.Height;
        }

        private void RefreshOffset()
        {
            // The centre is truncated to whole pixels; with no valid canvas the offset falls back
            // to (0, 0).
            this._offset = IsValidCanvasSize() ? new Point((int)(this.CanvasSize.Width / 2), (int)(this.CanvasSize.Height / 2)) : new Point(0, 0);
        }

        /// <summary>
        /// Each side must be non-zero and a valid number, so the zero margin set when no canvas
        /// exists fails this check.
        /// </summary>
        private bool IsValidCanvasMargin()
        {
            return !DoubleOperations.AreVirtuallyEqual(CanvasMargin.Left, 0.0) &&
                   !DoubleOperations.AreVirtuallyEqual(CanvasMargin.Top, 0.0) &&
                   !DoubleOperations.AreVirtuallyEqual(CanvasMargin.Right, 0.0) &&
                   !DoubleOperations.AreVirtuallyEqual(CanvasMargin.Bottom, 0.0) &&
                   DoubleOperations.IsValid(CanvasMargin.Left) && DoubleOperations.IsValid(CanvasMargin.Top) &&
                   DoubleOperations.IsValid(CanvasMargin.Right) && DoubleOperations.IsValid(CanvasMargin.Bottom);
        }

        /// <summary>
        /// Size.Empty fails the IsEmpty test, and a zero or invalid side fails the others.
        /// </summary>
        private bool IsValidCanvasSize()
        {
            return !CanvasSize.IsEmpty &&
                   !DoubleOperations.AreVirtuallyEqual(CanvasSize.Width, 0.0) &&
                   !DoubleOperations.AreVirtuallyEqual(CanvasSize.Height, 0.0) &&
                   DoubleOperations.IsValid(CanvasSize.Width) && DoubleOperations.IsValid(CanvasSize.Height);
        }

        private bool IsValidMarkingArea()
        {
            return !MarkingArea.IsEmpty &&
                   !DoubleOperations.AreVirtuallyEqual(MarkingArea.Width, 0.0) &&
                   !DoubleOperations.AreVirtuallyEqual(MarkingArea.Height, 0.0) &&
                   DoubleOperations.IsValid(MarkingArea.Width) && DoubleOperations.IsValid(MarkingArea.Height);
        }

        /// <summary>
        /// Both scales are checked because MoveViewport and RefreshViewport divide by or multiply
        /// with each axis factor.
        /// </summary>
        private bool IsValidScale()
        {
            return !DoubleOperations.AreVirtuallyEqual(this._vScale, 0.0) && !DoubleOperations.AreVirtuallyEqual(this._hScale, 0.0) && DoubleOperations.IsValid(this._vScale) && DoubleOperations.IsValid(this._hScale);
        }

        private bool IsValidOffset()
        {
            return DoubleOperations.IsValid(this._offset.X) && DoubleOperations.IsValid(this._offset.Y);
        }

        /// <summary>
        /// Passes the given move values on unchanged; nothing is raised when there are no
        /// subscribers.
        /// </summary>
        private void RaiseViewportMoved(double dcsMoveX, double dcsMoveY)
        {
            ViewportMoved?.Invoke(this, new ImageOverviewViewportMovedEventArgs(
                                                dcsMoveX,
                                                dcsMoveY));
        }

        /// <summary>
        /// Carries the same mode and direction that ChangeDirection has just stored.
        /// </summary>
        private void RaiseDirectionChanged(FlyingModeOptions mode, FlyingDirectionOptions direction)
        {
            DirectionChanged?.Invoke(this, new ImageOverviewDirectionChangedEventArgs(
                                                mode,
                                                direction));
        }

    }
}
