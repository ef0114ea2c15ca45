/*
 * Draws a PointIrradiationTracker with no preview. The position of its first handle is the anchor
 * for four outline handles, one for each corner layout. All four sit on that same point and carry
 * a fixed drawing margin. The rotation behaviour is RotateByGroup.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// For PointIrradiationTracker
    /// </summary>
    internal class PointIrradiationTrackerDrawer : PreviewlessDrawer<PointIrradiationTracker>
    {
        #region 생성자
        internal PointIrradiationTrackerDrawer()
            : base()
        {

        }
        #endregion // 생성자

        #region override 메서드
        protected override void OnDrawBoundsHandles(IDrawingContext drawContext, PointIrradiationTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            // ElementAtOrDefault returns null for an empty handle list, so a tracker without
            // handles gets no bounds handles.
            Handle pointHandle = tracker.HandleList.ElementAtOrDefault(0);
            
            if(pointHandle != null)
            {
                var boundsHandles = CreateBoundsHandles(pointHandle.Position);
                DrawHandles(drawContext, boundsHandles);
            }
        }


        /// <summary>
        /// The handles are built with a null owner and exist only for drawing.
        /// </summary>
        private IEnumerable<Handle> CreateBoundsHandles(Point p)
        {
            TrackerBase owner = null;
            HandleType type = HandleType.Outline;
            var handles = new List<Handle>()
            {
                new Handle(p, owner, HandleLayoutType.RIGHT_BOTTOM, type),
                new Handle(p, owner, HandleLayoutType.RIGHT_TOP, type),
                new Handle(p, owner, HandleLayoutType.LEFT_TOP, type),
                new Handle(p, owner, HandleLayoutType.LEFT_BOTTOM, type),
            };

            // Dot의 지름을 벗어나지 않도록 충분한 Margin을 설정.
            foreach (var handle in handles)
            {
                // The four handles share one position, so only their layout types and this margin
                // set where each one is drawn around the dot.
                handle.DrawingMargin = 16;
            }

            return handles;
        }
        protected override RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.RotateByGroup;
        }
        #endregion // override 메서드
    }
}
