/*
 * Lets the user resize or move a circle element with two handles: one on the center, created as
 * HandleType.NoAction, and one at the element's start point that sets the radius. Dragging keeps
 * the radius handle on the horizontal line through the stored center, and the radius written back
 * is the absolute X distance from the center in element coordinates. The handle fields are
 * assigned only in TryCreateTrackerArea, so it must succeed before the other methods read them.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 円要素の変形を制御するExtenderを表す
    /// </summary>
    internal class CircleElementTracker : CustomShapeElementTracker
    {
        private Handle _centerPointHandle;
        private Handle _radiusHandle;

        /// <summary>
        /// 新しいインスタンスを初期化する
        /// </summary>
        /// <param name="obj"></param>
        public CircleElementTracker(ItemBase obj, CustomShapeElement element, Point rotateCenterPoint)
            : base(obj, element, rotateCenterPoint)
        {
        }

        /// <summary>
        /// 関連付けられている要素
        /// </summary>
        public override CustomShapeElement RelatedElement
        {
            // Null when the base element is not a CircleElement; each method re-casts and checks.
            get { return base.RelatedElement as CircleElement; }
        }

        /// <summary>
        /// 中心頂点のハンドル
        /// </summary>
        public Handle CenterPointHandle
        {
            get { return _centerPointHandle; }
        }

        /// <summary>
        /// 半径のハンドル
        /// </summary>
        public Handle RadiusHandle
        {
            get { return _radiusHandle; }
        }

        /// <summary>
        /// 要素をハンドル表示して変形できるようにする領域を作る
        /// </summary>
        protected override bool TryCreateTrackerArea()
        {
            CircleElement element = this.RelatedElement as CircleElement;
            if (element == null || element.Vector == null)
            {
                return false;
            }

            // 中心頂点と開始座標をハンドル配置して変形領域を作る
            Point centerPoint = this.EcsToTrackerCoord(element.CenterPoint);

            Point startPoint = this.EcsToTrackerCoord(element.StartPoint);

            // Handles are added center first, then radius, and the snap points follow the same
            // order in world coordinates.
            Handle centerPointHandle = new Handle(centerPoint, this) { Type = HandleType.NoAction };
            this.HandleList.Add(centerPointHandle);
            _centerPointHandle = centerPointHandle;

            Handle radiusHandle = new Handle(startPoint, this);
            this.HandleList.Add(radiusHandle);
            _radiusHandle = radiusHandle;

            var snapPoints = new List<Point>(2)
            {
                TcsToWorldCoord(centerPoint),
                TcsToWorldCoord(startPoint),
            };
            this.InitSnapPoints(snapPoints);

            return true;
        }

        /// <summary>
        /// 要素上にカーソルがあるかどうかを判定する
        /// </summary>
        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            CircleElement element = this.RelatedElement as CircleElement;
            if (element == null || element.Vector == null)
            {
                return false;
            }

            int hitMargin = TrackerHitTest.CalcDefaultHitMargin<int>(umPerPx);
            Point tcsMouse = this.WcsToTrackerCoord(wcsMouse);

            Point tcsCenterPoint = this.EcsToTrackerCoord(element.CenterPoint);

            // The hit test uses the stored center and radius, not the handle positions, so it
            // reflects the saved circle rather than a drag in progress.
            return this.IsHitCircle(tcsMouse, hitMargin, tcsCenterPoint, element.Radius);
        }

        /// <summary>
        /// 編集対象要素を変形する
        /// </summary>
        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            CircleElement element = this.RelatedElement as CircleElement;
            if (element == null)
            {
                return;
            }

            Point tcsMouse = this.WcsToTrackerCoord(wcsMouse);

            // Only the mouse X is used. For example, with the center at (100, 50) in tracker
            // coordinates and the mouse at (180, 90), the handle moves to (180, 50), a radius of
            // 80 in tracker units.
            Point tcsCenterPoint = this.EcsToTrackerCoord(element.CenterPoint);

            // 半径部分だけを変形するため「X軸方向の長さ=マウスのX軸方向の位置」になるよう「Y軸方向の長さ」を割り出す
            Point movedHandlePoint = new Point(tcsMouse.X, tcsCenterPoint.Y);
            this.SelectedElementHandle.Position = movedHandlePoint;
        }

        /// <summary>
        /// 編集対象の移動を処理する
        /// </summary>
        internal override CustomShapeElement MoveCustomShapeElement()
        {
            CustomShapeElement origEle = this.RelatedElement;
            if (origEle == null)
            {
                return null;
            }

            // Moving changes only the center; radius and the other cloned values stay as they
            // were.
            Point movedElementPoint = this.TcsToElementCoord(this.CenterPointHandle.Position);

            CircleElement to = origEle.CreateClone<CircleElement>();
            to.CenterPositionX = movedElementPoint.X;
            to.CenterPositionY = movedElementPoint.Y;

            return to;
        }

        /// <summary>
        /// 変形結果を元に更新データを作る
        /// </summary>
        /// <returns></returns>
        internal override MarkingDataBase MakeUpdateDataForTransform()
        {
            CircleElement element = this.RelatedElement as CircleElement;
            if (element == null)
            {
                return null;
            }

            // A clone is returned even when the radius handle is not selected, in which case it
            // equals the element.
            CircleElement updatingData = element.CreateClone<CircleElement>();
            if (this.SelectedElementHandle == this.RadiusHandle)
            {
                Point tcsMousePoint = this.TcsToElementCoord(this.SelectedElementHandle.Position);

                // The handle's X is compared with the element's stored CenterPositionX, both in
                // element coordinates, and the absolute value makes a handle left of the center
                // give the same radius as one to the right.
                updatingData.Radius = Math.Abs(tcsMousePoint.X - element.CenterPositionX);
            }

            return updatingData;
        }

        /// <summary>
        /// 移動したハンドル座標によって要素がどれだけ移動したかの情報を返す
        /// </summary>
        internal override string GetMoveElementInfo()
        {
            Point tcsCenterPoint = new Point(this.CenterPointHandle.Position.X, this.CenterPointHandle.Position.Y);

            Point element = this.TcsToElementCoord(tcsCenterPoint);

            int x = element.X;
            int y = element.Y;

            string information = Constants.Default.ImageViewerCpTooltipFormat;
            // The center is shown in element coordinates divided by 1000, so 12345 is passed as
            // 12.345.
            return string.Format(information, x / (double)1000, y / (double)1000);
        }

        /// <summary>
        /// 移動したハンドル座標によって要素がどれだけ拡張したかの情報を返す
        /// </summary>
        internal override string GetExpandElementInfo()
        {
            // 半径 = 選択中のハンドルと中心頂点のハンドルのX方向の差
            int rad = Math.Abs(this.SelectedElementHandle.Position.X - this.CenterPointHandle.Position.X);

            // This tooltip measures the difference between tracker-coordinate handle positions,
            // whereas MakeUpdateDataForTransform measures in element coordinates; a difference of
            // 5000 is passed as 5.
            return string.Format(Constants.Default.ImageViewerRadiusTooltipFormat, rad / (double)1000);
        }
    }
}
