/*
 * Draws ObjectGroupTracker selections with the bounds preview and outline corner handles inherited
 * from RectTrackerDrawer, overriding only the rotation behaviour, which is RotateByTracker.
 */
using LmCore.MarkingEdit;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// For ObjectGroupTracker 전용 도형 그리기 클래스
    /// </summary>
    internal class ObjectGroupTrackerDrawer : RectTrackerDrawer<ObjectGroupTracker>
    {
        #region 생성자
        internal ObjectGroupTrackerDrawer()
          : base()
        {

        }
        #endregion // 생성자
        
        #region override 메서드
        protected override RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.RotateByTracker;
        }

        #endregion // override 메서드
    }
}
