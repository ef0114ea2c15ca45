/*
 * Appends the side surface of a cylinder or truncated cone whose axis runs along Y through Center,
 * as SideCount rectangles between StartAngle and EndAngle; no end caps are written. Each rectangle
 * gets its own four vertices, so neighbouring sides duplicate positions along their shared edge.
 * With IsHorizontal, points and normals are turned 90 degrees about the X axis, which puts the
 * upper end on +Z. Normals are negated and triangle winding is reversed together in two cases:
 * when the arc is not a full 360 degrees, or when the pipe is horizontal with UpperRadius larger
 * than LowerRadius.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 円柱および円錐のMeshを生成するクラスです。
    /// </summary>
    public class PipeModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="PipeModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public PipeModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// 長さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">長さ</see>[mm]です。
        /// 初期値は<see cref="DefaultLength">長さの既定値</see>です。
        /// </value>
        internal double Length { get; set; } = PipeModeler.DefaultLength;

        /// <summary>
        /// 側面の分割数を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Int32">側面の分割数</see>です。
        /// 初期値は<see cref="DefaultSideCount">側面の分割数の既定値</see>です。
        /// </value>
        internal int SideCount { get; set; } = PipeModeler.DefaultSideCount;

        /// <summary>
        /// スタート位置の角度（度単位）を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">スタート位置の角度</see>[度]です。
        /// 初期値は<see cref="DefaultStartAngle">スタート位置の角度の既定値</see>です。
        /// </value>
        internal double StartAngle { get; set; } = PipeModeler.DefaultStartAngle;

        /// <summary>
        /// フィニッシュ位置の角度（度単位）を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">フィニッシュ位置の角度</see>[度]です。
        /// 初期値は<see cref="DefaultEndAngle">フィニッシュ位置の角度の既定値</see>です。
        /// </value>
        internal double EndAngle { get; set; } = PipeModeler.DefaultEndAngle;

        /// <summary>
        /// 上端の半径を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">上端の半径</see>[mm]です。
        /// 初期値は<see cref="DefaultUpperRadius">上端の半径の既定値</see>です。
        /// </value>
        internal double UpperRadius { get; set; } = PipeModeler.DefaultUpperRadius;

        /// <summary>
        /// 下端の半径を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">下端の半径</see>[mm]です。
        /// 初期値は<see cref="DefaultLowerRadius">下端の半径の既定値</see>です。
        /// </value>
        internal double LowerRadius { get; set; } = PipeModeler.DefaultLowerRadius;

        /// <summary>
        /// 横にするかどうかを取得、または設定します。
        /// </summary>
        /// <value>
        /// 横にする場合は<c>true</c>、それ以外の場合は<c>false</c>です。
        /// 初期値は<see cref="DefaultIsHorizontal">横にするかどうかの既定値</see>です。
        /// </value>
        internal bool IsHorizontal { get; set; } = PipeModeler.DefaultIsHorizontal;

        #endregion

        #region Internal Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            // The triangle indices below are relative to vertexCount and shifted by firstIndex, so
            // the pipe can be appended after existing geometry.
            var firstIndex = mesh.Positions.Count;
            var center = this.Center;

            var halfH = this.Length * 0.5;
            var negaHH = -halfH;

            // Angles are in radians from here on. With the defaults, 0 to 360 and SideCount 3, the
            // step is 2π/3. When SideCount is 0, the loop below does not run and nothing is
            // appended.
            var stepAngle = UnitConverter.DegreeToRadian(this.EndAngle - this.StartAngle) / this.SideCount;
            var startAngle = UnitConverter.DegreeToRadian(this.StartAngle);
            // The span is compared against 360 through the helper. A span the helper does not
            // treat as 360, such as 0 to 180, takes the reversed path below.
            var hasFullAngle = LmCore.Utility.DoubleOperations.AreVirtuallyEqual(this.EndAngle - this.StartAngle, DefaultEndAngle);
            // Set only for a horizontal cone that widens toward its upper end, which is +Z after
            // rotation.
            var revertsZPosSign = this.IsHorizontal && this.UpperRadius > this.LowerRadius;

            int vertexCount = 0;

            for (int side = 0; side < this.SideCount; side++)
            {
                var angle1 = (side + 0) * stepAngle + startAngle;
                var cos1 = Math.Cos(angle1);
                var sin1 = Math.Sin(angle1);

                var angle2 = (side + 1) * stepAngle + startAngle;
                var cos2 = Math.Cos(angle2);
                var sin2 = Math.Sin(angle2);

                // pnt0 and pnt2 sit on the lower ring at y - Length/2, and pnt1 and pnt3 on the
                // upper ring at y + Length/2, at angle1 and angle2 respectively. For example, with
                // Center at the origin, radius 0.5, Length 1 and angle1 0, pnt0 is (0.5, -0.5, 0).
                var pnt0 = new Point3D(center.X + this.LowerRadius * cos1, center.Y + negaHH, center.Z + this.LowerRadius * sin1);
                var pnt1 = new Point3D(center.X + this.UpperRadius * cos1, center.Y + halfH, center.Z + this.UpperRadius * sin1);
                var pnt2 = new Point3D(center.X + this.LowerRadius * cos2, center.Y + negaHH, center.Z + this.LowerRadius * sin2);
                var pnt3 = new Point3D(center.X + this.UpperRadius * cos2, center.Y + halfH, center.Z + this.UpperRadius * sin2);

                if (this.IsHorizontal)
                {
                    var center90 = new Vector3D(1, 0, 0);
                    var angle = 90;
                    // Rotating +90 degrees about X maps an offset (x, y, z) from the center to (x,
                    // -z, y), so pnt1 at (0.5, 0.5, 0) becomes (0.5, 0, 0.5).
                    pnt0 = RotatePoint(pnt0, center90, angle, center);
                    pnt1 = RotatePoint(pnt1, center90, angle, center);
                    pnt2 = RotatePoint(pnt2, center90, angle, center);
                    pnt3 = RotatePoint(pnt3, center90, angle, center);
                }

                mesh.Positions.Add(pnt0);
                mesh.Positions.Add(pnt1);
                mesh.Positions.Add(pnt2);
                mesh.Positions.Add(pnt3);

                // The normals are radial with no Y part, so they stay horizontal even when the two
                // radii differ.
                var normal1 = new Vector3D(cos1, 0, sin1);
                var normal2 = new Vector3D(cos2, 0, sin2);

                // The reversed normals here must stay paired with the index swap below; changing
                // one without the other makes shading and facing disagree.
                if (!(hasFullAngle) || revertsZPosSign)
                {
                    normal1.Negate();
                    normal2.Negate();
                }

                if (this.IsHorizontal)
                {
                    var center90 = new Vector3D(1, 0, 0);
                    var angle = 90;
                    // Normals are directions, so they are rotated about the origin rather than
                    // about Center.
                    normal1 = (Vector3D)RotatePoint((Point3D)normal1, center90, angle, new Point3D(0, 0, 0));
                    normal2 = (Vector3D)RotatePoint((Point3D)normal2, center90, angle, new Point3D(0, 0, 0));
                }

                normal1.Normalize();
                normal2.Normalize();

                // Normal order matches position order: normal1 goes with pnt0 and pnt1, and
                // normal2 with pnt2 and pnt3.
                mesh.Normals.Add(normal1);
                mesh.Normals.Add(normal1);
                mesh.Normals.Add(normal2);
                mesh.Normals.Add(normal2);

                if (this.IsSetTextureCoords)
                {
                    // u runs from 0 to 1 across the sides, and v is 1 on the lower ring and 0 on
                    // the upper ring. For example, side 1 of 3 spans u from 1/3 to 2/3.
                    var u0 = (double)side / this.SideCount;
                    var u1 = (double)(side + 1) / this.SideCount;

                    mesh.TextureCoordinates.Add(new Point(u0, 1.0));
                    mesh.TextureCoordinates.Add(new Point(u0, 0.0));
                    mesh.TextureCoordinates.Add(new Point(u1, 1.0));
                    mesh.TextureCoordinates.Add(new Point(u1, 0.0));
                }

                int i0 = vertexCount + 0;
                int i1 = vertexCount + 1;
                int i2 = vertexCount + 2;
                int i3 = vertexCount + 3;

                int j0 = vertexCount + 2;
                int j1 = vertexCount + 1;

                if (!(hasFullAngle) || revertsZPosSign)
                {
                    // Swapping turns the triangles (0,1,2) and (3,2,1) into (0,2,1) and (3,1,2),
                    // which reverses both faces of the rectangle.
                    this.Swap(ref i1, ref i2);
                    this.Swap(ref j0, ref j1);
                }

                // Indices are absolute: firstIndex plus the offset within this pipe. For example,
                // side 2 of a pipe appended to a mesh with 10 vertices uses 18 to 21.
                mesh.TriangleIndices.Add(firstIndex + i0);
                mesh.TriangleIndices.Add(firstIndex + i1);
                mesh.TriangleIndices.Add(firstIndex + i2);
                mesh.TriangleIndices.Add(firstIndex + i3);
                mesh.TriangleIndices.Add(firstIndex + j0);
                mesh.TriangleIndices.Add(firstIndex + j1);

                // Each side adds four vertices, so the next side's indices start four higher.
                vertexCount += 4;
            }
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// 長さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultLength = 1.0;

        /// <summary>
        /// 側面の分割数の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const int DefaultSideCount = 3;

        /// <summary>
        /// スタート位置の角度の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultStartAngle = 0.0;

        /// <summary>
        /// フィニッシュ位置の角度の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultEndAngle = 360.0;

        /// <summary>
        /// 上端の半径の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultUpperRadius = 0.5;

        /// <summary>
        /// 下端の半径の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultLowerRadius = 0.5;

        /// <summary>
        /// 横にするかどうかの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const bool DefaultIsHorizontal = false;

        #endregion
    }
}
