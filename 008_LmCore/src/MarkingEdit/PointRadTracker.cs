/*
 * Tracks a point radiation object by drawing a rectangle that spans the positions of its enabled
 * elements. Each element sits at the object origin (object position plus group position) shifted
 * by the element's own position. All nine grid handles are set to Outline type, and the rotate
 * handle is removed from HandleList. Hit testing checks a small square around each enabled
 * element. Snap points and bounding rectangle candidates are each enabled element's position,
 * converted to WCS.
 */
using System;
using LmCore.MarkingData;

using LmCore.Utility;
using System.Drawing;
using System.Linq;


namespace LmCore.MarkingEdit {
    /// <summary>点放射オブジェクトのトラッカクラスです。</summary>
    public class PointRadTracker : RectTrackerBase {

        #region コンストラクタ

        /// <summary>指定の点放射オブジェクトで初期化する場合に使用します。</summary>
        /// <param name="obj">点放射オブジェクト</param>
        public PointRadTracker(PointRadiationObject obj) : base(obj) { Type = TrackerType.PointRad; }

        #endregion


        #region プロパティ

        /// <summary>ヒットした点放射エレメント</summary>
        public PointRadiationElement HitElement { get; private set; }

        /// <summary>トラッカ表示用に合わせたベクタ</summary>
        private PointRadiationObject RelatedPointRad {
            // Null when the related data is not a PointRadiationObject; every caller checks for
            // that.
            get { return RelatedMarkData as PointRadiationObject; }
        }
        #endregion


        #region メソッド

        /// <summary>点放射オブジェクトから、矩形領域を生成します。</summary>
        protected override bool TryCreateTrackerArea() {
            var point = RelatedPointRad;
            if (point == null || point.Vector == null) return false;

            // 表示する点放射エレメントを求める
            var elements = FindEnabledElements(point).ToArray();
            // With no enabled elements there is no tracker area, and creation reports failure.
            if (elements.Count() == 0) return false;

            // 左下のエレメントを基準として、点放射ハンドルを作成する
            var size = new Size(0, 0);
            // With a single element the size stays 0×0 and that element's position is the anchor.
            var firstElement = elements.First();
            var first_x = firstElement.PositionX;
            var first_y = firstElement.PositionY;
            if (1 < elements.Count()) {
                // 矩形のサイズを求める
                var min_x = elements.Min(e => e.PositionX);
                var max_x = elements.Max(e => e.PositionX);
                var min_y = elements.Min(e => e.PositionY);
                var max_y = elements.Max(e => e.PositionY);

                // 矩形のサイズを求める
                var width = Math.Abs(max_x - min_x);
                var height = Math.Abs(max_y - min_y);
                size = new Size(width, height);
                // The anchor is min X with max Y. For elements at (0,0) and (10,20) this gives
                // width 10, height 20 and anchor (0,20).
                first_x = min_x;
                first_y = max_y;
            }

            // 原点の算出
            var left_bottom = CalcOrigin(point);
            var point_rad_left_bottom = GeometryHelper.MovePoint(left_bottom, first_x, first_y);

            // 矩形領域の算出と生成
            MakeHandles(point_rad_left_bottom.X, point_rad_left_bottom.Y, size.Width, size.Height);

            // ハンドルの更新
            CustomizeHandles();

            // 回転中心の更新
            RotateCenter = RotateCenterHandle.Position = left_bottom;
            // 回転中心ハンドルを更新時に再計算しない
            RotateCenterHandle.BasePosition = RotateCenterHandle.Position;

            // 矩形スナップを更新
            CustomizeSnapPoints();

            // トラッカエリアを生成した
            return true;

        }

        /// <summary>点放射エレメントに当たったか判定する</summary>
        /// <param name="wcsMouse">マウス座標</param>
        /// <param name="umPerPx">1階調のμm</param>
        internal override bool IsHit(Point wcsMouse, double umPerPx) {
            var point = RelatedPointRad;
            if (point != null && point.Vector != null) {
                // The hit margin depends on umPerPx, so the hit square keeps about the same screen
                // size at every zoom.
                var margin = TrackerHitTest.CalcDefaultHitMargin<int>(umPerPx);
                // TCS変換
                var tcs_mouse = WcsToTrackerCoord(wcsMouse);
                // 矩形の起点を作成
                var left_bottom = CalcOrigin(point);

                foreach (var pointRad in FindEnabledElements(point)) {
                    // TCS上の点放射座標を算出
                    var tcs_point_rad = GeometryHelper.MovePoint(left_bottom, pointRad.PositionX, pointRad.PositionY);
                    // The square's corners are (−margin,+margin) and (+margin,−margin) around the
                    // element, a side of 2×margin. With margin 3, an element at (50,50) hits on
                    // (47..53, 47..53).
                    var left_bottom_point = GeometryHelper.MovePoint(tcs_point_rad, -margin, margin);
                    var right_top_point = GeometryHelper.MovePoint(tcs_point_rad, margin, -margin);

                    // 四角判定
                    if (RectContains(left_bottom_point, right_top_point, tcs_mouse)) {
                        // The first enabled element in Elements order whose square contains the
                        // mouse is recorded. A miss clears HitElement to null, so it never keeps a
                        // stale element.
                        HitElement = pointRad;
                        return true;
                    }
                }
            }
            HitElement = null;
            return false;
        }

        /// <summary>最小外接矩形の候補点のうち有効な点を返す。</summary>
        internal override System.Collections.Generic.IEnumerable<Point> GetMinimumBoundingRectangleCandidates(
            Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY) {
            var pointRad = RelatedPointRad;
            if (pointRad == null) yield break;

            foreach (var e in FindEnabledElements(pointRad)) {
                // Recomputed on each pass but the same value every time, since it depends only on
                // the object.
                var left_bottom = CalcOrigin(pointRad);
                var tracker_coord = GeometryHelper.MovePoint(left_bottom, e.PositionX, e.PositionY);
                // Unlike CustomizeSnapPoints, the TCS-to-WCS conversion here is the delegate the
                // caller supplies.
                yield return funcTcsToWcs(tracker_coord);
            }
        }

        /// <summary>ハンドルをカスタマイズする。</summary>
        private void CustomizeHandles() {
            Handles[LEFT, TOP   ].Type = HandleType.Outline;
            Handles[LEFT, MIDDLE].Type = HandleType.Outline;
            Handles[LEFT, BOTTOM].Type = HandleType.Outline;
            Handles[CENTER, TOP   ].Type = HandleType.Outline;
            Handles[CENTER, MIDDLE].Type = HandleType.Outline;
            Handles[CENTER, BOTTOM].Type = HandleType.Outline;
            Handles[RIGHT, TOP   ].Type = HandleType.Outline;
            Handles[RIGHT, MIDDLE].Type = HandleType.Outline;
            Handles[RIGHT, BOTTOM].Type = HandleType.Outline;

            // Removing the rotate handle means FindHandle can never return it.
            HandleList.Remove(RotateHandle);
            SetHitMarginToCornerHandles();
        }

        /// <summary>矩形をカスタマイズする。</summary>
        private void CustomizeSnapPoints() {
            var snapPoints = new System.Collections.Generic.List<Point>();
            var point = RelatedPointRad;
            if (point != null) {
                foreach (var e in FindEnabledElements(point)) {
                    var left_bottom = CalcOrigin(point);
                    var tracker_coord = GeometryHelper.MovePoint(left_bottom, e.PositionX, e.PositionY);
                    // Snap points are stored in WCS, using this tracker's own TcsToWorldCoord.
                    snapPoints.Add(TcsToWorldCoord(tracker_coord));
                }
            }
            InitSnapPoints(snapPoints);
        }

        /// <summary>点放射オブジェクトからトラッカの起点を計算する</summary>
        /// <param name="obj">点放射オブジェクト</param>
        private Point CalcOrigin(PointRadiationObject obj) {
            ThrowIf.Null(obj, nameof(obj));
            var position = new Point(obj.PositionX, obj.PositionY);
            return GeometryHelper.MovePoint(position, obj.ObjectGroupPos.X, obj.ObjectGroupPos.Y);
        }

        /// <summary>オブジェクトの有効な点放射エレメントを抽出する</summary>
        /// <param name="obj">点放射オブジェクト</param>
        private System.Collections.Generic.IEnumerable<PointRadiationElement> FindEnabledElements(PointRadiationObject obj) {
            ThrowIf.Null(obj, nameof(obj));
            // Lazily yields only elements with IsEnabled set, in their original order.
            foreach (var e in obj.Elements)
                if (e.IsEnabled)
                    yield return e;
        }
        #endregion

    }
}
