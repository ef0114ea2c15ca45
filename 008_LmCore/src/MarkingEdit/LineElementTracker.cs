/*
 * Lets the user edit a line element through a start handle and an end handle in tracker
 * coordinates. TryCreateTrackerArea creates both handles and stores them in fields the other
 * methods compare against SelectedElementHandle, so it has to succeed before they are used. A drag
 * moves the selected handle straight to the mouse, MakeUpdateDataForTransform writes that one
 * endpoint into a clone of the element, and MoveCustomShapeElement writes both endpoints for a
 * whole-line move. The hit test and the tooltips convert between tracker, world and element
 * coordinates.
 */
using System;
using System.Collections.Generic;
using LmCore.Utility;
using LmData.Properties;
using System.Drawing;
using LmCore.MarkingData;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 線要素の変形を制御するExtenderを表す
    /// </summary>
    internal class LineElementTracker : CustomShapeElementTracker
    {
        /// <summary>
        /// Both handle fields are null until TryCreateTrackerArea succeeds.
        /// </summary>
        private Handle _startPointHandle;
        private Handle _endPointHandle;

        /// <summary>
        /// 新しいインスタンスを初期化する
        /// </summary>
        /// <param name="obj"></param>
        public LineElementTracker(ItemBase obj, CustomShapeElement element, Point rotateCenterPoint)
            : base(obj, element, rotateCenterPoint)
        {
        }

        /// <summary>
        /// 関連付けられている要素
        /// </summary>
        public override CustomShapeElement RelatedElement
        {
            // Null when the base element is not a LineElement; the methods below re-cast and check
            // for null.
            get { return base.RelatedElement as LineElement; }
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
        /// 要素をハンドル表示して変形できるようにする領域を作る
        /// </summary>
        protected override bool TryCreateTrackerArea()
        {
            LineElement element = this.RelatedElement as LineElement;
            // No handles or snap points are created for an element without a Vector.
            if (element == null || element.Vector == null)
            {
                return false;
            }

            // 始点と終点をハンドル配置して変形領域を作る
            Point startPoint = this.EcsToTrackerCoord(element.StartPoint);

            Point endPoint = this.EcsToTrackerCoord(element.EndPoint);

            Handle startPointHandle = new Handle(startPoint, this);
            Handle endPointHandle = new Handle(endPoint, this);

            // The start handle is added to HandleList before the end handle, and the snap points
            // use the same order.
            this.HandleList.Add(startPointHandle);
            _startPointHandle = startPointHandle;

            this.HandleList.Add(endPointHandle);
            _endPointHandle = endPointHandle;

            var snapPoints = new List<Point>(2)
            {
                TcsToWorldCoord(startPoint),
                TcsToWorldCoord(endPoint),
            };
            this.InitSnapPoints(snapPoints);

            return true;
        }

        /// <summary>
        /// 要素上にカーソルがあるかどうかを判定する
        /// </summary>
        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            LineElement element = this.RelatedElement as LineElement;
            if (element == null || element.Vector == null)
            {
                return false;
            }

            // The test runs against the stored endpoints rather than the handles, with a margin
            // computed from the scale umPerPx.
            int hitMargin = TrackerHitTest.CalcDefaultHitMargin<int>(umPerPx);
            Point tcsMouse = this.WcsToTrackerCoord(wcsMouse);

            Point tcsStartPoint = this.EcsToTrackerCoord(element.StartPoint);
            Point tcsEndPoint = this.EcsToTrackerCoord(element.EndPoint);

            return GeometryHelper.CheckCollision(tcsStartPoint, tcsEndPoint, tcsMouse, hitMargin);
        }

        /// <summary>
        /// 編集対象要素を変形する
        /// </summary>
        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            // 始点か終点のハンドルを選択した状態でマウスを移動させたとき、そのハンドルを画面上のマウス位置に移動させる
            Point movedHandlePoint = this.WcsToTrackerCoord(wcsMouse);
            // Unlike the arc tracker, no projection or element check is done: whichever handle is
            // selected lands exactly on the mouse position, and SelectedElementHandle must not be
            // null.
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

            // Both endpoints come from the handles converted to element coordinates; all other
            // values keep those of the clone.
            Point movedSpPoint = this.TcsToElementCoord(this.StartPointHandle.Position);
            Point movedEpPoint = this.TcsToElementCoord(this.EndPointHandle.Position);

            LineElement to = origEle.CreateClone<LineElement>();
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
            LineElement element = this.RelatedElement as LineElement;
            if (element == null)
            {
                return null;
            }

            // A clone is always created, so the result equals the element when neither endpoint
            // handle is selected.
            LineElement updatingData = element.CreateClone<LineElement>();
            if (this.SelectedElementHandle == this.StartPointHandle)
            {
                // Despite its name, tcsMousePoint holds element coordinates; only the dragged
                // endpoint is written.
                Point tcsMousePoint = this.TcsToElementCoord(this.SelectedElementHandle.Position);

                updatingData.StartPositionX = tcsMousePoint.X;
                updatingData.StartPositionY = tcsMousePoint.Y;
            }
            else if (this.SelectedElementHandle == this.EndPointHandle)
            {
                Point tcsMousePoint = this.TcsToElementCoord(this.SelectedElementHandle.Position);

                updatingData.EndPositionX = tcsMousePoint.X;
                updatingData.EndPositionY = tcsMousePoint.Y;
            }

            return updatingData;
        }

        /// <summary>
        /// 移動したハンドル座標によって要素がどれだけ移動したかの情報を返す
        /// </summary>
        internal override string GetMoveElementInfo()
        {
            Point tcsStartPoint = new Point(this.StartPointHandle.Position.X, this.StartPointHandle.Position.Y);
            Point tcsEndPoint = new Point(this.EndPointHandle.Position.X, this.EndPointHandle.Position.Y);

            Point startPoint = this.TcsToElementCoord(tcsStartPoint);
            Point endPoint = this.TcsToElementCoord(tcsEndPoint);

            int spStartX = startPoint.X;
            int spStartY = startPoint.Y;

            int spEndX = endPoint.X;
            int spEndY = endPoint.Y;

            string information = Constants.Default.ImageViewerSpEpTooltipFormat;
            // Each coordinate is divided by 1000 before formatting, so an element X of 12345 is
            // passed as 12.345.
            return string.Format(information, spStartX / (double)1000, spStartY / (double)1000, spEndX / (double)1000, spEndY / (double)1000);
        }

        /// <summary>
        /// 移動したハンドル座標によって要素がどれだけ拡張したかの情報を返す
        /// </summary>
        internal override string GetExpandElementInfo()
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

            // information stays empty when neither endpoint handle is selected, and the method
            // then returns an empty string.
            if (!string.Empty.Equals(information))
            {
                Point tcsHandlePoint = new Point(this.SelectedElementHandle.Position.X, this.SelectedElementHandle.Position.Y);

                Point element = this.TcsToElementCoord(tcsHandlePoint);

                int x = element.X;
                int y = element.Y;

                return string.Format(information, x / (double)1000, y / (double)1000);
            }

            return string.Empty;
        }
    }
}
