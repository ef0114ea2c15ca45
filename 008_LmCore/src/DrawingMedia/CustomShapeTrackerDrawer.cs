using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using System.Drawing;


using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

using DPt = System.Drawing.Point;
using WpfPt = System.Windows.Point;
using WpfPen = System.Windows.Media.Pen;
using WpfSize = System.Windows.Size;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// Draws the custom shape's bounds like a rectangle tracker. Previews and handles for its line,
    /// circle and arc elements are drawn on top when those elements or their handles are selected.
    /// </summary>
    internal class CustomShapeTrackerDrawer : RectTrackerDrawer<CustomShapeTracker>
    {
        #region 생성자

        internal CustomShapeTrackerDrawer() : base()
        {

        }

        #endregion // 생성자

        #region override 메서드

        /// <summary>
        /// The bounds rectangle is drawn only when the element previews report it is needed: no
        /// element handle is selected and no custom shape element is selected.
        /// </summary>
        protected override void OnDrawPreview(IDrawingContext drawContext, CustomShapeTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            // 프리뷰 Drawing 수행 여부 판단.
            bool drawPreview = DrawCustomShapePreview(drawContext, tracker);
            if (true == drawPreview)
            {
                // Custom Shape Tracker Bounds에 대해 Preview Drawing 수행.
                base.OnDrawPreview(drawContext, tracker);
            }
        }

        /// <summary>
        /// The base call runs first so element handles draw over the bounds. Element handles are
        /// added only when exactly one custom shape element is selected; with several, only the
        /// bounds handles show.
        /// </summary>
        protected override void OnDrawNormalHandles(IDrawingContext drawContext, CustomShapeTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            // drawing tracker bounds & handles.
            base.OnDrawNormalHandles(drawContext, tracker);

            // custom shape 객체 컬렉션
            var selectedShapes = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;

            // - 선택된 객체가 Custom 객체 한가지 뿐일 경우에고려하여 핸들(엔드포인트, 센터포인트 등..)을 Drawing함..
            if (1 == selectedShapes.Count())
            {
                // 선택된 Custom Element.
                var shape = selectedShapes.First();

                // custom shap element tracker.
                var elementTracker = tracker.ElementTrackers.FirstOrDefault(t => object.ReferenceEquals(t.RelatedElement, shape));
                // Null when the selected element belongs to none of this tracker's element
                // trackers, and then no element handles are drawn.
                if (null != elementTracker)
                {
                    DrawHandles(drawContext, elementTracker.HandleList); // 핸들 Drawing.
                }
            }
        }

        protected override TrackerDrawer<CustomShapeTracker>.RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.Both;
        }

        /// <summary>
        /// Custom Shape Tracker에 대한 Preview Drawing 처리.
        /// </summary>
        /// <param name="drawContext">도형을 그릴 컨텍스트 객체</param>
        /// <param name="tracker">Custom Shape 객체.</param>
        /// <returns> HandleNull 로 인해 "Custom Shape_bounds"의 Preivew Drawing이 필요한지 여부. ture 면 필요함.</returns>
        private bool DrawCustomShapePreview(IDrawingContext drawContext, CustomShapeTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            // Trakcer Bounds에 대한 Preview Drawing이 필요한지 여부
            bool answer = false;

            // - 선택된 부분적 핸들을 소유한 Custom Shape Element Tracker
            var elementTracker = tracker.ElementTrackers.FirstOrDefault(t => t.HandleList.Any(h => object.ReferenceEquals(h, tracker.SelectedHandle)));
            // The element tracker is found by reference-matching SelectedHandle in each handle
            // list. The null check stops a null SelectedHandle from matching a null entry. A
            // selected arc handle gets the pie guide rather than the plain arc, and element types
            // other than these three draw nothing.
            if (null != tracker.SelectedHandle && null != elementTracker)
            {
                // It means the selected element tracker is the part of the selected custom shape tracker.
                switch (elementTracker)
                {
                    case LineElementTracker l:
                        // 선택된 핸들이 LineElement의 핸들이면,
                        DrawLinePreview(drawContext, l);
                        break;

                    case CircleElementTracker c:
                        DrawCirclePreview(drawContext, c);
                        break;

                    case ArcElementTracker a:
                        DrawPieToolPreview(drawContext, a);
                        break;
                }
            }

            // - 전체 컴포넌트를 소유한 Custom Shape 일 경우.
            else
            {
                // With no element handle selected, each selected element is previewed. An element
                // is skipped when its tracker type does not match its ShapeType or when it has no
                // tracker here.
                var selectedShapes = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;

                // It means the whole custom shape tracker is selected.
                if (0 < selectedShapes.Count())
                {
                    foreach (var element in selectedShapes)
                    {
                        // controllbe element tracker 를 얻는다.
                        elementTracker = tracker.ElementTrackers.FirstOrDefault(t => object.ReferenceEquals(t.RelatedElement, element));

                        // 선택도니 위치에 따라 preview drawing 을 수행한다.
                        if (null != elementTracker)
                        {
                            // 선택된 위치가 LineElement의 핸들이면,
                            // 혹은 선이나 원, 원호를 그리는 경우, 해당 객체를 선택했을 경우엔 가이드라인 그림.
                            if (elementTracker is LineElementTracker el && element.ShapeType == CustomShapeType.Line)
                            {
                                DrawLinePreview(drawContext, el);
                            }
                            else if (elementTracker is CircleElementTracker ec && element.ShapeType == CustomShapeType.Circle)
                            {
                                DrawCirclePreview(drawContext, ec);
                            }
                            else if (elementTracker is ArcElementTracker ea && element.ShapeType == CustomShapeType.Arc)
                            {
                                DrawArcPreview(drawContext, ea);
                            }
                        }
                    }
                }
                else
                {
                    // Custom Shape가 선택된 상태에서 Handle을 클릭했기 때문에 Custom Shape Bounding Rect를 Preview Drawing해야함.
                    answer = true; // Preivew Drawing을 해야 함.
                }
            }


            // True only when no element handle was hit and no custom shape element is selected.
            return answer;
        }


        #endregion // override 메서드

        #region 사용자 정의 메서드

        /// <summary>
        /// 선객체가 가지는 Preview 컬러를 사용해서 Preview를 그림.
        /// </summary>
        /// <param name="drawContext">도형을 그릴 컨텍스트 객체</param>
        /// <param name="tracker"></param>
        private void DrawLinePreview(IDrawingContext drawContext, LineElementTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            WpfPt startPoint = ToDisplayCoord(tracker.StartPointHandle.Position);
            WpfPt endPoint = ToDisplayCoord(tracker.EndPointHandle.Position);

            // Preview Drawing
            drawContext.DrawLine(GeometryMakerColoring.TrackerPreviewPen, startPoint, endPoint);

        }

        /// <summary>
        /// The radius is the horizontal display distance from the center to the radius handle, and
        /// any vertical offset is ignored. For example, center X 100 and handle X 140 give a radius
        /// of 40.
        /// </summary>
        private void DrawCirclePreview(IDrawingContext drawContext, CircleElementTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            WpfPt radiusPt = ToDisplayCoord(tracker.RadiusHandle.Position);
            WpfPt centerPoint = ToDisplayCoord(tracker.CenterPointHandle.Position);


            double displayRadius = radiusPt.X - centerPoint.X;

            // Preview Drawing
            drawContext.DrawEllipse(null, GeometryMakerColoring.TrackerPreviewPen, centerPoint, displayRadius, displayRadius);
        }

        /// <summary>
        /// Draws the arc between the start and end handles around the center handle, using the
        /// element's own radius and direction. A related element that is not an ArcElement draws
        /// nothing.
        /// </summary>
        private void DrawArcPreview(IDrawingContext drawContext, ArcElementTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");


            if (tracker.RelatedElement is ArcElement ae)
            {
                WpfPen pen = GeometryMakerColoring.TrackerPreviewPen;

                // Preview Drawing
                // 핸들의 위치 수집
                var startPointHandle = tracker.StartPointHandle;
                var endPointHandle = tracker.EndPointHandle;
                var centerPointHandle = tracker.CenterPointHandle;

                // 핸들 각도 산출.
                double startAngle = new TMathVector(centerPointHandle.Position, startPointHandle.Position).Angle;
                double endAngle = new TMathVector(centerPointHandle.Position, endPointHandle.Position).Angle;

                var sweepDirection = ae.Direction;
                // CalcOpenAngle adjusts both angles in place to suit the sweep direction before
                // they reach DrawArc.
                MathArc.CalcOpenAngle(sweepDirection, ref startAngle, ref endAngle);

                WpfPt centerPoint = MyPointConverter.ConvertDrawPtToWindowPt(centerPointHandle.Position);

                // Preview Drawing.
                DrawArc(drawContext, pen, centerPoint, ae.Radius, startAngle, endAngle, ae.Direction);
            }
        }

        /// <summary>
        /// Drawing a pie tool preview of an ArcElement.
        /// </summary>
        /// <param name="drawContext"></param>
        /// <param name="tracker"></param>
        private void DrawPieToolPreview(IDrawingContext drawContext, ArcElementTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            if (tracker.RelatedElement is ArcElement ae)
            {
                var centerPen = GeometryMakerColoring.TrackerHighlightPen;

                {
                    // Draw center dot..
                    var startPointHandle = tracker.StartPointHandle;
                    var endPointHandle = tracker.EndPointHandle;
                    var centerPointHandle = tracker.CenterPointHandle;

                    var displayStartPoint = ToDisplayCoord(startPointHandle.Position);
                    var displayEndPoint = ToDisplayCoord(endPointHandle.Position);
                    var displayCenterPoint = ToDisplayCoord(centerPointHandle.Position);

                    drawContext.DrawCross(centerPen, displayCenterPoint, 4d);

                    // start pt(vector) - center pt(vertex)
                    // end pt(vector) - center pt(vertex)
                    // draw line..guide..
                    drawContext.DrawLine(centerPen, displayStartPoint, displayCenterPoint);
                    drawContext.DrawLine(centerPen, displayEndPoint, displayCenterPoint);
                }

                // start, endPointHandler, enter mouse event -> draw Arc Preview
                if (object.ReferenceEquals(tracker.SelectedElementHandle, tracker.StartPointHandle) || object.ReferenceEquals(tracker.SelectedElementHandle, tracker.EndPointHandle))
                {
                    // draw arc preview
                    DrawArcPreview(drawContext, tracker);
                }

                // mid point handler, enter mouse event -> draw pie guide line
                else if (object.ReferenceEquals(tracker.SelectedElementHandle, tracker.MidPointArcHandle))
                {
                    // pen
                    var centerPiePointPen = GeometryMakerColoring.TrackerPreviewPen;

                    var sweepDirection = ae.Direction; // clockwise or counterclockwise
                    double radius = ae.Radius;

                    // Receives the mid point computed by BendArc.
                    DPt midPoint = new DPt(0, 0);

                    // get midpoint at once..
                    var startPointHandle = tracker.StartPointHandle.Position;
                    var endPointHandle = tracker.EndPointHandle.Position;
                    var middlePointHandle = tracker.MidPointArcHandle.Position;
                    var centerPointHandle = tracker.CenterPointHandle.Position;

                    // BendArc recomputes the direction and radius in place from the dragged mid
                    // handle. When it fails, only the cross and spokes remain.
                    bool isOk = MathArc.BendArc(middlePointHandle, startPointHandle, endPointHandle, ref sweepDirection, ref radius, ref midPoint);
                    if (isOk)
                    {
                        double startAngle = new TMathVector(centerPointHandle, startPointHandle).Angle;
                        double endAngle = new TMathVector(centerPointHandle, endPointHandle).Angle;

                        // ...calc values between start~end angle following a sweep direction.
                        double openAngle = MathArc.CalcOpenAngle(sweepDirection, ref startAngle, ref endAngle);
                        // The large-arc flag picks the longer of the two possible arcs; for
                        // example, an open angle of 4 rad exceeds PI and sets it.
                        bool isLargeArc = (Math.PI < openAngle);

                        // The radius is truncated to an integer before scaling to display units.
                        int displayRadius = ToDisplayRadius((int)radius);
                        WpfSize displayRadiusxy = new WpfSize(displayRadius, displayRadius);
                        bool isClockwise = sweepDirection == MySweepDirection.Clockwise;

                        WpfPt displayStartPoint = ToDisplayCoord(startPointHandle);
                        WpfPt displayEndPoint = ToDisplayCoord(endPointHandle);

                        drawContext.DrawArc(centerPiePointPen, displayStartPoint, displayEndPoint, displayRadiusxy, isLargeArc, isClockwise);
                    }
                }
            }
        }



        #endregion // 사용자 정의 메서드
    }
}
