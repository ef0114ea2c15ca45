/*
 * Supports interactive editing of a shape built from line, circle and arc elements. It draws one
 * handle frame around the enabled elements and keeps a child tracker for each supported element.
 * Hit tests, handle searches, moves, transforms and update-data creation go either to a selected
 * element's tracker or to the frame. Element coordinates are offsets from an origin, which is the
 * object's position plus its group position. Selection state is read from
 * CommonFeatures.MarkingDataManager.SelectionInfo. Within this class only TryCreateTrackerArea
 * fills the element tracker list, so until it runs the other members find no element trackers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 登録形状用のトラッカークラスです。
    /// </summary>
    public class CustomShapeTracker : RectTrackerBase
    {
        /// <summary>
        /// One tracker for each enabled element whose type is Line, Circle or Arc and whose
        /// IsFormShape is true. The list is rebuilt on every TryCreateTrackerArea call.
        /// </summary>
        private readonly IList<CustomShapeElementTracker> _elementTrackers;

        /// <summary>
        /// <see cref="CustomShapeTracker"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="obj">元になるコンポーネントデータ オブジェクト。</param>
        public CustomShapeTracker(CustomShapeObject obj)
            : base(obj)
        {
            Type = TrackerType.CustomShape;
            _elementTrackers = new List<CustomShapeElementTracker>();
        }

        /// <summary>
        /// 最後にHit判定したElementを取得・設定する
        /// </summary>
        public CustomShapeElement HitElement { get; private set; }

        /// <summary>
        /// Null when the related data is not a CustomShapeObject, so every caller checks for null
        /// before use.
        /// </summary>
        private CustomShapeObject RelatedCustomShape
        {
            get { return RelatedMarkData as CustomShapeObject; }
        }

        /// <summary>
        /// Returns the field itself, not a copy, so callers see and share the same list that
        /// TryCreateTrackerArea clears and refills.
        /// </summary>
        internal IList<CustomShapeElementTracker> ElementTrackers
        {
            get { return _elementTrackers; }
        }

        /// <summary>
        /// トラッカーエリアを作成します。
        /// </summary>
        /// <returns>
        /// トラッカーエリアを作成する場合は true、それ以外の場合は false を返します。
        /// </returns>
        protected override bool TryCreateTrackerArea()
        {
            // The list is cleared before the early returns, so a shape that fails below keeps no
            // trackers left over from an earlier build.
            _elementTrackers.Clear();

            var obj = RelatedCustomShape;
            if (obj == null || obj.Vector == null)
            {
                return false;
            }

            // ToArray runs the lazy filter once, so the Any check and the loop below do not
            // enumerate obj.Elements again.
            var enableElems = FindEnabledElements(obj).ToArray();
            if (!enableElems.Any())
            {
                return false;
            }

            int minX, minY, maxX, maxY;
            // The frame is the bounding box of the element geometry in object-local offsets,
            // before the origin is added.
            FindFrameCoordinate(obj, out minX, out minY, out maxX, out maxY);
            var width = Math.Abs(maxX - minX);
            var height = Math.Abs(maxY - minY);
            var size = new Size(width, height);

            // The frame is anchored at the corner with the smallest X and the largest Y. For
            // example, lines spanning X 10..50 and Y -20..30 give a 40x50 size and an anchor of
            // origin moved by (10, 30).
            var xofs = minX;
            var yofs = maxY;
            var origin = CalcOrigin(obj);
            var point = origin.MovePoint(xofs, yofs);

            MakeHandles(point.X, point.Y, size.Width, size.Height);
            CustomizeHandles();

            // The rotation center is the shape origin, not the middle of the frame. BasePosition
            // is copied so later moves that start from BasePosition begin here.
            RotateCenter = RotateCenterHandle.Position = origin;
            RotateCenterHandle.BasePosition = RotateCenterHandle.Position;

            // elementの数だけTrackerを作る
            foreach (var element in enableElems)
            {
                // This must run after RotateCenter is set above, because each element tracker
                // receives the current RotateCenter in its constructor. Elements of other types
                // give null and are skipped.
                var tracker = GetElementTrackerInstance(obj, element);
                if (tracker != null)
                {
                    // A tracker is built for every supported type, but only elements with
                    // IsFormShape true get a tracker area and are kept; the others are dropped.
                    if (element.IsFormShape())
                    {
                        tracker.CreateTrackerArea();
                        _elementTrackers.Add(tracker);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs in one of two modes. If any custom shape elements are selected, only the trackers
        /// in this shape's list that match them are moved, and selected elements of other shapes
        /// find no tracker here. Otherwise the whole frame and every element's snap points move.
        /// </summary>
        internal override void Move(int wcsDiffX, int wcsDiffY)
        {
            var markData = RelatedMarkData as MarkingObjectBase;
            if (markData == null)
            {
                return;
            }

            // Move
            var selectedElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
            // The selection list is not limited to this shape's elements.
            if (selectedElements.Count() != 0)
            {
                foreach (var element in selectedElements)
                {
                    var tracker = _elementTrackers.FirstOrDefault(t => t.RelatedElement == element);
                    if (tracker != null)
                    {
                        tracker.Move(wcsDiffX, wcsDiffY);
                    }
                }
            }
            else
            {
                foreach (var handle in HandleList)
                {
                    var point = handle.BasePosition;
                    // Rotating by the group angle, shifting, then rotating back nets to the base
                    // position plus the difference rotated by the negative group angle. Starting
                    // from BasePosition means each call sets positions from the base rather than
                    // adding to the previous move.
                    point = point.RotatePoint(markData.ObjectGroupPos, markData.ObjectGroupAngle.MdegToRad());
                    point = point.MovePoint(wcsDiffX, wcsDiffY);
                    point = point.RotatePoint(markData.ObjectGroupPos, (-markData.ObjectGroupAngle).MdegToRad());
                    handle.Position = point;
                }

                foreach (var tracker in ElementTrackers)
                {
                    tracker.MoveSnapPoints(wcsDiffX, wcsDiffY);
                }
            }

            // The shape's own snap points move in both modes.
            MoveSnapPoints(wcsDiffX, wcsDiffY);

            StartHandlingObject();

            OnMoving();
        }

        /// <summary>
        /// Element trackers are tried in element order, and the first one hit is stored in
        /// HitElement. If no element is hit, HitElement is cleared before the frame test.
        /// </summary>
        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            var obj = RelatedCustomShape;
            if (obj != null && obj.Vector != null)
            {
                foreach (var element in FindEnabledElements(obj))
                {
                    // Enabled elements with no tracker, such as those whose IsFormShape was false,
                    // are passed over here.
                    var tracker = _elementTrackers.FirstOrDefault(t => t.RelatedElement == element);
                    if (tracker != null && tracker.IsHit(wcsMouse, umPerPx))
                    {
                        HitElement = element;
                        return true;
                    }
                }
            }
            HitElement = null;

            var isSelected = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems.Contains(RelatedMarkData);
            if (!isSelected)
            {
                return false; // 図形本体のHit判定は選択されている場合のみとする
            }

            // The frame body counts as hit only when the shape is selected and the mouse point
            // lies inside its rectangle.
            return ContainsRect(wcsMouse);
        }

        /// <summary>
        /// Yields points whose extremes enclose the enabled elements after conversion by
        /// funcTcsToWcs. Every point is built as origin plus element offset before conversion. An
        /// object with no Vector yields nothing.
        /// </summary>
        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(
            Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY)
        {
            var obj = RelatedCustomShape;
            if (obj == null || obj.Vector == null)
            {
                yield break;
            }

            var originPoint = CalcOrigin(obj);

            // Line
            var lineElems = FindEnabledElements<LineElement>(obj, CustomShapeType.Line);
            foreach (var elem in lineElems)
            {
                var startPointWcs = originPoint.MovePoint(elem.StartPositionX, elem.StartPositionY);
                var endPointWcs = originPoint.MovePoint(elem.EndPositionX, elem.EndPositionY);
                yield return funcTcsToWcs(startPointWcs);
                yield return funcTcsToWcs(endPointWcs);
            }

            // Circle
            var circleElems = FindEnabledElements<CircleElement>(obj, CustomShapeType.Circle);
            foreach (var elem in circleElems)
            {
                var centerWcs = originPoint.MovePoint(elem.CenterPositionX, elem.CenterPositionY);
                // The radius is measured again after conversion, as the distance from the
                // converted center to the converted point above it, so any scaling done by the
                // conversion is included. For example, a converted distance of 7.5 rounds away
                // from zero to 8, and a center of (100, 100) then yields corners (92, 92), (108,
                // 108), (92, 108) and (108, 92).
                var edgeWcs = originPoint.MovePoint(elem.CenterPositionX, elem.CenterPositionY + elem.Radius);
                var centerTcs = funcTcsToWcs(centerWcs);
                var edgeTcs = funcTcsToWcs(edgeWcs);
                var radius = (int)Math.Round(GeometryHelper.Distance(centerTcs, edgeTcs), MidpointRounding.AwayFromZero);
                var minPoint = new Point(centerTcs.X - radius, centerTcs.Y - radius);
                var maxPoint = new Point(centerTcs.X + radius, centerTcs.Y + radius);

                yield return minPoint;
                yield return maxPoint;
                yield return new Point(minPoint.X, maxPoint.Y);
                yield return new Point(maxPoint.X, minPoint.Y);
            }

            // Arc
            var isSwap = isInvertX ^ isInvertY;
            var arcElems = FindEnabledElements<ArcElement>(obj, CustomShapeType.Arc);
            foreach (var elem in arcElems)
            {
                var isLong = (elem.OpenAngle == OpenAngleKind.Over180deg);
                var arcCenter = new Point();
                // The arc center is solved in element-local offsets from the endpoints, radius,
                // direction and long-arc flag, then shifted by the origin like the endpoints.
                MathArc.CalcArcCenter(elem.StartPoint, elem.EndPoint, out arcCenter, elem.Radius, elem.Direction, isLong);
                var arcCenterWcs = originPoint.MovePoint(arcCenter.X, arcCenter.Y);
                var startPointWcs = originPoint.MovePoint(elem.StartPoint.X, elem.StartPoint.Y);
                var endPointWcs = originPoint.MovePoint(elem.EndPoint.X, elem.EndPoint.Y);
                var centerTcs = funcTcsToWcs(arcCenterWcs);
                var startTcs = funcTcsToWcs(startPointWcs);
                var endTcs = funcTcsToWcs(endPointWcs);
                if (isSwap)
                {
                    var temp = endTcs;
                    endTcs = startTcs;
                    startTcs = temp;
                }

                var minPoint = new Point();
                var maxPoint = new Point();
                GeometryHelper.GetArcEncloseRect(
                    isLong, centerTcs, startTcs, endTcs, elem.Radius, elem.Direction, out minPoint, out maxPoint);
                yield return minPoint;
                yield return maxPoint;
                yield return new Point(minPoint.X, maxPoint.Y);
                yield return new Point(maxPoint.X, minPoint.Y);
            }
        }

        /// <summary>
        /// If exactly one element is selected, that element's tracker is searched first, using the
        /// unconverted mouse point. With zero or several selected, only the frame's handles are
        /// searched, using tcsMouse.
        /// </summary>
        internal override Handle FindHandle(Point wcsMouse, double umPerPx)
        {
            var tcsMouse = WcsToTrackerCoord(wcsMouse);

            var selectedElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
            if (1 == selectedElements.Count())
            {
                foreach (var element in selectedElements)
                {
                    var tracker = _elementTrackers.FirstOrDefault(t => t.RelatedElement == element);
                    if (tracker != null)
                    {
                        var handle = tracker.FindHandle(wcsMouse, umPerPx);
                        if (handle != null)
                        {
                            return handle;
                        }
                    }
                }
            }

            // For Frame
            foreach (var handle in HandleList)
            {
                // Frame handles of type None or Outline are never returned. Finding a frame handle
                // clears HitElement, so later edits apply to the whole shape.
                if (handle.SelectHandle(tcsMouse, umPerPx))
                {
                    if (handle.Type != HandleType.None)
                    {
                        if (handle.Type != HandleType.Outline) // 枠だけは対象としない
                        {
                            HitElement = null;
                            return handle;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The base transform always runs first. The extra element step happens only when
        /// SelectedHandle belongs to one of the element trackers.
        /// </summary>
        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            base.TransformCore(wcsMouse, lockAspectRatio);

            var tracker = _elementTrackers.FirstOrDefault(e => e.HandleList.Any(h => h == SelectedHandle));
            if (tracker == null)
            {
                return;
            }

            // The element tracker is told which of its handles is being dragged before its
            // Transform runs.
            tracker.SelectedElementHandle = SelectedHandle;

            // 選択要素の具象Trackerに通知
            var innerTracker = GetInnerTracker(tracker);
            if (innerTracker != null)
            {
                innerTracker.Transform(wcsMouse, lockAspectRatio);
            }
        }

        /// <summary>
        /// Returns the moved element from its tracker. If the element has no tracker, or the
        /// tracker fails the type check, it returns an unchanged clone of the element.
        /// </summary>
        internal CustomShapeElement MoveCustomShapeElement(CustomShapeElement element)
        {
            var selectedTracker = _elementTrackers.FirstOrDefault(t => t.RelatedElement == element);
            if (selectedTracker != null)
            {
                var innerTracker = GetInnerTracker(selectedTracker);
                if (innerTracker != null)
                {
                    return innerTracker.MoveCustomShapeElement();
                }
            }

            return element.CreateClone<CustomShapeElement>();
        }

        /// <summary>
        /// 移動・伸縮後のコンポーネントデータを作成します。
        /// </summary>
        /// <returns>移動・伸縮後のコンポーネントデータ。</returns>
        protected override MarkingDataBase MakeUpdateData()
        {
            // 選択要素を取得
            var tracker = _elementTrackers.FirstOrDefault(y => y.HandleList.Any(x => x == SelectedHandle));

            MarkingDataBase markData;
            CustomShapeElementTracker innerTracker;
            if (tracker == null)
            {
                // 図形本体が動いている
                var obj = RelatedCustomShape;
                return obj == null ? null : obj.CreateClone<CustomShapeObject>();
            }

            // 要素が動いている
            markData = tracker.RelatedElement.CreateClone<MarkingDataBase>();

            innerTracker = GetInnerTracker(tracker);
            if (innerTracker != null)
            {
                // The element clone made above is kept only when the type check in GetInnerTracker
                // fails.
                markData = innerTracker.MakeUpdateDataForTransform();
            }

            return markData;
        }

        /// <summary>
        /// All nine grid positions become Outline handles, which FindHandle never returns. The four
        /// corners are also explicitly marked selectable here.
        /// </summary>
        private void CustomizeHandles()
        {
            // Sides
            Handles[LEFT, TOP].Type = HandleType.Outline;
            Handles[LEFT, TOP].CanSelect = true;
            Handles[LEFT, MIDDLE].Type = HandleType.Outline;
            Handles[LEFT, BOTTOM].Type = HandleType.Outline;
            Handles[LEFT, BOTTOM].CanSelect = true;
            Handles[CENTER, TOP].Type = HandleType.Outline;
            Handles[CENTER, MIDDLE].Type = HandleType.Outline;
            Handles[CENTER, BOTTOM].Type = HandleType.Outline;
            Handles[RIGHT, TOP].Type = HandleType.Outline;
            Handles[RIGHT, TOP].CanSelect = true;
            Handles[RIGHT, MIDDLE].Type = HandleType.Outline;
            Handles[RIGHT, BOTTOM].Type = HandleType.Outline;
            Handles[RIGHT, BOTTOM].CanSelect = true;
        }

        /// <summary>
        /// Combines line endpoints, circle extents (center plus or minus radius) and arc enclosing
        /// rectangles into one bounding box. For example, a circle centered at (0, 0) with radius 5
        /// adds (-5, -5) and (5, 5).
        /// </summary>
        private void FindFrameCoordinate(
            CustomShapeObject obj, out int minX, out int minY, out int maxX, out int maxY)
        {
            var pointList = new List<Point>();

            // Lineが対象
            var lineElems = FindEnabledElements<LineElement>(obj, CustomShapeType.Line);
            // The filtered sequence is lazy, so Any and each Min or Max call enumerate the
            // elements again.
            if (lineElems.Any())
            {
                var minStartX = lineElems.Min(e => e.StartPositionX);
                var maxStartX = lineElems.Max(e => e.StartPositionX);
                var minStartY = lineElems.Min(e => e.StartPositionY);
                var maxStartY = lineElems.Max(e => e.StartPositionY);
                var minEndX = lineElems.Min(e => e.EndPositionX);
                var maxEndX = lineElems.Max(e => e.EndPositionX);
                var minEndY = lineElems.Min(e => e.EndPositionY);
                var maxEndY = lineElems.Max(e => e.EndPositionY);

                // Start and end extremes are merged, so a line drawn right to left still counts
                // toward both bounds.
                var lineMinX = Math.Min(minStartX, minEndX);
                var lineMaxX = Math.Max(maxStartX, maxEndX);
                var lineMinY = Math.Min(minStartY, minEndY);
                var lineMaxY = Math.Max(maxStartY, maxEndY);

                // ここではLine要素のみを候補として扱う
                pointList.Add(new Point(lineMinX, lineMinY));
                pointList.Add(new Point(lineMaxX, lineMaxY));
            }

            // Circleが対象
            var circleElems = FindEnabledElements<CircleElement>(obj, CustomShapeType.Circle);
            if (circleElems.Any())
            {
                var circleMinX = circleElems.Min(e => e.CenterPositionX - e.Radius);
                var circleMaxX = circleElems.Max(e => e.CenterPositionX + e.Radius);
                var circleMinY = circleElems.Min(e => e.CenterPositionY - e.Radius);
                var circleMaxY = circleElems.Max(e => e.CenterPositionY + e.Radius);

                // ここではCircle要素のみを候補として扱う
                pointList.Add(new Point(circleMinX, circleMinY));
                pointList.Add(new Point(circleMaxX, circleMaxY));
            }

            // Arcが対象
            var arcElems = FindEnabledElements<ArcElement>(obj, CustomShapeType.Arc);
            var arcCenter = new Point();
            var minPoint = new Point();
            var maxPoint = new Point();
            foreach (var elem in arcElems)
            {
                var isLong = (elem.OpenAngle == OpenAngleKind.Over180deg);
                MathArc.CalcArcCenter(elem.StartPoint, elem.EndPoint, out arcCenter, elem.Radius, elem.Direction, isLong);
                // The arc enclosing rectangle is taken in element-local offsets; no origin shift
                // or coordinate conversion is applied here.
                GeometryHelper.GetArcEncloseRect(
                    isLong, arcCenter, elem.StartPoint, elem.EndPoint, elem.Radius, elem.Direction, out minPoint, out maxPoint);
                pointList.Add(maxPoint);
                pointList.Add(minPoint);
            }

            // This can be empty even though TryCreateTrackerArea checked for enabled elements,
            // because enabled elements of other types add no points. In that case the frame
            // collapses to zero size at the origin.
            if (pointList.Any())
            {
                minX = pointList.Min(p => p.X);
                maxX = pointList.Max(p => p.X);
                minY = pointList.Min(p => p.Y);
                maxY = pointList.Max(p => p.Y);
            }
            else // 要素が無い場合
            {
                minX = 0;
                minY = 0;
                maxX = 0;
                maxY = 0;
            }
        }

        /// <summary>
        /// The origin is the object's position plus its group position. For example, a position of
        /// (100, 200) and a group position of (10, -5) give (110, 195).
        /// </summary>
        private Point CalcOrigin(CustomShapeObject obj)
        {
            ThrowIf.Null(obj, "obj");

            var origin = new Point(obj.PositionX, obj.PositionY);
            origin = origin.MovePoint(obj.ObjectGroupPos.X, obj.ObjectGroupPos.Y);
            return origin;
        }

        /// <summary>
        /// Picks the concrete tracker from the element's ShapeType and returns null for any other
        /// type.
        /// </summary>
        private CustomShapeElementTracker GetElementTrackerInstance(
            CustomShapeObject obj, CustomShapeElement element)
        {
            if (element.ShapeType == CustomShapeType.Line)
            {
                return new LineElementTracker(obj, element, RotateCenter);
            }
            else if (element.ShapeType == CustomShapeType.Circle)
            {
                return new CircleElementTracker(obj, element, RotateCenter);
            }
            else if (element.ShapeType == CustomShapeType.Arc)
            {
                return new ArcElementTracker(obj, element, RotateCenter);
            }

            return null;
        }

        /// <summary>
        /// Returns the same instance when its runtime type matches its element's ShapeType. It
        /// returns null when the tracker is null, the type does not match, or the ShapeType is none
        /// of the three.
        /// </summary>
        private CustomShapeElementTracker GetInnerTracker(CustomShapeElementTracker tracker)
        {
            if (tracker != null)
            {
                if (tracker.RelatedElement.ShapeType == CustomShapeType.Line)
                {
                    return tracker as LineElementTracker;
                }
                else if (tracker.RelatedElement.ShapeType == CustomShapeType.Circle)
                {
                    return tracker as CircleElementTracker;
                }
                else if (tracker.RelatedElement.ShapeType == CustomShapeType.Arc)
                {
                    return tracker as ArcElementTracker;
                }
            }

            return null;
        }

        /// <summary>
        /// Lazy: obj.Elements is read again each time the result is enumerated, so changes to the
        /// elements are seen by later enumerations.
        /// </summary>
        private IEnumerable<CustomShapeElement> FindEnabledElements(CustomShapeObject obj)
        {
            ThrowIf.Null(obj, "obj");

            foreach (var elem in obj.Elements)
            {
                if (elem.IsEnabled)
                {
                    yield return elem;
                }
            }
        }

        /// <summary>
        /// The cast assumes every element with the given ShapeType is a TElementType. If one is
        /// not, an InvalidCastException is thrown while the sequence is being enumerated, not when
        /// this method is called.
        /// </summary>
        private IEnumerable<TElementType> FindEnabledElements<TElementType>(
            CustomShapeObject obj, CustomShapeType shapeType)
            where TElementType : CustomShapeElement
        {
            var elems = FindEnabledElements(obj);
            foreach (var elem in elems)
            {
                if (elem.ShapeType == shapeType)
                {
                    yield return (TElementType)elem;
                }
            }
        }
    }
}
