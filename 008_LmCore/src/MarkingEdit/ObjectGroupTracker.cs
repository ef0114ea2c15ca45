/*
 * Builds the edit tracker for an object group: a rectangle of handles around the union of its
 * members' vector bounds. TryCreateTrackerArea computes that rectangle with SetTrackerArea and
 * then turns the rotate handle off and makes every other handle an outline. WcsToTrackerCoord and
 * TcsToWorldCoord convert between world and tracker coordinates by rotating about the group's
 * position by the group's AngleZ. MakeUpdateData returns a clone of the group whose position comes
 * from the center handle after a transform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    internal class ObjectGroupTracker : RectTrackerBase
    {
        /// <summary>
        /// The group whose member bounds define the tracker; the constructor also passes it to the
        /// base class.
        /// </summary>
        private readonly MarkingData.ObjectGroup _objectGroup;

        public ObjectGroupTracker(MarkingData.ObjectGroup objectGroup)
            : base(objectGroup)
        {
            _objectGroup = objectGroup;
            Type = TrackerType.ObjectGroup;
        }

        protected override bool TryCreateTrackerArea()
        {
            // A null or empty group gives no tracker area.
            if (_objectGroup == null || _objectGroup.Items.Count == 0) return false;
            if (!SetTrackerArea()) return false;
            
            // The Rotate handle becomes None and every other handle becomes Outline.
            foreach (var t in HandleList)
            {
                var handleType = t.Type;
                if (handleType == HandleType.Rotate)
                {
                    t.Type = HandleType.None;
                }
                else
                {
                    t.Type = HandleType.Outline;
                }
            }
            return true;
        }

        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            // The umPerPx tolerance is not used; a hit is only a point inside the tracker
            // rectangle.
            if (_objectGroup == null || _objectGroup.Items.Count == 0) return false;
            return ContainsRect(wcsMouse);
        }

        /// <summary>
        /// An object group supplies no candidate points, so the result is always an empty list.
        /// </summary>
        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(
            Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY) => new List<Point>();

        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            // The group's current SizeX and SizeY are the reference size that ExtendObject scales
            // from.
            var newSize = new Size(_objectGroup.SizeX, _objectGroup.SizeY);
            // With the aspect ratio locked, the resize uses Rate.LockXYRate.
            var rate = lockAspectRatio ? Rate.LockXYRate : Rate.LockNone;
            ExtendObject(WcsToTrackerCoord(wcsMouse), newSize, rate);
        }

        protected override MarkingData.MarkingDataBase MakeUpdateData()
        {
            var dataClone = _objectGroup.CreateClone<MarkingData.ObjectGroup>();
            var newPosition = TcsToWorldCoord(CenterHandle.Position);
            // The position is copied only on an axis whose scale is not virtually zero, so a
            // collapsed axis keeps the old position.
            if (!DoubleOperations.AreVirtuallyEqual(ScaleX, 0))
                dataClone.PositionX = newPosition.X;
            if (!DoubleOperations.AreVirtuallyEqual(ScaleY, 0))
                dataClone.PositionY = newPosition.Y;
            return dataClone;
        }

        internal override Point WcsToTrackerCoord(Point wcs)
        {
            if (IsObjectGroupTracker)
            {
                if (RelatedMarkData is ObjectGroup objGroup)
                {
                    // Rotates the point by the negative group angle about the group position,
                    // which undoes the group's rotation; TcsToWorldCoord applies the positive
                    // angle.
                    var angleZ = objGroup.AngleZ * -1;
                    var tempPoint = GeometryHelper.RotatePoint(wcs, new Point(objGroup.PositionX, objGroup.PositionY),
                        GeometryHelper.MdegToRad(angleZ));
                    const double trackerDegreeZ = 0d;
                    tempPoint = GeometryHelper.RotatePoint(tempPoint, new Point(0, 0), trackerDegreeZ);
                    return tempPoint;
                }
            }

            // Reached when this is not an object group tracker or RelatedMarkData is not an
            // ObjectGroup.
            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        internal override Point TcsToWorldCoord(Point tcs)
        {
            if (IsObjectGroupTracker)
            {
                if (RelatedMarkData is ObjectGroup objGroup)
                {
                    var angleZ = objGroup.AngleZ;
                    var untransformedCoordinate =
                        GeometryHelper.RotatePoint(tcs, new Point(objGroup.PositionX, objGroup.PositionY),
                            GeometryHelper.MdegToRad(angleZ)); 
                    return untransformedCoordinate;
                }
            }

            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        private bool SetTrackerArea()
        {
            var isValidBounds = false;
            const int defaultWidth = int.MaxValue; // トラッカ枠を処理中のオブジェクトのうち、最小のx座標をトラッカ枠の左端とするため、
            const int defaultHeight = int.MaxValue; // 主座標系でしと処理する。
            var maxX = int.MinValue;
            var maxY = int.MinValue;
            var left = defaultWidth;
            var top = defaultHeight;

            // Items with empty VectorBounds or no vector points are skipped; if all are skipped,
            // isValidBounds stays false and no handles are made.
            foreach (var item in _objectGroup.Items)
            {
                var markingObjectBase = item as MarkingObjectBase;
                if (markingObjectBase.VectorBounds.IsEmpty) continue;
                if (markingObjectBase.Vector == null || markingObjectBase.Vector.Length == 0) continue;
                // Bounds are cast to int before comparing. For example, bounds (10,20)-(30,50) and
                // (5,40)-(25,60) give left 5, top 20, maxX 30, maxY 60.
                left = left < (int)markingObjectBase.VectorBounds.Left ? left : (int)markingObjectBase.VectorBounds.Left;
                top = top < (int)markingObjectBase.VectorBounds.Top ? top : (int)markingObjectBase.VectorBounds.Top;
                maxX = maxX > (int)markingObjectBase.VectorBounds.Right ? maxX : (int)markingObjectBase.VectorBounds.Right;
                maxY = maxY > (int)markingObjectBase.VectorBounds.Bottom ? maxY : (int)markingObjectBase.VectorBounds.Bottom;
                isValidBounds = true;
            }

            if (isValidBounds)
            {
                var width = maxX - left;
                var height = maxY - top;
                // With that example, width is 25 and height is 40. The group position is added to
                // left and maxY before MakeHandles is called.
                MakeHandles(left + _objectGroup.PositionX, maxY + _objectGroup.PositionY, width, height);
            }

            return isValidBounds;
        }
    }
}
