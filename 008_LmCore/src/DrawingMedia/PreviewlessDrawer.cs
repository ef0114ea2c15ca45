/*
 * Drawers for trackers that show no preview. The generic abstract base replaces OnDrawPreview with
 * argument checks only. The non-generic class, for any TrackerBase, also draws no bounds handles
 * and returns RotationBehavior.None.
 */
using LmCore.MarkingEdit;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// For TrackerBase 전용 도형 그리기 클래스
    /// </summary>
    internal class PreviewlessDrawer : PreviewlessDrawer<TrackerBase>
    {
        #region 생성자
        internal PreviewlessDrawer() : base()
        {
            
        }
        #endregion // 생성자


        #region override 메서드
        /// <summary>
        /// This override only validates its arguments, so a plain TrackerBase never gets bounds
        /// handles drawn, but null input still throws.
        /// </summary>
        protected override void OnDrawBoundsHandles(IDrawingContext drawContext, TrackerBase tracker)
        {
            LmCore.Utility.ThrowIf.Null(drawContext, "drawContext");
            LmCore.Utility.ThrowIf.Null(tracker, "tracker");
        }

        protected override RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.None;
        }
        #endregion // override 메서드
    }


    /// <summary>
    /// For Preview를 그리지 않는 TrackerBase 전용 도형 그리기 클래스 base class
    /// </summary>
    internal abstract class PreviewlessDrawer<TDrawingTracker> : TrackerDrawer<TDrawingTracker>
        where TDrawingTracker : TrackerBase
    {
        #region 생성자
        protected PreviewlessDrawer() : base()
        {
            
        }
        #endregion // 생성자

        #region override 메서드
        /// <summary>
        /// PointIrradiationTrackerDrawer inherits this empty preview and overrides only the bounds
        /// handles.
        /// </summary>
        protected override void OnDrawPreview(IDrawingContext drawContext, TDrawingTracker tracker)
        {
            LmCore.Utility.ThrowIf.Null(drawContext, "drawContext");
            LmCore.Utility.ThrowIf.Null(tracker, "tracker");

            // Preview를 그리지 않음.
        }
        #endregion // override 메서드
    }
}
