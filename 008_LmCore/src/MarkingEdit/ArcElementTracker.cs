/*
 * Lets the user reshape an arc element through four handles in tracker coordinates: start point,
 * end point, a handle on the middle of the arc, and the arc's center. TryCreateTrackerArea derives
 * the center and mid point from the element's start, end, radius, direction and open-angle kind.
 * It stores the handles in fields that the other methods read, so it has to succeed before any of
 * them use the handle properties. During a drag, TransformCore either slides an end handle around
 * the current circle or, for the mid handle, rebends the arc through MathArc.BendArc, which also
 * moves the center handle. MakeUpdateDataForTransform then turns the final handle positions into a
 * changed clone of the element, and the tooltip methods read the same handles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LmCore.MarkingData;
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 円弧要素の変形を制御するExtenderを表す
    /// </summary>
    internal class ArcElementTracker : CustomShapeElementTracker
    {
        /// <summary>
        /// The four handle fields stay null until TryCreateTrackerArea succeeds; it is the only
        /// place that assigns them.
        /// </summary>
        private Handle _startPointHandle;
        private Handle _endPointHandle;
        private Handle _midPointArcHandle;
        /// <summary>
        /// Unlike the other three, the center handle is created with HandleType.None; it is
        /// repositioned only by TrasnformCurvedArc when the arc is rebent.
        /// </summary>
        private Handle _centerPointHandle;

        /// <summary>
        /// 新しいインスタンスを初期化する
        /// </summary>
        /// <param name="obj"></param>
        public ArcElementTracker(ItemBase obj, CustomShapeElement element, Point rotateCenterPoint)
            : base(obj, element, rotateCenterPoint)
        {
        }

        /// <summary>
        /// 関連付けられている要素
        /// </summary>
        public override CustomShapeElement RelatedElement
        {
            // Yields null when the base element is not an ArcElement, which is why every method
            // below re-casts and checks for null before working.
            get { return base.RelatedElement as ArcElement; }
        }

        /// <summary>
        /// 始点のハンドル
        /// </summary>
        public Handle StartPointHandle
        {
            get { return _startPointHandle; }
        }

        /// <summary>
        /// 終点のハンドル
        /// </summary>
        public Handle EndPointHandle
        {
            get { return _endPointHandle; }
        }

        /// <summary>
        /// 中央の円弧位置のハンドル
        /// </summary>
        public Handle MidPointArcHandle
        {
            get { return _midPointArcHandle; }
        }

        /// <summary>
        /// 中心点のハンドル
        /// </summary>
        public Handle CenterPointHandle
        {
            get { return _centerPointHandle; }
        }

        /// <summary>
        /// 要素をハンドル表示して変形できるようにする領域を作る
        /// </summary>
        protected override bool TryCreateTrackerArea()
        {
            ArcElement element = this.RelatedElement as ArcElement;
            // An element without a Vector gets no tracker area, so no handles or snap points are
            // created.
            if (element == null || element.Vector == null)
            {
                return false;
            }

            Point startPoint = this.EcsToTrackerCoord(element.StartPoint);

            Point endPoint = this.EcsToTrackerCoord(element.EndPoint);

            // Over180deg marks an arc whose open angle exceeds pi, as TrasnformCurvedArc sets it
            // from openAngle > Math.PI; the flag is passed to both MathArc calls to pick the
            // matching arc.
            bool isMaxOpenAngle = element.OpenAngle == OpenAngleKind.Over180deg;

            // 開始座標、終了座標が半径以内に入る位置の円中央座標を割り出す
            Point centerPoint = new Point();
            // When no center can be computed the method returns before adding anything to
            // HandleList, so the tracker stays without handles.
            if (MathArc.CalcArcCenter(startPoint, endPoint, out centerPoint, element.Radius, element.Direction, isMaxOpenAngle) == false)
            {
                return false;
            }

            // 中心頂点～開始座標、終点座標間の角度を算出する
            double aktheta = (new TMathVector(centerPoint, startPoint)).Angle;
            // The two angles are measured around the computed center and feed the mid-point
            // calculation together with direction, radius and the open-angle flag.
            double akphi = (new TMathVector(centerPoint, endPoint)).Angle;

            // 中央の円弧位置を割り出す
            Point arcMidPoint = MathArc.CalcArcMidPoint(centerPoint, aktheta, akphi, element.Direction, element.Radius, isMaxOpenAngle);

            // 開始点、終了点、円弧中心点、中心点をハンドル配置して変形領域を作る
            Handle startPointHandle = new Handle(startPoint, this);
            // Handles are added to HandleList in the order start, end, mid point, center, and each
            // is also kept in its field so other methods can tell which one is selected by
            // reference comparison.
            this.HandleList.Add(startPointHandle);
            _startPointHandle = startPointHandle;

            Handle endPointHandle = new Handle(endPoint, this);
            this.HandleList.Add(endPointHandle);
            _endPointHandle = endPointHandle;

            Handle arcMidPointHandle = new Handle(arcMidPoint, this);
            this.HandleList.Add(arcMidPointHandle);
            _midPointArcHandle = arcMidPointHandle;

            Handle centerPointHandle = new Handle(centerPoint, this) { Type = HandleType.None };
            this.HandleList.Add(centerPointHandle);
            _centerPointHandle = centerPointHandle;

            // The snap points use the same four handle positions, converted back to world
            // coordinates, in the same order.
            var snapPoints = new List<Point>(4)
            {
                TcsToWorldCoord(startPointHandle.Position),
                TcsToWorldCoord(endPointHandle.Position),
                TcsToWorldCoord(arcMidPointHandle.Position),
                TcsToWorldCoord(centerPointHandle.Position),
            };
            this.InitSnapPoints(snapPoints);

            return true;
        }

        /// <summary>
        /// 要素上にカーソルがあるかどうかを判定する
        /// </summary>
        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            // The hit test recomputes the center from the stored element data rather than from the
            // handles, so it reflects the saved arc, not a drag in progress.
            ArcElement element = this.RelatedElement as ArcElement;
            if (element == null || element.Vector == null)
            {
                return false;
            }

            // The margin is computed from the scale umPerPx and passed to IsHitCircle as the
            // tolerance around the circle.
            int hitMargin = TrackerHitTest.CalcDefaultHitMargin<int>(umPerPx);
            Point tcsMouse = this.WcsToTrackerCoord(wcsMouse);

            Point startPoint = this.EcsToTrackerCoord(element.StartPoint);

            Point endPoint = this.EcsToTrackerCoord(element.EndPoint);

            bool isMaxOpenAngle = element.OpenAngle == OpenAngleKind.Over180deg;

            // 開始座標、終了座標が半径以内に入る位置の円中央座標を割り出す
            Point centerPoint = new Point();
            if (MathArc.CalcArcCenter(startPoint, endPoint, out centerPoint, element.Radius, element.Direction, isMaxOpenAngle) == false)
            {
                return false;
            }

            // 中心頂点～開始座標、終点座標間の角度を算出する
            double startAngle = (new TMathVector(centerPoint, startPoint)).Angle;
            double endAngle = (new TMathVector(centerPoint, endPoint)).Angle;

            // 中心頂点~マウスの角度を求める
            TMathVector mouseCenterPointVec = new TMathVector(centerPoint, tcsMouse);

            // 誤差マージンを含めてマウス位置が円周上にあるかを判定する
            bool isHit = this.IsHitCircle(tcsMouse, hitMargin, centerPoint, element.Radius);
            // Being on the full circle is not enough: the angular check below limits the hit to
            // the drawn sector.
            if (isHit == true)
            {
                // 描画方向から扇型弧の開始角度を決める
                double arcStratAngle;
                // The sector is always measured forward from arcStratAngle. Counterclockwise starts at the
                // start point; Clockwise and any other value start at the end point.
                switch (element.Direction)
                {
                    case MySweepDirection.Counterclockwise:
                        arcStratAngle = startAngle;
                        break;
                    case MySweepDirection.Clockwise:
                        arcStratAngle = endAngle;
                        break;
                    default:
                        arcStratAngle = endAngle;
                        break;
                }

                // 扇型弧終了角度を得る
                double arcEndAngle = arcStratAngle + MathArc.CalcOpenAngle(startAngle, endAngle, isMaxOpenAngle);

                // 中心点~マウスの角度を取得する
                double tmpMouseCenterPointAngle = mouseCenterPointVec.Angle;

                // 扇型弧始点より円弧一周分進めた時にマウス位置が扇型弧終点より手前に来た場合 マウスは円弧上にいると判定する
                if (tmpMouseCenterPointAngle < arcStratAngle)
                {
                    // Adding one turn lets sectors that cross the zero angle be tested with a
                    // single range check. For example, with arcStratAngle 5.5 and an open angle of
                    // 1.5 the sector ends at 7.0; a mouse angle of 0.3 becomes about 6.58 and is a
                    // hit, while 4.0 becomes about 10.28 and is not.
                    tmpMouseCenterPointAngle = tmpMouseCenterPointAngle + (Math.PI * 2);
                }
                // 扇型始点より終点が後ろ側＆扇型始点<＝マウス位置の角度<＝扇型終点の場合
                if (arcStratAngle <= tmpMouseCenterPointAngle && tmpMouseCenterPointAngle <= arcEndAngle)
                {
                    return true;
                }
            }
            // Reached both when the mouse is off the circle and when it is on the circle but
            // outside the sector.
            return false;
        }

        /// <summary>
        /// 編集対象要素を変形する
        /// </summary>
        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            ArcElement element = this.RelatedElement as ArcElement;
            if (element == null)
            {
                return;
            }

            Point tcsMouse = this.WcsToTrackerCoord(wcsMouse);

            Point startPoint, endPoint;
            bool isMaxOpenAngle;

            // An end handle is not moved to the mouse itself: the center is recomputed from the
            // stored element and the handle is placed at radius distance from it along the line
            // toward the mouse, so the radius stays fixed and the handle slides around the
            // existing circle.
            if (this.SelectedElementHandle == this.StartPointHandle || this.SelectedElementHandle == this.EndPointHandle)
            {
                startPoint = this.EcsToTrackerCoord(element.StartPoint);

                endPoint = this.EcsToTrackerCoord(element.EndPoint);

                isMaxOpenAngle = element.OpenAngle == OpenAngleKind.Over180deg;

                // 開始座標、終了座標が半径以内に入る位置の円中央座標を割り出す
                Point centerPoint = new Point();
                // If no center can be computed, the selected handle keeps its previous position.
                if (MathArc.CalcArcCenter(startPoint, endPoint, out centerPoint, element.Radius, element.Direction, isMaxOpenAngle) == true)
                {
                    //中心頂点～マウス位置の直線が半径と交差する座標を割り出し、配置する
                    this.SelectedElementHandle.Position = GeometryHelper.GetExtentionLinePoint(centerPoint, tcsMouse, element.Radius);
                }
            }
            else if (this.SelectedElementHandle == this.MidPointArcHandle)
            {
                // Dragging the mid handle changes radius, direction and center; any other selected
                // handle, such as the center handle, leaves all handles where they are.
                this.TrasnformCurvedArc(tcsMouse, element);
            }
        }

        /// <summary>
        /// 移動したハンドル座標によって要素がどれだけ移動したかの情報を返す
        /// </summary>
        internal override string GetMoveElementInfo()
        {
            // The tooltip shows start and end converted back to element coordinates, each divided
            // by 1000; for example an X of 12345 is passed to the format as 12.345.
            Point tcsStartPoint = new Point(this.StartPointHandle.Position.X, this.StartPointHandle.Position.Y);
            Point tcsEndPoint = new Point(this.EndPointHandle.Position.X, this.EndPointHandle.Position.Y);

            Point startPoint = this.TcsToElementCoord(tcsStartPoint);
            Point endPoint = this.TcsToElementCoord(tcsEndPoint);

            int spStartX = startPoint.X;
            int spStartY = startPoint.Y;

            int spEndX = endPoint.X;
            int spEndY = endPoint.Y;

            string information = Constants.Default.ImageViewerSpEpTooltipFormat;
            return string.Format(information, spStartX / (double)1000, spStartY / (double)1000, spEndX / (double)1000, spEndY / (double)1000);
        }

        /// <summary>
        /// 移動したハンドル座標によって要素がどれだけ拡張したかの情報を返す
        /// </summary>
        internal override string GetExpandElementInfo()
        {
            // For an end handle the tooltip shows only that handle's position in element
            // coordinates, divided by 1000 like the move tooltip.
            if (this.SelectedElementHandle == this.StartPointHandle || this.SelectedElementHandle == this.EndPointHandle)
            {
                string information = string.Empty;
                if (this.SelectedElementHandle == this.StartPointHandle)
                {
                    information = Constants.Default.ImageViewerSpTooltipFormat;
                }
                else if (this.SelectedElementHandle == this.EndPointHandle)
                {
                    information = Constants.Default.ImageViewerEpTooltipFormat;
                }

                if (!string.Empty.Equals(information))
                {
                    Point tcsHandlePoint = new Point(this.SelectedElementHandle.Position.X, this.SelectedElementHandle.Position.Y);

                    Point element = this.TcsToElementCoord(tcsHandlePoint);

                    int x = element.X;
                    int y = element.Y;

                    return string.Format(information, x / (double)1000, y / (double)1000);
                }
            }
            else if (this.SelectedElementHandle == this.MidPointArcHandle)
            {
                // For the mid handle the arc is bent again from the current handle positions into
                // local variables only, so this preview changes neither the element nor the
                // handles.
                ArcElement element = this.RelatedElement as ArcElement;
                if (element == null)
                {
                    return string.Empty;
                }

                MySweepDirection newSweep = element.Direction;
                double newRadius = element.Radius; // 半径から始点終点を結ぶ線上の座標を求める処理があるため元の値を格納しておく
                Point newCenter = new Point(0, 0);
                // BendArc receives the element's direction and radius as starting values and
                // overwrites them; Math.Abs is applied to the resulting radius before display, so
                // a negative value is shown as positive.
                if (MathArc.BendArc(this.MidPointArcHandle.Position, this.StartPointHandle.Position, this.EndPointHandle.Position, ref newSweep, ref newRadius, ref newCenter) == true)
                {
                    // 描画方向
                    string strDrawDirection = newSweep == MySweepDirection.Clockwise ? Constants.Default.ClockWise : Constants.Default.CounterClockWise;

                    // 扇型の角度
                    double tmpStartAngle = (new TMathVector(this.CenterPointHandle.Position, this.StartPointHandle.Position)).Angle;
                    // The angles use the center handle's position, which TrasnformCurvedArc has
                    // already moved during the drag, rather than the newCenter just returned.
                    double tmpEndAngle = (new TMathVector(this.CenterPointHandle.Position, this.EndPointHandle.Position)).Angle;
                    double openAngle = MathArc.CalcOpenAngle(newSweep, ref tmpStartAngle, ref tmpEndAngle);
                    bool isMaxAngle = openAngle > Math.PI;   // 角度が180°より大きいか
                    string strOpenAngle = isMaxAngle ? Constants.Default.Over180deg : Constants.Default.Under180deg;

                    // 半径
                    return string.Format(Constants.Default.ImageViewerArcRadTooltipFormat, Math.Abs(newRadius) / (double)1000, strDrawDirection, strOpenAngle);
                }
            }

            // Empty text is returned when the selected handle is not one of the three above, when
            // BendArc returns false, or when the chosen format text is empty.
            return string.Empty;
        }

        /// <summary>
        /// 円弧要素を変形し円弧要素の参照する円弧属性情報を更新する処理を行う
        /// </summary>
        /// <param name="tcsMousePoint">トラッカー座標系によるマウスの座標</param>
        /// <param name="arc">変更前の円弧データを参照する円弧属性</param>
        /// <param name="updatingData">変更後の円弧データを参照する円弧属性(nullを渡した場合は属性情報は更新されない)</param>
        private void TrasnformCurvedArc(Point tcsMousePoint, ArcElement arc, ArcElement updatingData = null)
        {
            ThrowIf.Null(arc, "arc");

            // arcの構成要素を呼びやすくするためにつなぎ替え
            Handle start = this.StartPointHandle;
            Handle end = this.EndPointHandle;
            Handle center = this.CenterPointHandle;
            // Direction and radius are copied into locals because BendArc takes them by ref and
            // rewrites them; arc itself is not modified here.
            MySweepDirection arcSweep = arc.Direction;
            double arcRadius = arc.Radius;

            Point newCenter = new Point(0, 0);

            // 描画方向と半径を含んだ円弧の書き換えを行う
            if (MathArc.BendArc(tcsMousePoint, start.Position, end.Position, ref arcSweep, ref arcRadius, ref newCenter))
            {
                //中心点の書き換えを行う
                center.Position = newCenter;
                // updatingData is null during a live drag from TransformCore, so only the handles
                // move; MakeUpdateDataForTransform passes a clone so the final values are written
                // to it.
                if (updatingData != null)
                {
                    updatingData.Direction = arcSweep;
                    // The radius is truncated by the int cast, for example 1234.9 becomes 1234.
                    updatingData.Radius = (int)arcRadius;
                }

                // 扇型の角度(ラジアン)
                double tmpStartAngle = (new TMathVector(center.Position, start.Position)).Angle;
                double tmpEndAngle = (new TMathVector(center.Position, end.Position)).Angle;
                // CalcOpenAngle takes the two angles by ref, and the values it leaves in them are
                // what CalcArcMidPoint receives next, so the two calls must stay in this order.
                double openAngle = MathArc.CalcOpenAngle(arcSweep, ref tmpStartAngle, ref tmpEndAngle);
                // Both callers reach this method only with the mid handle selected, so the handle
                // repositioned below is that handle and ends up on the new arc's middle instead of
                // at the raw mouse position.
                bool isMaxAngle = openAngle > Math.PI;           // 角度が180°より大きいか

                // 扇型の弧の描画方向・半径・角度が確定次第中心線上のポイントを取得し円弧ハンドル位置の書き換えを行う
                this.SelectedElementHandle.Position = MathArc.CalcArcMidPoint(newCenter, tmpStartAngle, tmpEndAngle, arcSweep, arcRadius, isMaxAngle);

                if (updatingData != null)
                {
                    // An open angle of exactly pi is stored as Under180deg; 4.0 radians would give
                    // Over180deg.
                    updatingData.OpenAngle = (openAngle > Math.PI) ? OpenAngleKind.Over180deg : OpenAngleKind.Under180deg;
                }
            }
        }

        /// <summary>
        /// 編集対象の移動を処理する
        /// </summary>
        internal override CustomShapeElement MoveCustomShapeElement()
        {
            // Used for moving the whole arc: only start and end are taken from the handles, while
            // radius, direction and open-angle kind keep the values of the clone.
            CustomShapeElement origEle = this.RelatedElement;
            if (origEle == null)
            {
                return null;
            }

            Point movedSpPoint = this.TcsToElementCoord(this.StartPointHandle.Position);
            Point movedEpPoint = this.TcsToElementCoord(this.EndPointHandle.Position);

            ArcElement to = origEle.CreateClone<ArcElement>();
            to.StartPositionX = movedSpPoint.X;
            to.StartPositionY = movedSpPoint.Y;
            to.EndPositionX = movedEpPoint.X;
            to.EndPositionY = movedEpPoint.Y;

            return to;
        }

        /// <summary>
        /// 変形結果を元に更新データを作る
        /// </summary>
        /// <returns></returns>
        internal override MarkingDataBase MakeUpdateDataForTransform()
        {
            ArcElement element = this.RelatedElement as ArcElement;
            if (element == null)
            {
                return null;
            }

            // The result stays null when the selected handle is neither an end handle nor the mid
            // handle, so the center handle produces no update data.
            ArcElement updatingData = null;
            if (this.SelectedElementHandle == this.MidPointArcHandle)
            {
                updatingData = element.CreateClone<ArcElement>();
                // The mid handle's current position is fed back in as the mouse point, so the arc
                // is bent once more with the clone as target and the handle is set to the arc's
                // middle again.
                this.TrasnformCurvedArc(this.SelectedElementHandle.Position, element, updatingData);
            }
            else if (this.SelectedElementHandle == this.StartPointHandle || this.SelectedElementHandle == this.EndPointHandle)
            {
                updatingData = element.CreateClone<ArcElement>();
                // Despite its name, tcsMousePoint holds element coordinates converted from the
                // handle's tracker position.
                Point tcsMousePoint = this.TcsToElementCoord(this.SelectedElementHandle.Position);

                if (this.SelectedElementHandle == this.StartPointHandle)
                {
                    updatingData.StartPositionX = tcsMousePoint.X;
                    updatingData.StartPositionY = tcsMousePoint.Y;
                }
                else if (this.SelectedElementHandle == this.EndPointHandle)
                {
                    updatingData.EndPositionX = tcsMousePoint.X;
                    updatingData.EndPositionY = tcsMousePoint.Y;
                }

                // Min/Maxが変わるかもしれないので再設定する
                Handle start = this.StartPointHandle;
                Handle end = this.EndPointHandle;
                Handle center = this.CenterPointHandle;

                // The open angle is measured in tracker coordinates from the handle positions with
                // the clone's unchanged direction; for example an arc whose span grows from 170 to
                // 190 degrees after an end handle is dragged switches to Over180deg, while radius
                // and direction stay as cloned.
                double startAngle = (new TMathVector(center.Position, start.Position)).Angle;
                double endAngle = (new TMathVector(center.Position, end.Position)).Angle;
                double openAngle = MathArc.CalcOpenAngle(updatingData.Direction, ref startAngle, ref endAngle);
                updatingData.OpenAngle = (openAngle > Math.PI) ? OpenAngleKind.Over180deg : OpenAngleKind.Under180deg;
            }

            return updatingData;
        }
    }
}
