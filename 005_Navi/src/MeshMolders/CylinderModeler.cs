/*
 * Appends a closed cylinder along the Y axis to a shared mesh, spanning Center.Y ± Length / 2 at
 * the given Radius. Each of the SideCount slices adds a side strip of four vertices, a bottom-cap
 * triangle and a top-cap triangle. So a call adds 10 × SideCount vertices and 12 × SideCount
 * indices; three sides give 30 vertices. Positions, Normals and, when IsSetTextureCoords is set,
 * TextureCoordinates are appended in lockstep so the lists stay index-aligned.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 円柱メッシュ作成機
    /// </summary>
    public class CylinderModeler : GeometryModeler
    {
        /// <summary>
        /// 既定の長さ
        /// </summary>
        internal const double DefaultLength = 1.0;
        /// <summary>
        /// 既定の側面数
        /// </summary>
        internal const int DefaultSideCount = 3;
        /// <summary>
        /// 既定の半径
        /// </summary>
        internal const double DefaultRadius = 0.5;

        /// <summary>
        /// 長さ
        /// </summary>
        internal double Length { get; set; } = CylinderModeler.DefaultLength;
        /// <summary>
        /// 側面数
        /// </summary>
        /// <remarks>3以上</remarks>
        internal int SideCount { get; set; } = CylinderModeler.DefaultSideCount;
        /// <summary>
        /// 半径
        /// </summary>
        internal double Radius { get; set; } = CylinderModeler.DefaultRadius;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CylinderModeler()
            : base()
        {
            // nop
        }

        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            // Indices are written relative to the mesh's existing vertex count, so this cylinder
            // can be appended after other geometry.
            var offset = mesh.Positions.Count;

            var center = this.Center;
            var halfLength = this.Length * 0.5;
            var bottomY = -halfLength;
            // Slice angle is 360 degrees converted by UnitConverter and divided by SideCount. A
            // SideCount of zero or below skips the loop and adds nothing.
            var radAngle = UnitConverter.DegreeToRadian(360.0) / this.SideCount;
            int count = 0;
            var bottomNormal = new Vector3D(0, -1, 0);
            var bottomTextureCoord = new Point(0, 1);
            var topNormal = new Vector3D(0, 1, 0);
            var topTextureCoord = new Point(0, 0);

            for (int i = 0; i < this.SideCount; i++)
            {
                #region 立体構成

                var angle0 = i * radAngle;
                // sin0 holds the cosine and cos0 the sine, so a rim point is (cos, sin) in X and
                // Z. At i = 0 the first edge lies on +X.
                var sin0 = Math.Cos(angle0);
                var cos0 = Math.Sin(angle0);
                var angle1 = (i + 1) * radAngle;
                var sin1 = Math.Cos(angle1);
                var cos1 = Math.Sin(angle1);

                var base0 = new Point3D(center.X + this.Radius * sin0, center.Y + bottomY, center.Z + this.Radius * cos0);
                var top0 = new Point3D(center.X + this.Radius * sin0, center.Y + halfLength, center.Z + this.Radius * cos0);
                var base1 = new Point3D(center.X + this.Radius * sin1, center.Y + bottomY, center.Z + this.Radius * cos1);
                var top1 = new Point3D(center.X + this.Radius * sin1, center.Y + halfLength, center.Z + this.Radius * cos1);
                mesh.Positions.Add(base0);
                mesh.Positions.Add(top0);
                mesh.Positions.Add(base1);
                mesh.Positions.Add(top1);

                // Side normals point radially outward in the XZ plane, so the top and bottom
                // vertices of one edge share a normal.
                var normal0 = new Vector3D(sin0, 0, cos0);
                var normal1 = new Vector3D(sin1, 0, cos1);
                normal0.Normalize();
                normal1.Normalize();
                mesh.Normals.Add(normal0);
                mesh.Normals.Add(normal0);
                mesh.Normals.Add(normal1);
                mesh.Normals.Add(normal1);

                if (this.IsSetTextureCoords)
                {
                    var t0 = (double)i / (double)this.SideCount;
                    var t1 = (double)(i + 1) / (double)this.SideCount;
                    mesh.TextureCoordinates.Add(new Point(t0, 1));
                    mesh.TextureCoordinates.Add(new Point(t0, 0));
                    mesh.TextureCoordinates.Add(new Point(t1, 1));
                    mesh.TextureCoordinates.Add(new Point(t1, 0));
                }

                // The strip's two triangles are (base0, top0, base1) and (top1, base1, top0);
                // offset + count is the index of base0.
                mesh.TriangleIndices.Add(offset + count);
                mesh.TriangleIndices.Add(offset + count + 1);
                mesh.TriangleIndices.Add(offset + count + 2);
                mesh.TriangleIndices.Add(offset + count + 3);
                mesh.TriangleIndices.Add(offset + count + 2);
                mesh.TriangleIndices.Add(offset + count + 1);

                #endregion

                count += 4;

                #region 底面

                // Rim points are appended again for the caps so they carry flat normals rather
                // than the radial side normals.
                mesh.Positions.Add(base0);
                mesh.Positions.Add(base1);
                mesh.Positions.Add(new Point3D(center.X, center.Y + bottomY, center.Z));
                mesh.Normals.Add(bottomNormal);
                mesh.Normals.Add(bottomNormal);
                mesh.Normals.Add(bottomNormal);

                #endregion

                #region 上面

                // The top cap lists top1 before top0, the opposite of the bottom cap's base0,
                // base1 order, so the two caps wind opposite ways and face opposite directions.
                mesh.Positions.Add(top1);
                mesh.Positions.Add(top0);
                mesh.Positions.Add(new Point3D(center.X, center.Y + halfLength, center.Z));
                mesh.Normals.Add(topNormal);
                mesh.Normals.Add(topNormal);
                mesh.Normals.Add(topNormal);

                #endregion

                // Cap texture coordinates are added after both caps' positions, but in the same
                // bottom-then-top order, so they still line up. Every cap vertex maps to a single
                // texture point.
                if (this.IsSetTextureCoords)
                {
                    mesh.TextureCoordinates.Add(bottomTextureCoord);
                    mesh.TextureCoordinates.Add(bottomTextureCoord);
                    mesh.TextureCoordinates.Add(bottomTextureCoord);
                    mesh.TextureCoordinates.Add(topTextureCoord);
                    mesh.TextureCoordinates.Add(topTextureCoord);
                    mesh.TextureCoordinates.Add(topTextureCoord);
                }
                mesh.TriangleIndices.Add(offset + count);
                mesh.TriangleIndices.Add(offset + count + 1);
                mesh.TriangleIndices.Add(offset + count + 2);
                mesh.TriangleIndices.Add(offset + count + 3);
                mesh.TriangleIndices.Add(offset + count + 4);
                mesh.TriangleIndices.Add(offset + count + 5);

                // Together with the earlier += 4, this makes ten vertices per slice, matching the
                // position adds above.
                count += 6;
            }
        }
    }
}
