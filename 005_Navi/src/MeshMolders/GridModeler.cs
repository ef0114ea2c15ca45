/*
 * Builds a flat square grid in the XY plane out of LineModeler rectangles. There are four border
 * lines at ±Length/2, plus inner lines in both directions at multiples of Interval when IsShowGrid
 * is on and Interval is positive. The whole set of lines is appended twice, once at z = +0.0005
 * and once at z = -0.0005. Inner line positions come from CalcInnerGridPositions, which steps
 * outward from 0 in decimal arithmetic.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// グリッドのメッシュを生成するクラスです。
    /// </summary>
    public class GridModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="GridModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public GridModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// グリッド１周分の長さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">グリッドの長さ</see>[mm]です。
        /// 初期値は<see cref="DefaultLength">グリッドの長さの既定値</see>です。
        /// </value>
        internal double Length { get; set; } = GridModeler.DefaultLength;

        /// <summary>
        /// グリッドの中心の間隔を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">グリッドの間隔</see>[mm]です。
        /// 初期値は<see cref="DefaultInterval">グリッドの間隔の既定値</see>です。
        /// </value>
        internal double Interval { get; set; } = GridModeler.DefaultInterval;

        /// <summary>
        /// グリッドの太さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">グリッドの太さ</see>[mm]です。
        /// 初期値は<see cref="DefaultThickness">グリッドの太さの既定値</see>です。
        /// </value>
        internal double Thickness { get; set; } = GridModeler.DefaultThickness;

        /// <summary>
        /// グリッドの枠の太さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">グリッドの枠の太さ</see>[mm]です。
        /// 初期値は<see cref="DefaultBorderThickness">グリッドの枠の太さの既定値</see>です。
        /// </value>
        internal double BorderThickness { get; set; } = GridModeler.DefaultBorderThickness;

        /// <summary>
        /// グリッドを表示するかどうかを取得、または設定します。
        /// </summary>
        /// <value>
        /// グリッドを表示する場合は<c>true</c>、それ以外の場合は<c>false</c>です。
        /// 初期値は<see cref="DefaultIsShowGrid">グリッドの表示の有無の既定値</see>です。
        /// </value>
        internal bool IsShowGrid { get; set; } = GridModeler.DefaultIsShowGrid;

        #endregion

        #region Private Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            // l is half the grid size and hBorderW is half the border width. With the defaults,
            // Length 10 and BorderThickness 0.15, they are 5 and 0.075.
            var l = this.Length * 0.5;
            var hBorderW = this.BorderThickness * 0.5;

            // グリッドの内側を表示するかどうか。
            bool plotsInnerGrid = this.IsShowGrid && 0 < this.Interval;

            // グリッドの枠線のための座標値
            var p1 = l;
            // Vertical border lines run to ±p2 = ±5.075 so that they cover the corners. Horizontal
            // ones stop at ±p3 = ±4.925, the inner edge of the vertical lines.
            var p2 = l + hBorderW;
            var p3 = l - hBorderW;

            // グリッドの描画のための座標値
            var m0 = l;
            // m1 and m2 stay 0 when no inner grid is drawn; they are only read inside the
            // plotsInnerGrid branch.
            var m1 = 0.0;
            var m2 = 0.0;

            IEnumerable<double> centers = Enumerable.Empty<double>();

            // グリッドの描画の場合は座標値再設定
            if (plotsInnerGrid)
            {
                // Inner lines span from -4.925 to 4.925 with the defaults, ending at the inner
                // edge of the border rather than at its center.
                m2 = l - hBorderW;
                m1 = -m2;

                // グリッドの中心となる値を求める
                centers = this.CalcInnerGridPositions(m1, m2, this.Interval);
            }

            // Ends are not extended, so each line ends exactly at the coordinates given below.
            var modeler = new LineModeler { IsRoundLineCap = false };

            for (int zPosIndex = 0; zPosIndex < 2; zPosIndex++)
            {
                var isPositiveZPos = zPosIndex == 0;
                var z = 0.0005 * (isPositiveZPos ? 1 : -1);

                // Thickness is reset at the start of each pass because the inner lines of the
                // previous pass left it at Thickness. Without this, the second pass would draw its
                // borders at the inner-line width.
                modeler.Thickness = this.BorderThickness;

                modeler.StartPoint = new Point3D(-p1, p2, z);
                modeler.EndPoint = new Point3D(-p1, -p2, z);
                modeler.AppendMesh(mesh);

                modeler.StartPoint = new Point3D(p1, p2, z);
                modeler.EndPoint = new Point3D(p1, -p2, z);
                modeler.AppendMesh(mesh);

                modeler.StartPoint = new Point3D(-p3, m0, z);
                modeler.EndPoint = new Point3D(p3, m0, z);
                modeler.AppendMesh(mesh);

                modeler.StartPoint = new Point3D(-p3, -m0, z);
                modeler.EndPoint = new Point3D(p3, -m0, z);
                modeler.AppendMesh(mesh);

                if (plotsInnerGrid)
                {
                    modeler.Thickness = this.Thickness;

                    // Each center c gives one vertical line at x = c and one horizontal line at y
                    // = c, both spanning m1 to m2.
                    foreach (var c in centers)
                    {
                        modeler.StartPoint = new Point3D(c, m1, z);
                        modeler.EndPoint = new Point3D(c, m2, z);
                        modeler.AppendMesh(mesh);

                        modeler.StartPoint = new Point3D(m1, c, z);
                        modeler.EndPoint = new Point3D(m2, c, z);
                        modeler.AppendMesh(mesh);
                    }
                }
            }
        }

        /// <summary>
        /// グリッドの中心となる値を計算します。
        /// </summary>
        /// <param name="min">最小値。</param>
        /// <param name="max">最大値。</param>
        /// <param name="interval">値の間隔。</param>
        /// <returns><see cref="IEnumerable{T}">値のコレクション</see>を返します。</returns>
        private IEnumerable<double> CalcInnerGridPositions(double min, double max, double interval)
        {
            // Decimal stepping avoids the drift of adding a binary double again and again; for
            // example, ten steps of 0.1 land exactly on 1.0. The casts throw OverflowException for
            // values outside the decimal range.
            var results = new List<double>();
            decimal d_min = (decimal)min;
            decimal d_max = (decimal)max;
            decimal d_interval = (decimal)interval;

            // for minus direction
            decimal d_minDir = 0.0m;
            // Values strictly between min and 0 are added, and a step that would land on or below
            // min is not taken. With min -4.925 and interval 1, this adds -1, -2, -3 and -4.
            while (d_min < d_minDir - d_interval)
            {
                d_minDir -= d_interval;

                results.Add((double)d_minDir);
            }

            // 0 is always included, so a drawn inner grid always has a center line on both axes.
            results.Add(0.0);

            // for plus direction
            decimal d_plusDir = 0.0m;
            while (d_plusDir + d_interval < d_max)
            {
                d_plusDir += d_interval;

                results.Add((double)d_plusDir);
            }

            // The minus-side values were added in descending order, so the result is sorted
            // ascending. With the defaults it is -4 through 4, nine values.
            return results.OrderBy(p => p);
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// グリッドを表示するかどうかの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const bool DefaultIsShowGrid = true;

        /// <summary>
        /// グリッド１周分の長さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultLength = 10;

        /// <summary>
        /// グリッドの中心の間隔の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultInterval = 1;

        /// <summary>
        /// グリッドの太さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultThickness = 0.1;

        /// <summary>
        /// グリッドの枠の太さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultBorderThickness = 0.15;

        /// <summary>
        /// グリッドの描画領域の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultMargin = 1;

        #endregion
    }
}
