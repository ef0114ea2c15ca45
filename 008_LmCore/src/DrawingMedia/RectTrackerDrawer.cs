/*
 * Draws rectangular trackers. The preview is a rectangle between the left-top and right-bottom
 * handles, with each corner moved by an offset taken from its handle's layout type and drawing
 * margin. The bounds handles are outline-typed clones of the corner handles. The non-generic
 * RectTrackerDrawer serves any RectTrackerBase with RotationBehavior.Both. The generic abstract
 * base is what CustomShapeTrackerDrawer and ObjectGroupTrackerDrawer derive from.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Drawing;


using LmCore.MarkingEdit;
using LmCore.Utility;
using DPt = System.Drawing.Point;
using WpfPt = System.Windows.Point;
using WpfSize = System.Windows.Size;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// For RectTrackerBase 전용 도형 그리기 클래스
    /// </summary>
    internal class RectTrackerDrawer : RectTrackerDrawer<RectTrackerBase>
    {
        #region 생성자
        internal RectTrackerDrawer() : base()
        {

        }
        #endregion // 생성자

        #region override 메서드
        protected override RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.Both;
        }
        #endregion // override 메서드
    }

    /// <summary>
    /// For RectTrackerBase 전용 도형 그리기 클래스
    /// BoundsHandle을 Outline HandleType으로 그린다.
    /// </summary>
    internal abstract class RectTrackerDrawer<TDrawingTracker> : TrackerDrawer<TDrawingTracker>
        where TDrawingTracker : RectTrackerBase
    {
        #region 생성자
        protected RectTrackerDrawer() : base()
        {

        }
        #endregion // 생성자

        #region override 메서드
        protected override void OnDrawPreview(IDrawingContext drawContext, TDrawingTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            this.DrawBounds(drawContext, tracker);
        }
        protected override void OnDrawBoundsHandles(IDrawingContext drawContext, TDrawingTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            this.DrawBoundsHandlesAsOutline(drawContext, tracker);
        }
        #endregion // override 메서드

        #region 사용자 정의 메서드
        private void DrawBounds(IDrawingContext drawContext, RectTrackerBase tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            Handle lt = tracker.LeftTopHandle;
            Handle rb = tracker.RightBottomHandle;

            // Without either corner handle there is no rectangle to draw, so the preview is
            // skipped.
            if(lt == null || rb == null)
            {
                return;
            }

            // 화면 좌표로 변환
            WpfPt leftTopDisplayPos = ToDisplayCoord(lt.Position);
            WpfPt rightBottomDisplayPos = ToDisplayCoord(rb.Position);


            (int ltMarginX, int ltMarginY) = this.CalcDrawingMargin(lt.LayoutType, lt.DrawingMargin);
            (int rbMarginX, int rbMarginY) = this.CalcDrawingMargin(rb.LayoutType, rb.DrawingMargin);

            // 화면 출력 오프셋 고려
            leftTopDisplayPos.X += ltMarginX;
            leftTopDisplayPos.Y += ltMarginY;
            rightBottomDisplayPos.X += rbMarginX;
            rightBottomDisplayPos.Y += rbMarginY;

            // 화면 좌표 위에서 크기 계산.
            WpfSize displaySize = new WpfSize(rightBottomDisplayPos.X - leftTopDisplayPos.X,
                                               rightBottomDisplayPos.Y - leftTopDisplayPos.Y);

            Rect displayRect = new Rect(leftTopDisplayPos, displaySize);
            // A null brush leaves the rectangle unfilled, so only its outline is drawn with the
            // default tracker pen.
            drawContext.DrawRectangle(null, GeometryMakerColoring.TrackerDefaultPen, displayRect);
        }

        /// <summary>
        /// Maps a layout type to an outward offset. Left layouts get negative x and right layouts
        /// positive x; top layouts get negative y and bottom layouts positive y; centre and middle
        /// positions get zero. ARC_OUTER, NONE and any unlisted value give (0,0). For example,
        /// RIGHT_TOP with margin 16 gives (16,-16).
        /// </summary>
        private (int x, int y) CalcDrawingMargin(HandleLayoutType layoutType, int margin)
        {
            switch(layoutType)
            {
                case HandleLayoutType.LEFT_TOP:
                    return (-margin, -margin);
                case HandleLayoutType.CENTER_TOP:
                    return (0, -margin);
                case HandleLayoutType.RIGHT_TOP:
                    return (margin, -margin);
                case HandleLayoutType.LEFT_MIDDLE:
                    return (-margin, 0);
                case HandleLayoutType.RIGHT_MIDDLE:
                    return (margin, 0);
                case HandleLayoutType.LEFT_BOTTOM:
                    return (-margin, margin);
                case HandleLayoutType.CENTER_BOTTOM:
                    return (0, margin);
                case HandleLayoutType.RIGHT_BOTTOM:
                    return (margin, margin);
                case HandleLayoutType.ARC_OUTER:
                case HandleLayoutType.NONE:
                default:
                    return (0,0);
            }
        }

        private void DrawBoundsHandlesAsOutline(IDrawingContext drawContext, RectTrackerBase tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            // ToArray runs the lazy clone sequence once before the handles are drawn.
            var boundsHandles =
                this.CopyBoundsHandlesAsOutline(tracker.HandleList)
                    .ToArray();
        
            DrawHandles(drawContext, boundsHandles);
        }

        /// <summary>
        /// Yields nothing for a null list and skips null entries and handles that are not corners.
        /// The Outline type is set on the object CreateClone returns, not on the handle in the
        /// tracker's list.
        /// </summary>
        private IEnumerable<Handle> CopyBoundsHandlesAsOutline(IEnumerable<Handle> handles)
        {
            if(handles == null)
            {
                yield break;
            }

            foreach(Handle handle in handles)
            {
                if(handle != null &&
                    IsBoundsHandle(handle.LayoutType))
                {
                    Handle newHandle = handle.CreateClone<Handle>();
                    newHandle.Type = HandleType.Outline;
                    yield return newHandle;
                }
            }
        }

        /// <summary>
        /// Only the four corner layouts count as bounds handles, so edge-midpoint, ARC_OUTER and
        /// NONE handles never get an outline.
        /// </summary>
        private bool IsBoundsHandle(HandleLayoutType layoutType)
        {
            switch(layoutType)
            {
                case HandleLayoutType.LEFT_TOP:
                case HandleLayoutType.RIGHT_TOP:
                case HandleLayoutType.LEFT_BOTTOM:
                case HandleLayoutType.RIGHT_BOTTOM:
                    return true;
                case HandleLayoutType.CENTER_TOP:
                case HandleLayoutType.LEFT_MIDDLE:
                case HandleLayoutType.RIGHT_MIDDLE:
                case HandleLayoutType.CENTER_BOTTOM:
                case HandleLayoutType.ARC_OUTER:
                case HandleLayoutType.NONE:
                default:
                    return false;
            }
        }
        #endregion // 사용자 정의 메서드
    }
}
