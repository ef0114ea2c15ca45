/*
 * Turns a FrugalPathGeometry3D into a flat Point3DCollection made of consecutive endpoint pairs,
 * one pair per line piece. FlattenSegments reduces each figure to polyline points: line ends and
 * polyline points are copied, and cubic Béziers are sampled at ten points by AddCubicBezierPoints,
 * each Bézier starting from the previous segment's end. FlattenPoints then walks that polyline
 * from the figure's start point and emits (previous, current) pairs, dropping zero-length ones. A
 * single instance, created lazily, is shared through GetInstance and holds no state between calls.
 */
using System.Linq;
using System.Windows.Media.Media3D;
using LmCore.Utility;

namespace Navi.Media3D
{
    /// <summary>
    /// 3次元パスジオメトリの平坦化クラス
    /// </summary>
    internal class PathGeometryFlattener
    {
        #region インスタンスフィールド
        /// <summary>
        /// インスタンス
        /// </summary>
        private static PathGeometryFlattener instance;
        #endregion インスタンスフィールド
        #region インスタンスメソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private PathGeometryFlattener() { }
        /// <summary>
        /// インスタンスの取得
        /// </summary>
        /// <returns>インスタンス</returns>
        internal static PathGeometryFlattener GetInstance()
        {
            // The instance is created on the first call without locking.
            return instance ?? (instance = new PathGeometryFlattener());
        }
        #endregion インスタンスメソッド
        #region 平坦化処理メソッド
        /// <summary>
        /// 平坦化処理
        /// </summary>
        /// <param name="geometry">3次元パスジオメトリ</param>
        /// <returns>平坦化の結果</returns>
        internal Point3DCollection FlattenPoints(FrugalPathGeometry3D? geometry)
        {
            // A null geometry or null Figures returns this empty collection, not null.
            Point3DCollection points = new Point3DCollection();

            // This if governs the whole foreach below.
            if (geometry?.Figures is {} figures)
            foreach (FrugalPathFigure3D figure in figures)
            {
                FrugalPolyLineSegment3D flat = FlattenSegments(figure);
                var preLine  = figure.StartPoint;
                var polyline = flat.Points;

                // Example: start A and polyline [B, B, C] give pairs A-B and B-C, because the B-B
                // pair has equal ends and is skipped.
                for (var j = 0; j < polyline.Count; j++)
                {
                    // 開始点と終点が同じ場合は無視する
                    if (preLine != polyline[j])
                    {
                        points.Add(preLine);
                        points.Add(polyline[j]);
                    }
                    // preLine advances even when a pair is skipped, so the next pair begins at the
                    // repeated point.
                    preLine = polyline[j];
                }
            }
            return points;
        }
        #endregion 平坦化処理メソッド
        #region 平坦化処理ヘルパメソッド
        /// <summary>
        /// 図形に含まれるセグメントの平坦化処理
        /// </summary>
        /// <param name="figure">図形</param>
        /// <returns>平坦化されたセグメント</returns>
        private FrugalPolyLineSegment3D FlattenSegments(FrugalPathFigure3D figure)
        {
            var points = new Point3DCollection();
            // The running end point, used as p0 for the next Bézier; the start point itself is not
            // added here because FlattenPoints begins from it.
            var point  = figure.StartPoint;

            foreach (FrugalPathSegment3D segment in figure.Segments)
            {
                // 線
                if (segment is FrugalLineSegment3D lineSegment)
                {
                    points.Add(lineSegment.Point);
                    point = lineSegment.Point;
                }
                // 折れ線
                else if (segment is FrugalPolyLineSegment3D polyLineSegment)
                {
                    var polyLinePoints = polyLineSegment.Points;
                    // An empty polyline adds nothing and leaves point unchanged, which also keeps
                    // Last() from running on an empty collection.
                    if (0 < polyLinePoints.Count)
                    {
                        for (var j = 0; j < polyLinePoints.Count; j++)
                        {
                            points.Add(polyLinePoints[j]);
                        }
                        point = polyLinePoints.Last();
                    }
                }
                // ベジエ曲線
                else if (segment is FrugalBezierSegment3D bezierSegment)
                {
                    // p0 is the previous segment's end, and sampling starts at t = 0.1, so p0 is
                    // not emitted a second time.
                    AddCubicBezierPoints(points, point, bezierSegment.Point1, bezierSegment.Point2, bezierSegment.Point3);
                    point = bezierSegment.Point3;
                }
                // 折れ線ベジエ曲線
                else if (segment is FrugalPolyBezierSegment3D polyBezierSegment)
                {
                    var chunkSize = 3;
                    // Points are grouped as (control 1, control 2, end) triples; 7 points give
                    // groups of 3, 3 and 1, and the trailing group of 1 is ignored by the length
                    // check.
                    var chunks    = polyBezierSegment.Points.Chunk(chunkSize);
                    foreach (var chunk in chunks)
                    {
                        var cs = chunk.ToArray();
                        if (chunkSize == cs.Length)
                        {
                            AddCubicBezierPoints(points, point, cs[0], cs[1], cs[2]);
                            // Each curve's end becomes the start of the next triple's curve.
                            point = cs[2];
                        }
                    }
                }
            }
            // The result holds only the points after the figure's start point.
            return new FrugalPolyLineSegment3D(points);
        }
        /// <summary>
        /// 3次のベジエ曲線の点を追加する
        /// </summary>
        /// <param name="points">点のコレクション</param>
        /// <param name="p0">開始点</param>
        /// <param name="p1">第1制御点</param>
        /// <param name="p2">第2制御点</param>
        /// <param name="p3">終点</param>
        private void AddCubicBezierPoints(Point3DCollection? points, Point3D p0, Point3D p1, Point3D p2, Point3D p3)
        {
            // Ten samples are taken at t = 0.1, 0.2, …, 1.0; at t = 1 only c0 is nonzero, so the
            // last sample equals p3 exactly.
            var divide = 10;
            for (var i = 0; i < divide; i++)
            {
                var t    = (double)(i + 1) / (double)divide;
                // Bernstein weights; at t = 0.5 they are c3 = 0.125, c2 = 0.375, c1 = 0.375, c0 =
                // 0.125, which sum to 1.
                var c3   = System.Math.Pow(1.0 - t, 3.0);
                var c2   = 3.0 * System.Math.Pow(1.0 - t, 2.0) * t;
                var c1   = 3.0 * (1.0 - t) * System.Math.Pow(t, 2.0);
                var c0   = System.Math.Pow(t, 3.0);
                var x    = (c3 * p0.X) + (c2 * p1.X) + (c1 * p2.X) + (c0 * p3.X);
                var y    = (c3 * p0.Y) + (c2 * p1.Y) + (c1 * p2.Y) + (c0 * p3.Y);
                var z    = (c3 * p0.Z) + (c2 * p1.Z) + (c1 * p2.Z) + (c0 * p3.Z);
                // With a null collection the points are computed but dropped.
                points?.Add(new Point3D(x, y, z));
            }
        }
        #endregion 平坦化処理ヘルパメソッド
    }
}
