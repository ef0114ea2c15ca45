/*
 * Appends one flat rectangle that thickens the segment from StartPoint to EndPoint: two triangles
 * over four new vertices. Its width is measured in the XY plane, and the Z of each end is kept.
 * Only positions and triangle indices are written, with no normals or texture coordinates. With
 * IsRoundLineCap on, both ends are pushed out along the segment by half the thickness.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 直線上のMeshを生成するクラスです。
    /// </summary>
    public class LineModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="LineModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public LineModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// 線分の始点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">三次元座標</see>、すなわち始点です。
        /// 初期値は、始点の既定値<see cref="DefaultStartPoint"/>です。
        /// </value>
        internal Point3D StartPoint { get; set; } = DefaultStartPoint;

        /// <summary>
        /// 線分の終点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">三次元座標</see>、すなわち終点です。
        /// 初期値は、終点の既定値<see cref="DefaultEndPoint"/>です。
        /// </value>
        internal Point3D EndPoint { get; set; } = DefaultEndPoint;

        /// <summary>
        /// 線分の太さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">線分の太さ</see>[mm]です。
        /// 初期値は、線分の太さの既定値<see cref="DefaultThickness"/>です。
        /// </value>
        internal double Thickness { get; set; } = DefaultThickness;

        #endregion

        #region Internal Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            // Indices are offset by the current vertex count so that the rectangle can be appended
            // after whatever the mesh already holds.
            var firstIndex = mesh.Positions.Count;

            var dir = this.EndPoint - this.StartPoint;
            // Dropping Z before normalizing makes the offsets purely horizontal, so a segment that
            // slopes in Z still gets its width across the XY plane.
            dir.Z = 0;
            dir.Normalize();

            var w = this.Thickness * 0.5;
            var sp = this.StartPoint;
            var ep = this.EndPoint;

            if (this.IsRoundLineCap)
            {
                // Note: 線分の始点および終点を太さの半分だけ外側へ伸ばす
                var hd = w * new Vector(dir.X, dir.Y);

                // The extension is straight along dir and adds no rounded end geometry, only a
                // longer rectangle. For example, a segment from x 0 to 2 with Thickness 0.1 then
                // spans -0.05 to 2.05.
                sp = this.CalcPoint(this.StartPoint, -hd);
                ep = this.CalcPoint(this.EndPoint, hd);
            }

            // hr is the direction turned 90 degrees counterclockwise in XY and scaled to half the
            // width. Example: start (0,0,0), end (2,0,0) and Thickness 0.1 give dir (1,0,0), hr
            // (0,0.05), and corners (0,0.05), (0,-0.05), (2,0.05), (2,-0.05).
            var hr = w * new Vector(-dir.Y, dir.X);

            var pnt0 = this.CalcPoint(sp, hr);
            var pnt1 = this.CalcPoint(sp, -hr);
            var pnt2 = this.CalcPoint(ep, hr);
            var pnt3 = this.CalcPoint(ep, -hr);

            mesh.Positions.Add(pnt0);
            mesh.Positions.Add(pnt1);
            mesh.Positions.Add(pnt2);
            mesh.Positions.Add(pnt3);

            // The triangles are (0,1,2) and (3,2,1); they share the edge 1-2 and have the same
            // winding.
            mesh.TriangleIndices.Add(firstIndex + 0);
            mesh.TriangleIndices.Add(firstIndex + 1);
            mesh.TriangleIndices.Add(firstIndex + 2);
            mesh.TriangleIndices.Add(firstIndex + 3);
            mesh.TriangleIndices.Add(firstIndex + 2);
            mesh.TriangleIndices.Add(firstIndex + 1);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 指定されたベクトル分を別にとる座標の位置を計算します。
        /// </summary>
        /// <param name="pIn">計算する座標の元となる値。</param>
        /// <param name="delta">
        /// もととなる座標から x 軸方向に <c>delta.X</c>[mm],
        /// y 軸方向に <c>delta.Y</c>[mm]だけ離れた位置を計算します。</param>
        /// <returns>計算した座標の位置を<see cref="Point3D">三次元座標</see>で返します。</returns>
        private Point3D CalcPoint(Point3D pIn, Vector delta)
        {
            // Converting Point3D to Point4D sets W to 1, so scaling delta by W and dividing by W
            // afterwards gives pIn plus delta in X and Y, with Z unchanged.
            var pTmp = (Point4D)pIn;
            pTmp.X += (delta.X * pTmp.W);
            pTmp.Y += (delta.Y * pTmp.W);

            var t = 1.0 / pTmp.W;

            return new Point3D(pTmp.X * t, pTmp.Y * t, pTmp.Z * t);
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// 線分の始点の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal static readonly Point3D DefaultStartPoint = new Point3D(0, 0, 0);

        /// <summary>
        /// 線分の終点の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal static readonly Point3D DefaultEndPoint = new Point3D(0, 0, 0);

        /// <summary>
        /// 線分の太さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultThickness = 0.1;

        #endregion

        #region Private Fields and Properties

        /// <summary>
        /// 線分の端を太さの半分だけ延長するかどうかの値を取得、または設定します。
        /// </summary>
        /// <value>
        /// 線分の端を延長する場合は<c>true</c>、しない場合は<c>false</c>です。
        /// 初期値は<c>false</c>です。
        /// </value>
        internal bool IsRoundLineCap { get; set; } = false;

        /// <summary>
        /// 線分の端を延長するかどうかの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const bool DefaultIsRoundLineCap = false;

        #endregion
    }
}
