using System.Windows;
using System.Windows.Media;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// Tracker 用の Transform を生成します。
    /// </summary>
    internal class TrackerTransformUtil
    {
        /// <summary>
        /// Holds the zoom scale and axis display position; each transform it returns is frozen.
        /// </summary>
        private readonly double _scale;
        private readonly Point _offset;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="scale">倍率。</param>
        /// <param name="offset">軸の表示位置。</param>
        internal TrackerTransformUtil(double scale, Point offset)
        {
            this._scale = scale;
            this._offset = offset;
        }

        /// <summary>
        /// <see cref="TrackerBase"/> の回転用の Transform を生成します。
        /// </summary>
        /// <param name="tracker">回転用の Transform を生成する Tracker。</param>
        /// <returns>回転用の Transform。<see cref="TrackerBase.RotateCenter"/> を回転の中心にします。</returns>
        internal Transform CreateRotateTransform(TrackerBase tracker)
        {
            ThrowIf.Null(tracker, nameof(tracker));

            // The pivot goes through the same conversion as the drawing, so it falls on the
            // tracker as shown.
            Point center = this.ToDisplayCoord(tracker.RotateCenter);
            // The tracker angle is in radians; the object overload below uses millidegrees, so
            // each needs its own conversion.
            RotateTransform transform = new RotateTransform(tracker.Angle.RadToGDIAngle(), center.X, center.Y);
            transform.Freeze();
            return transform;
        }

        /// <summary>
        /// <see cref="MarkingObjectBase"/> の回転用の Transform を生成します。
        /// </summary>
        /// <param name="obj">回転用の Transform を生成するオブジェクト。</param>
        /// <returns>回転用の Transform。<see cref="MarkingObjectBase.ObjectGroupPos"/> を回転の中心にします。</returns>
        internal Transform CreateRotateTransform(MarkingObjectBase obj)
        {
            ThrowIf.Null(obj, nameof(obj));

            Point center = this.ToDisplayCoord(obj.ObjectGroupPos);
            // ObjectGroupAngle is in millidegrees, unlike the tracker's radian angle.
            double angle = obj.ObjectGroupAngle.MdegToGDIAngle();
            RotateTransform transform = new RotateTransform(angle, center.X, center.Y);
            transform.Freeze();
            
            return transform;
        }

        /// <summary>
        /// 撮影座標のオフセット座標を表示座標に変換します。
        /// </summary>
        /// <param name="pt">オフセット座標。</param>
        /// <returns>表示座標。</returns>
        private Point ToDisplayCoord(System.Drawing.Point pt)
        {
            // This takes two steps: drawing coordinates are turned into window orientation, then
            // micrometres into display pixels using this scale and offset.
            return MyPointConverter.ConvertDrawPtToWindowPt(pt).ConvertUmToDispPx(this._scale, this._offset);
        }
    }
}
