/*
 * Draws a straight-line tracker. While the tracker is being handled, it draws a preview line
 * between the start and end handle positions in display pixels. When several trackers are
 * selected, it instead draws four outline handles at the two endpoints, and each image is turned
 * to follow the line's angle. Normal handles come from the base class, and only the related
 * marking object's rotation is applied to the whole drawing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    internal class StraightLineTrackerDrawer
        : TrackerDrawer<StraightLineTracker>
    {
        internal StraightLineTrackerDrawer() { /* Do Nothing. */ }

        protected override void OnDrawPreview(
            IDrawingContext drawContext, StraightLineTracker tracker)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(tracker, nameof(tracker));

            // If either endpoint handle is missing there is no line to preview, so nothing is
            // drawn instead of throwing.
            if (tracker.StartPointHandle is null || tracker.EndPointHandle is null)
                return;

            var start = ToDisplayCoord(tracker.StartPointHandle.Position);
            var end = ToDisplayCoord(tracker.EndPointHandle.Position);

            drawContext.DrawLine(
                GeometryMakerColoring.TrackerPreviewPen, start, end);
        }

        protected override void OnDrawBoundsHandles(
            IDrawingContext drawContext, StraightLineTracker tracker)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(tracker, nameof(tracker));

            var sp = tracker.StartPointHandle;
            var ep = tracker.EndPointHandle;

            if (sp is null || ep is null)
                return;

            var handles = CreateBoundsHandles(sp.Position, ep.Position);
            DrawHandles(drawContext, handles);
        }

        private IEnumerable<Handle> CreateBoundsHandles(
            System.Drawing.Point sp, System.Drawing.Point ep)
        {
            // The vector runs from start to end, and its radian angle is converted to a WPF degree
            // in the range 0 to 360. For example, an angle of 0 gives -(0 - 90) = 90 degrees.
            var vec = new TMathVector(sp, ep);
            var radAngle = vec.Angle;
            var degAngle = NormalizeDegree(RadianToWpfDegree(radAngle));

            // These handles have no owning tracker because they are built only to be drawn.
            TrackerBase tracker = null;
            var tt = HandleType.Outline;

            // The start point gets the two bottom layouts and the end point gets the two top
            // layouts, so each endpoint shows two corner images.
            var handles = new List<Handle>() {
                new Handle(sp, tracker, HandleLayoutType.RIGHT_BOTTOM, tt),
                new Handle(ep, tracker, HandleLayoutType.RIGHT_TOP   , tt),
                new Handle(ep, tracker, HandleLayoutType.LEFT_TOP    , tt),
                new Handle(sp, tracker, HandleLayoutType.LEFT_BOTTOM , tt),
            };

            foreach (var handle in handles)
            {
                // With a margin of 16, the outline translation becomes (4 - 16, -4 + 16) = (-12,
                // 12) pixels before the rotation.
                handle.DrawingMargin = 16;        // 描画位置のマージン
                handle.ImageRotateAngle = degAngle; // 画像の回転角
            }

            return handles;
        }

        /// <summary>
        /// Only the group rotation is used, because the line's own direction is already given by
        /// its endpoint positions.
        /// </summary>
        protected override RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.RotateByGroup;
        }
    }
}
