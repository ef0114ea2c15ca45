/*
 * Builds and drives the selection frame for a TrueType text object. TryCreateTrackerArea lays out
 * handles in one of two ways: straight horizontal text gets a frame sized from its rows and
 * character metrics and can rotate, while other shapes get a frame from the vector bounds with
 * only an outline center handle and no rotation. During a drag, TransformCore feeds the mouse
 * position and the stored size into the base class scaling. MakeUpdateData then turns the
 * resulting scale into a cloned object with scaled position and metrics. A change of IsEditing
 * marks the frame for rebuilding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmVect;

namespace LmCore.MarkingEdit
{
    internal class TrueTypeTracker : RectTrackerBase
    {
        readonly TrueTypeObject _truetype;

        //移動量
        Point TrackerPosition { get; set; }

        // ハンドルによって伸縮率が固定的な次元を形成するが、相対的にきめ細かく動かせるように
        //  ハンドルの座標では変更しないように
        Size _size;

        public TrueTypeTracker(TrueTypeObject truetype)
            : base(truetype)
        {
            _truetype = truetype;
            Type = TrackerType.TrueType;
        }

        protected override bool TryCreateTrackerArea()
        {
            var truetype = _truetype;

            // Without a vector no frame is built, and in that case IsHit and the
            // bounding-rectangle candidates also yield nothing.
            if (truetype == null || truetype.Vector == null)
            {
                return false;
            }

            if (truetype.Shape == TrueTypeShape.StraightHorizontal)
            {
                // 真っ直ぐ

                _size = new Size();

                var rows = TextEditHelper.SplitIntoRows(truetype.Data, true);
                _size.Width = TrueTypeVecHelper.GetStraightTextWidth(truetype);
                // Height covers the first line plus one line interval per further row; for example
                // CharHeight 100, LineInterval 120 and 3 rows give 100 + 2 × 120 = 340.
                _size.Height = truetype.CharHeight + truetype.LineInterval * (rows.Length - 1);

                // _size must be set before these calls, since the origin offsets and the tracking
                // position are computed from it.
                int right = CalcOriginX();
                int top = CalcOriginY();
                CalcTrackPosition();

                int x = TrackerPosition.X + right;
                int y = TrackerPosition.Y + top;

                MakeHandles(x, y, _size.Width, _size.Height);

                IsRotatable = true;

                // 編集中でないオブジェクトはアウトライン表示
                if (!truetype.IsEditing)
                {
                    // The rotate handle keeps its type, so a non-editing object can still be
                    // rotated; all other handles become outline-only.
                    foreach (var h in HandleList.Where(h => h.Type != HandleType.Rotate))
                    {
                        h.Type = HandleType.Outline;
                    }
                }

                CenterHandle.Type = HandleType.NoAction;
            }
            else
            {
                var sw = truetype.VectorBounds;
                var ex = (int)sw.Right;
                var sy = (int)sw.Bottom;
                var sx = (int)sw.Left;
                var ey = (int)sw.Top;

                TrackerPosition = GeometryHelper.MovePoint(
                    new Point(sx, sy), truetype.ObjectGroupPos.X, truetype.ObjectGroupPos.Y);

                // Height is Bottom minus Top, and the frame is anchored at the left-bottom corner
                // moved by the group position.
                _size.Width = ex - sx;
                _size.Height = sy - ey;

                // ハンドル生成
                MakeHandles(TrackerPosition.X, TrackerPosition.Y, ex - sx, sy - ey);
                // The rotate handle is dropped and Angle forced to 0, so these shapes show an
                // unrotated frame whose handles take no action except the center, shown as
                // outline.
                HandleList.Remove(RotateHandle);

                IsRotatable = false;
                foreach (var h in HandleList)
                    h.Type = h == CenterHandle ? HandleType.Outline :
                        HandleType.NoAction;

                Angle = 0;
            }

            // 回転中心ハンドルを作る
            InitRotateCenterHandle();

            // 回転ハンドルの位置を更新
            UpdateRotateHandlePos();

            return true;
        }

        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            TrueTypeObject truetype = _truetype;

            if (truetype == null || truetype.Vector == null)
            {
                return false;
            }

            return ContainsRect(wcsMouse);
        }

        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY)
        {
            if (_truetype == null || _truetype.Vector == null)
            {
                yield break;
            }

            var tlrb = GetMinimumBoundingRectangleCandidatesFromLTRB(funcTcsToWcs);

            foreach (var point in tlrb)
            {
                yield return point;
            }
        }

        //追跡座標と移動量を計算
        void CalcTrackPosition()
        {
            TrackerPosition = TextTrackerHelper.CalcTrackPosition(
                _truetype.PositionX, _truetype.PositionY,
                _truetype.VOrigin, _truetype.CharHeight, _size.Height, _truetype.Angle,
                _truetype.ObjectGroupPos);
        }

        internal override void StartTransform(Handle selectedHandle)
        {
            base.StartTransform(selectedHandle);
        }

        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            Point trackerCoord =
                WcsToTrackerCoord(wcsMouse);

            if (BasePointHandle != null)
            {
                RectTrackerBase.Rate horzHeightRateFix =
                    lockAspectRatio ? RectTrackerBase.Rate.LockXYRate
                                    : RectTrackerBase.Rate.LockNone;

                // Scaling is driven by the stored _size rather than by handle coordinates; with
                // lockAspectRatio the X and Y rates are locked together.
                ExtendObject(trackerCoord, _size, horzHeightRateFix);
            }
        }

        #region ■膨張・収縮用

        /// <summary>
        /// 拡大・縮小を適用したオブジェクトを生成する。
        /// </summary>
        protected override MarkingDataBase MakeUpdateData()
        {
            // 返す値
            var expandedObject = _truetype.CreateClone<TrueTypeObject>();

            Point basePoint = BasePointHandle.Position;
            Point point = new Point();
            int originX = CalcOriginX();

            // Scales the tracker corner about the base handle; for example ScaleX 2,
            // TrackerPosition.X 100 and base X 40 give 2 × 60 + 40 = 160, plus originX.
            point.X =
                (int)Math.Round(this.ScaleX * (this.TrackerPosition.X - basePoint.X) + basePoint.X + originX);

            point.Y =
                (int)Math.Round(this.ScaleY * (this.TrackerPosition.Y - basePoint.Y) + basePoint.Y);

            //拡大率を適用
            var expandedPoint = TcsToLocalCoord(point);
            // A scale of virtually zero leaves that axis untouched, so the position and sizes on
            // it keep their cloned values.
            if (!DoubleOperations.AreVirtuallyEqual(ScaleX, 0))
            {
                expandedObject.PositionX = (int)(expandedPoint.X - originX * Math.Cos(Angle));
                if (_truetype.Layout == TrueTypeLayout.Justified)
                {
                    // Justified text scales its total width; other layouts scale each character
                    // width and the gap, so CharWidth 50 at ScaleX 1.5 becomes 75.
                    expandedObject.TextWidth = (int)Math.Round(expandedObject.TextWidth * ScaleX);
                }
                else
                {
                    expandedObject.CharWidth = (int)Math.Round(expandedObject.CharWidth * ScaleX);
                    expandedObject.CharInterval = (int)Math.Round(expandedObject.CharInterval * ScaleX);
                }
            }
            if (!DoubleOperations.AreVirtuallyEqual(ScaleY, 0))
            {
                expandedObject.PositionY = (int)(expandedPoint.Y - originX * Math.Sin(Angle));
                expandedObject.CharHeight = (int)Math.Round(expandedObject.CharHeight * ScaleY);
                expandedObject.LineInterval = (int)Math.Round(expandedObject.LineInterval * ScaleY);
            }

            return expandedObject;
        }
        #endregion

        protected override void OnPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChangedInternal(sender, e);
            // The flag is only raised here, never cleared; IsEditing matters because the handle
            // types chosen in TryCreateTrackerArea depend on it.
            if (!NeedsRecreateTrackerArea
                && e.PropertyName == nameof(_truetype.IsEditing))
            {
                NeedsRecreateTrackerArea = true;
            }
        }

        /// <summary>
        /// 座標系が変わるとき、再生成する必要がある回転中心ハンドルの再生成を行う
        /// </summary>
        void InitRotateCenterHandle()
        {
            // 回転中心ハンドルを作る
            RotateCenterHandle = TextTrackerHelper.GetRotateCenterHandle(
                _truetype.HOrigin, _truetype.VOrigin, this);
            RotateCenterHandle.IsRotateCenter = true;
            // RotateCenter follows the new handle's position, so it is refreshed whenever
            // TryCreateTrackerArea runs.
            RotateCenter = RotateCenterHandle.Position;
        }

        int CalcOriginX()
        {
            return TextTrackerHelper.CalcOriginX(_truetype.HOrigin, _size.Width);
        }

        int CalcOriginY()
        {
            return TextTrackerHelper.CalcOriginY(
                _truetype.VOrigin, _size.Height, _truetype.CharHeight);
        }
    }
}
