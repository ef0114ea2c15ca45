/*
 * Holds the common pipeline for drawing trackers. The non-generic TrackerDrawer is the type the
 * factory and the text dispatcher work with. The generic class stores the settings passed to
 * InitializeTransform, which has to run before Draw or rotation, file and system transforms all
 * fall back to identity. Draw resolves the concrete tracker, builds a frozen transform and pushes
 * it, draws a preview while the tracker is being handled, and then draws bounds handles for a
 * multi-selection or the tracker's own handles otherwise, before popping.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    internal abstract class TrackerDrawer
    {
        internal abstract void InitializeTransform(
            TrackerTransformUtil transformUtil,
            Transform fileTransform, Transform sysTransform,
            double scale, Point offset);

        internal abstract bool Draw(
            IDrawingContext drawContext,
            TrackerBase tracker, int selectedTrackerCount);
    }

    internal abstract class TrackerDrawer<TDrawingTracker>
        : TrackerDrawer
        where TDrawingTracker : TrackerBase
    {
        /// <summary>
        /// These are flags, so Both sets the tracker and group bits together and HasFlag tests each
        /// one separately.
        /// </summary>
        [System.Flags]
        protected enum RotationBehavior
        {
            None               = 0b_000,
            RotateByTracker    = 0b_001,
            RotateByGroup      = 0b_010,
            Both               = RotateByTracker | RotateByGroup,
        }

        /// <summary>
        /// These fields are overwritten on every InitializeTransform call, so a cached drawer
        /// always uses the settings from the most recent call.
        /// </summary>
        private TrackerTransformUtil _trackerTransformUtil = null;
        private Transform _fileTransform = null;
        private Transform _sysTransform = null;
        private double _scale = 0.0;
        private Point _offset = new Point(0, 0);
        private bool _isMultiSelect = false;

        protected TrackerDrawer() { /* Do Nothing. */ }

        internal override void InitializeTransform(
            TrackerTransformUtil transformUtil,
            Transform fileTransform, Transform sysTransform,
            double scale, Point offset)
        {
            ThrowIf.Null(transformUtil, nameof(transformUtil));
            ThrowIf.Null(fileTransform, nameof(fileTransform));

            _trackerTransformUtil = transformUtil;
            _fileTransform = fileTransform;
            _sysTransform = sysTransform;
            _scale = scale;
            _offset = offset;
        }

        internal override bool Draw(IDrawingContext drawContext,
            TrackerBase tracker, int selectedTrackerCount)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(tracker, nameof(tracker));

            var drawingTracker = this.ResolveDrawingTracker(tracker);
            // A null result means the tracker is not a TDrawingTracker. False tells the caller to
            // skip rendering it.
            if (drawingTracker is null)
                return false;

            // A selected count of 1 draws normal handles, and a count of 2 or more draws bounds
            // handles.
            _isMultiSelect = 1 < selectedTrackerCount;
            var transform = CreateTransform(tracker);

            // Pop sits in finally so each push is matched even if a drawing step throws.
            try
            {
                drawContext.PushTransform(transform);

                // The preview is drawn before the handles, so the handles appear on top of it.
                if (tracker.IsHandling)
                    this.OnDrawPreview(drawContext, drawingTracker);

                if (_isMultiSelect)
                    this.OnDrawBoundsHandles(drawContext, drawingTracker);
                else
                    this.OnDrawNormalHandles(drawContext, drawingTracker);
            }
            finally
            {
                drawContext.Pop();
            }

            return true;
        }

        protected virtual TDrawingTracker ResolveDrawingTracker(TrackerBase tracker)
        {
            ThrowIf.Null(tracker, nameof(tracker));

            switch (tracker)
            {
                case TDrawingTracker drawingTracker:
                    return drawingTracker;
                default: break;
            }

            // For a reference type, default is null, which Draw treats as not drawable.
            return default;
        }

        protected virtual void OnDrawNormalHandles(
            IDrawingContext drawContext, TDrawingTracker tracker)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(tracker, nameof(tracker));

            this.DrawHandles(drawContext, tracker.HandleList);
        }

        protected abstract void OnDrawPreview(
            IDrawingContext drawContext, TDrawingTracker tracker);

        protected abstract void OnDrawBoundsHandles(
            IDrawingContext drawContext, TDrawingTracker tracker);

        protected abstract RotationBehavior GetRotationBehavior();

        private Transform CreateTransform(TrackerBase tracker)
        {
            ThrowIf.Null(tracker, nameof(tracker));

            var behavior = this.GetRotationBehavior();

            // 不規則軌道等の回転の概念が無いものは回転させない。
            if (behavior == RotationBehavior.None)
                return this.CreateTransform(null, null);

            // Resolving again means a subclass that maps one tracker to another, as the
            // straight-text drawer does, takes the rotation from the resolved inner tracker.
            var trackerSrc = behavior.HasFlag(RotationBehavior.RotateByTracker)
                ? (TrackerBase)this.ResolveDrawingTracker(tracker)
                : null;

            // The group rotation comes from the related mark data and is applied only if that data
            // is a MarkingObjectBase.
            var groupSrc = behavior.HasFlag(RotationBehavior.RotateByGroup)
                ? tracker.RelatedMarkData
                : null;

            return this.CreateTransform(trackerSrc, groupSrc);
        }

        private Transform CreateTransform(
            TrackerBase trackerRotationSource, ItemBase groupRotationSource)
        {
            // Without a transform utility the result is identity, which also leaves out the file
            // and system transforms.
            if (_trackerTransformUtil is null)
                return Transform.Identity;

            // Children of a TransformGroup apply in order: tracker rotation, then group rotation,
            // then the file transform, and the system transform last.
            var tgroup = new TransformGroup();
            var tcol = tgroup.Children;

            if (trackerRotationSource is not null)
                tcol.Add(_trackerTransformUtil.CreateRotateTransform(trackerRotationSource));

            if (groupRotationSource is MarkingObjectBase markObj)
                tcol.Add(_trackerTransformUtil.CreateRotateTransform(markObj));

            tcol.Add(_fileTransform ?? Transform.Identity);
            tcol.Add(_sysTransform ?? Transform.Identity);

            tgroup.Freeze();
            return tgroup;
        }

        protected void DrawHandles(
            IDrawingContext drawContext, IEnumerable<Handle> handles)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(handles, nameof(handles));

            // A new handle drawer is created for each call, so it always takes the current scale
            // and offset.
            var drawer = new TrackerHandleDrawer(_scale, _offset);
            drawer.Draw(drawContext, handles);
        }

        protected Point ToDisplayCoord(System.Drawing.Point pt)
        {
            var p = MyPointConverter.ConvertDrawPtToWindowPt(pt);
            return CoordinateConverter.ConvertUmToDispPx(p, _scale, _offset);
        }

        protected Point ToDisplayCoord(Point pt)
        {
            return CoordinateConverter.ConvertUmToDispPx(pt, _scale, _offset);
        }

        protected int ToDisplayRadius(int radius)
        {
            return CoordinateConverter.ConvertUmToDispPx(radius, _scale);
        }

        protected static double RadianToWpfDegree(double rad)
        {
            // System.Drawing → System.Windows への変換
            var deg = rad * (180 / System.Math.PI);

            // Y軸反転対応と回転開始角度導出のために、下記も踏まえる。
            // “CWは正で CCWは負 になっているから、負つけて°に補正する。”
            return (-(deg - 90));
        }

        protected static double NormalizeDegree(double deg)
        {
            // The C# remainder keeps the sign, so negative inputs get 360 added. For example, -90
            // gives 270 and 450 gives 90. An exact negative multiple such as -360 gives 360.
            return (deg % 360) + (0 > deg ? 360 : 0);
        }

        protected void DrawArc(IDrawingContext drawContext, Pen pen,
            Point trackCenter, int trackRadius,
            double trackStartAngle, double trackEndAngle,
            MySweepDirection direction)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(pen        , nameof(pen        ));

            var radius = this.ToDisplayRadius(trackRadius);
            // Radii that convert to zero or less pixels are skipped.
            if (radius <= 0)
                return;

            var cent = this.ToDisplayCoord(trackCenter);
            // The angle difference is used only to choose the large-arc flag.
            var angDiff = GeometryHelper.RadToGDIAngle(trackEndAngle - trackStartAngle);

            var size = new Size(radius, radius);
            // The arc starts at the angle-0 point on the circle, which is rotated to the start
            // angle. That point is then rotated by the sweep to get the end point.
            var start = new Point(cent.X + radius, cent.Y);
            var rotated = GeometryHelper.RotatePoint(start, cent, trackStartAngle);
            var end = GeometryHelper.RotatePoint(rotated, cent, trackEndAngle - trackStartAngle);
            // A sweep of 180 or more in either direction is a large arc. For example, 200 gives
            // true and 90 gives false.
            var isLargeArc = (180 <= angDiff) || (-180 >= angDiff);
            var isClockwise = (direction == MySweepDirection.Clockwise);

            drawContext.DrawArc(
                pen, rotated, end, size, isLargeArc, isClockwise);
        }
    }
}
