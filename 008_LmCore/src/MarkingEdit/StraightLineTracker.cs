/*
 * Tracks one straight-line figure through its two endpoints. When the area is built, the start and
 * end points are converted from marking-data coordinates to tracker coordinates. They become two
 * handles (index 0 is the start, index 1 the end) and two snap points in world coordinates. A hit
 * test measures the mouse against the segment between the two handle positions. Dragging moves
 * only the selected handle, and MakeUpdateData writes that endpoint, converted back to local
 * coordinates, into a clone of the line. The base class drives these overrides through
 * CreateTrackerArea, Transform and EndTransform.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 直線用のトラッカです。
    /// </summary>
    public class StraightLineTracker : TrackerBase
    {
        /// <summary>
        /// この直線トラッカの表す オブジェクト を取得します。
        /// </summary>
        private readonly StraightLineFigure _straightLine;

        /// <summary>
        /// 新しくインスタンスを初期化します。
        /// </summary>
        /// <param name="line">表す直線を指定します。</param>
        public StraightLineTracker(StraightLineFigure line)
            : base(line)
        {
            _straightLine = line;
            // Set in the constructor so code holding only a TrackerBase can tell this is a
            // straight-line tracker.
            Type = TrackerType.StraightLine;
        }

        /// <summary>
        /// 開始点ハンドルを取得します。
        /// </summary>
        internal Handle StartPointHandle => HandleList.ElementAtOrDefault(0);

        /// <summary>
        /// 終了点ハンドルを取得します。
        /// </summary>
        internal Handle EndPointHandle => HandleList.ElementAtOrDefault(1);

        protected override bool TryCreateTrackerArea()
        {
            StraightLineFigure line = _straightLine;
            // A line with no vector yields no area; on false the base CreateTrackerArea clears the
            // handles and resets both angles to 0.
            if (line?.Vector == null)
            {
                return false;
            }

            // マーキングデータ座標 → エッジ位置合わせ座標 に変換
            Point coordStart = this.LcsToTrackerCoord(line.StartPoint);
            Point coordEnd = this.LcsToTrackerCoord(line.EndPoint);

            // ハンドル作成
            this.HandleList.Add(new Handle(coordStart, this));
            // The order of these two adds matters, because StartPointHandle and EndPointHandle
            // read positions 0 and 1.
            this.HandleList.Add(new Handle(coordEnd, this));

            // スナップ作成
            List<Point> snapPoints = new List<Point>(2)
            {
                TcsToWorldCoord(coordStart),
                TcsToWorldCoord(coordEnd)
            };
            // InitSnapPoints also keeps separate copies as the base points, so later moves offset
            // from these positions.
            InitSnapPoints(snapPoints);

            return true;
        }

        /// <summary>
        /// 指定された絶対座標(WCS)のマウス位置に直線が存在するかどうかを検出し、結果を返します。
        /// </summary>
        /// <param name="wcsMouse">マウス位置の絶対座標(WCS)を指定します。</param>
        /// <param name="umPerPx">ピクセルをマイクロメートルに変換する比を指定します。</param>
        /// <returns>指定された絶対座標(WCS)のマウス位置に直線が存在する場合は true、存在しない場合は false。</returns>
        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            StraightLineFigure line = _straightLine;
            if (line?.Vector == null)
            {
                return false;
            }

            // The handles can be missing when area creation failed or has not run yet;
            // ElementAtOrDefault then gives null.
            if (StartPointHandle == null || EndPointHandle == null)
            {
                return false;
            }
            Point measuredStart = StartPointHandle.Position;
            Point measuredEnd = EndPointHandle.Position;

            // Handle positions are in tracker coordinates, so the mouse is converted into the same
            // space before the segment test.
            Point tcsMouse = WcsToTrackerCoord(wcsMouse);

            // The tolerance is derived from umPerPx, so the clickable width around the segment
            // follows the current zoom.
            var hitMargin = TrackerHitTest.CalcDefaultHitMargin<double>(umPerPx);
            return GeometryHelper.CheckCollision(
                measuredStart, measuredEnd, tcsMouse, hitMargin);
        }

        /// <summary>
        /// 外接矩形判定の矩形候補を返します。
        /// </summary>
        /// <param name="funcTcsToWcs">TCS座標からWCS座標への変換メソッド。</param>
        /// <param name="isInvertX">X軸が反転しているか。</param>
        /// <param name="isInvertY">Y軸が反転しているか。</param>
        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(
            Func<Point, Point> funcTcsToWcs,
            bool isInvertX, bool isInvertY)
        {
            var line = _straightLine;
            if (line != null)
            {
                if (line.Vector == null)
                {
                    yield break;
                }

                // For this tracker the candidates are the two endpoints, converted to WCS; if the
                // line is null nothing is yielded, and the base rectangle IsHit then returns
                // false.
                foreach (var handle in this.HandleListResolved)
                {
                    yield return funcTcsToWcs.Invoke(handle.Position);
                }
            }
        }

        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            // Only the selected handle follows the mouse, so the other endpoint stays fixed;
            // SelectedHandle must have been set by StartTransform.
            this.SelectedHandle.Position = this.WcsToTrackerCoord(wcsMouse);
        }

        protected override MarkingDataBase MakeUpdateData()
        {
            // The clone carries the change, so the original figure stays untouched until the
            // caller applies the returned data.
            var line = _straightLine.CreateClone<StraightLineFigure>();

            // If the selected handle is neither endpoint, the clone is returned with both points
            // unchanged.
            if (this.SelectedHandle == StartPointHandle)
            {
                line.StartPoint = TcsToLocalCoord(this.SelectedHandle.Position);
            }
            else if (this.SelectedHandle == EndPointHandle)
            {
                line.EndPoint = TcsToLocalCoord(this.SelectedHandle.Position);
            }

            return line;
        }
    }
}
