/*
 * Appends one rectangle in the plane z = Center.Z, centered on Center, with Width along X and
 * Length along Y. It is made of four vertices and two triangles sharing one normal, with optional
 * texture coordinates spanning the whole 0 to 1 range.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 矩形のMeshを生成するクラスです。
    /// </summary>
    public class SquareModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="SquareModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public SquareModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// 矩形の幅を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">矩形の幅</see>[mm]です。
        /// 初期値は<see cref="DefaultWidth">矩形の幅の既定値</see>です。
        /// </value>
        internal double Width { get; set; } = SquareModeler.DefaultWidth;

        /// <summary>
        /// 矩形の長さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">矩形の長さ</see>[mm]です。
        /// 初期値は<see cref="DefaultLength">矩形の長さの既定値</see>です。
        /// </value>
        internal double Length { get; set; } = SquareModeler.DefaultLength;

        #endregion

        #region Internal Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            var firstIndex = mesh.Positions.Count;
            var center = this.Center;

            var halfW = this.Width * 0.5;
            var halfL = this.Length * 0.5;

            // Both corners have Z 0, so every vertex below sits at Center.Z and only X and Y vary.
            // With the defaults the corners are (-0.5, -0.5) and (0.5, 0.5).
            var beginPnt = new Point3D(-halfW, -halfL, 0.0);
            var endPnt = new Point3D(halfW, halfL, 0.0);

            var beginPntX = beginPnt.X;
            var beginPntY = beginPnt.Y;
            var beginPntZ = beginPnt.Z;

            var endPntX = endPnt.X;
            var endPntY = endPnt.Y;
            var endPntZ = endPnt.Z;

            // Vertex order is lower-left, lower-right, upper-left, upper-right, and the index and
            // texture lists below rely on it.
            var pnt0 = new Point3D(center.X + beginPntX, center.Y + beginPntY, center.Z + beginPntZ);
            var pnt1 = new Point3D(center.X + endPntX, center.Y + beginPntY, center.Z + endPntZ);
            var pnt2 = new Point3D(center.X + beginPntX, center.Y + endPntY, center.Z + beginPntZ);
            var pnt3 = new Point3D(center.X + endPntX, center.Y + endPntY, center.Z + endPntZ);

            mesh.Positions.Add(pnt0);
            mesh.Positions.Add(pnt1);
            mesh.Positions.Add(pnt2);
            mesh.Positions.Add(pnt3);

            // The cross product of (Width, Length, 0) and (0, 1, 0) is (0, 0, Width). The normal
            // therefore points along +Z with a length equal to Width and is not normalized; with
            // the defaults it is (0, 0, 1).
            var normal = Vector3D.CrossProduct(endPnt - beginPnt, new Vector3D(0.0, 1.0, 0.0));

            mesh.Normals.Add(normal);
            mesh.Normals.Add(normal);
            mesh.Normals.Add(normal);
            mesh.Normals.Add(normal);

            if (this.IsSetTextureCoords)
            {
                // v is 1 on the lower edge and 0 on the upper edge, so the top row of the image
                // lands at the larger Y.
                mesh.TextureCoordinates.Add(new Point(0.0, 1.0));
                mesh.TextureCoordinates.Add(new Point(1.0, 1.0));
                mesh.TextureCoordinates.Add(new Point(0.0, 0.0));
                mesh.TextureCoordinates.Add(new Point(1.0, 0.0));
            }

            // Seen from +Z, both triangles (0,1,2) and (3,2,1) run counterclockwise, on the side
            // the normal points to.
            mesh.TriangleIndices.Add(firstIndex + 0);
            mesh.TriangleIndices.Add(firstIndex + 1);
            mesh.TriangleIndices.Add(firstIndex + 2);
            mesh.TriangleIndices.Add(firstIndex + 3);
            mesh.TriangleIndices.Add(firstIndex + 2);
            mesh.TriangleIndices.Add(firstIndex + 1);
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// 矩形の幅の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultWidth = 1.0;

        /// <summary>
        /// 矩形の長さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultLength = 1.0;

        #endregion
    }
}
