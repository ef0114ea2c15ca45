using System;
using System.Collections.Generic;
using System.Windows;

using System.Drawing;
using System.Windows.Media;



using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

using DPt = System.Drawing.Point;
using WpfPt = System.Windows.Point;
using WpfPen = System.Windows.Media.Pen;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// For CurveTextTracker 전용 도형그리기 클래스
    /// </summary>
    internal class CurveTextTrackerDrawer : TrackerDrawer<CurveTextTracker>
    {
        #region 생성자
        internal CurveTextTrackerDrawer() : base()
        {
            
        }

        #endregion // 생성자

        #region override 메서드

        /// <summary>
        /// The points and angles are refreshed before drawing, so the arcs and lines below use the
        /// tracker's current geometry.
        /// </summary>
        protected override void OnDrawPreview(IDrawingContext drawContext, CurveTextTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            // 미리보기 가이드라인 그림
            tracker.InternalUpdatePointsAngle();

            DrawCurveTextPreview(drawContext, tracker);
        }

        /// <summary>
        /// CurveTextTracker일 경우 CenterPoint에 cross를 그리고,
        /// Outer/Inner RightHandle/LeftHandle은 윤곽 핸들로 그린다.
        /// </summary>
        /// <param name="drawContext">도형을 그릴 컨텍스트 객체</param>
        /// <param name="tracker">CenterPoint 속성을 가진 객체</param>
        protected override void OnDrawNormalHandles(IDrawingContext drawContext, CurveTextTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");


            // The center gets a 4-unit cross instead of a handle, so it reads as a pivot rather
            // than something to grab.
            DPt centerPt = tracker.CenterPoint;

            // 원의 중심점은 Cross로 표기
            WpfPt displayCenterPt = this.ToDisplayCoord(centerPt);

            drawContext.DrawCross(GeometryMakerColoring.TrackerHighlightPen, displayCenterPt, 4d);


            // 원호의 끝점은 Outline 핸들로 그림
            base.OnDrawNormalHandles(drawContext, tracker);
        }

        protected override void OnDrawBoundsHandles(IDrawingContext drawContext, CurveTextTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            // Pie Handle Outline 4개를 그림.

            #region 각도에 따른 Handle Outline 위치 및 회전각 계산
            // 첫번째 핸들(CLC = Curve Left Center) - Left 라인의 CenterPoint
            // 두번째 핸들(CLO = Curve Left Outer) - Left 라인의 OuterPoint 
            // 세번째 핸들(CRC = Curve Right Center) - Right 라인의 CenterPoint
            // 네번째 핸들(CRO = Curve Right Outer) - Right 라인의 OuterPoint 
            (DPt p1, DPt p2, DPt p3, DPt p4) = this.CalcBoundsHandlePoints(tracker);
            (double leftTextAngle, double rightTextAngle) = this.CalcBoundsHandleAngles(tracker);

            // These handles exist only to be drawn, so they have no owning tracker; the left pair
            // uses the start-side angle and the right pair the end-side angle.
            TrackerBase owner = null;
            HandleType handleType = HandleType.Outline;
            Handle handle1 = new Handle(p1, owner, HandleLayoutType.LEFT_BOTTOM, handleType) { ImageRotateAngle = leftTextAngle };
            Handle handle2 = new Handle(p2, owner, HandleLayoutType.LEFT_TOP, handleType) { ImageRotateAngle = leftTextAngle };
            Handle handle3 = new Handle(p3, owner, HandleLayoutType.RIGHT_BOTTOM, handleType) { ImageRotateAngle = rightTextAngle };
            Handle handle4 = new Handle(p4, owner, HandleLayoutType.RIGHT_TOP, handleType) { ImageRotateAngle = rightTextAngle };

            var handles = new List<Handle>() { handle1, handle2, handle3, handle4 };


            DrawHandles(drawContext, handles);
            #endregion // 각도에 따른 Handle Outline 위치 및 회전각 계산
        }

        /// <summary>
        /// Returns the four bounds handle points in the order p1 left center, p2 left outer, p3
        /// right center, p4 right outer.
        /// </summary>
        private (DPt p1, DPt p2, DPt p3, DPt p4) CalcBoundsHandlePoints(CurveTextTracker tracker)
        {
            ThrowIf.Null(tracker, "tracker");

            // 첫번째 핸들(CLC = Curve Left Center) - Left 라인의 CenterPoint
            // 두번째 핸들(CLO = Curve Left Outer) - Left 라인의 OuterPoint 
            // 세번째 핸들(CRC = Curve Right Center) - Right 라인의 CenterPoint
            // 네번째 핸들(CRO = Curve Right Outer) - Right 라인의 OuterPoint 
            (DPt p1, DPt p2, DPt p3, DPt p4) = tracker.CalcPreviewPoints();

            // TextDirection이 기본 방향이 아니면 Left/Right 핸들을 바꿔준다.
            if (0 != tracker.TextDirection)
            {
                DPt temp = p2;
                p2 = p1;
                p1 = temp;

                temp = p4;
                p4 = p3;
                p3 = temp;
            }

            return (p1, p2, p3, p4);
        }

        /// <summary>
        /// The start handle's direction from the center sets the left angle, and the end handle's
        /// direction sets the right angle. A non-default TextDirection turns both images by 180
        /// degrees.
        /// </summary>
        private (double leftTextAngle, double rightTextAngle) CalcBoundsHandleAngles(CurveTextTracker tracker)
        {
            ThrowIf.Null(tracker, "tracker");

            // Center/Outer/Inner Handle 각도 계산(0~2PI)
            // 이 각도로 오른쪽 두개 핸들 이미지의 회전 각도를 구한다.
            double leftStartAngle = new TMathVector(tracker.CenterPoint, tracker.StartHandle.Position).Angle;
            double leftEndAngle = new TMathVector(tracker.CenterPoint, tracker.EndHandle.Position).Angle;

            // Right(WPF) 방향 기준 Angle값 변환(0~360)
            double leftTextAngle = RadianToWpfDegree(leftStartAngle);    // Left/OuterLeft 가 바라보는 각도
            double rightTextAngle = RadianToWpfDegree(leftEndAngle);     // Right/OuterRight가 바라보는 각도

            if (0 != tracker.TextDirection)
            {
                leftTextAngle = leftTextAngle + 180.0;
                rightTextAngle = rightTextAngle + 180.0;
            }

            // Angle값 정규화
            leftTextAngle = NormalizeDegree(leftTextAngle);
            rightTextAngle = NormalizeDegree(rightTextAngle);

            return (leftTextAngle, rightTextAngle);
        }

        /// <summary>
        /// Only a TextTracker is accepted, and its CurveTracker is what gets drawn. A missing
        /// CurveTracker throws InvalidOperationException, and any other tracker type throws
        /// NotSupportedException. The base call runs only for its argument checks; its result is
        /// not used.
        /// </summary>
        protected override CurveTextTracker ResolveDrawingTracker(TrackerBase tracker)
        {
            ThrowIf.Null(tracker, "tracker");

            base.ResolveDrawingTracker(tracker);

            switch (tracker)
            {
                case TextTracker textTracker:
                    {
                        TextTracker ownerText = textTracker;
                        return ownerText.CurveTracker ?? throw new InvalidOperationException("CurveTracker is NULL.");
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        protected override TrackerDrawer<CurveTextTracker>.RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.RotateByGroup; // 그룹으로 회전
        }

        #endregion // override 메서드

        #region 사용자 정의 메서드

        /// <summary>
        /// Both arcs share the center and the TrackStartAngle to TrackEndAngle span, and differ
        /// only in radius. Radial lines close each end between the inner and outer arcs, and
        /// highlight lines run from each inner end to the center.
        /// </summary>
        private void DrawCurveTextPreview(IDrawingContext drawContext, CurveTextTracker tracker)
        {
            ThrowIf.Null(drawContext, "drawContext");
            ThrowIf.Null(tracker, "tracker");

            WpfPen curvePen = GeometryMakerColoring.TrackerPreviewPen;
            var highlightPen = GeometryMakerColoring.TrackerHighlightPen;

            // 중심점
            WpfPt centerPoint = MyPointConverter.ConvertDrawPtToWindowPt(tracker.CenterPoint);
            MySweepDirection sweepDirection = MySweepDirection.Clockwise;
            // Inner text sweeps counter-clockwise and every other direction sweeps clockwise, so
            // swapping the two reverses the preview arcs.
            if (TextCurveDirection.Inward == tracker.TextDirection)
            {
                sweepDirection = MySweepDirection.Counterclockwise;
            }

            // 원호 그림
            // 1. Rotated Inner Tracker Curve
            DrawArc(drawContext, curvePen, centerPoint, tracker.InnerRadius, tracker.TrackStartAngle, tracker.TrackEndAngle, sweepDirection);

            // 2. Rotated Outer Tracker Curve
            DrawArc(drawContext, curvePen, centerPoint, tracker.OuterRadius, tracker.TrackStartAngle, tracker.TrackEndAngle, sweepDirection);



            // 그 외 실선 및 점선 그림
            WpfPt innerLeft = ToDisplayCoord(tracker.InnerLeftPoint);
            WpfPt outerLeft = ToDisplayCoord(tracker.OuterLeftPoint);
            WpfPt innerRight = ToDisplayCoord(tracker.InnerRightPoint);
            WpfPt outerRight = ToDisplayCoord(tracker.OuterRightPoint);
            WpfPt center = ToDisplayCoord(tracker.CenterPoint);

            // 고정선 Left, Right 그림
            drawContext.DrawLine(curvePen, innerLeft, outerLeft);
            drawContext.DrawLine(curvePen, innerRight, outerRight);

            // 점선 Left, Right 그림
            drawContext.DrawLine(highlightPen, innerLeft, center);
            drawContext.DrawLine(highlightPen, innerRight, center);
        }
        #endregion // 사용자 정의 메서드
    }
}
