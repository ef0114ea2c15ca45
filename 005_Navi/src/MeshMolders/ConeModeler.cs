/*
 * Appends a closed cone along the Y axis to a shared mesh, with its base at Center.Y - Length / 2
 * and its apex at Center.Y + Length / 2. The circle is cut into SideCount slices. Each slice adds
 * a side strip of four vertices and a bottom-cap triangle of three, so a call adds 7 × SideCount
 * vertices (28 for four sides). Positions, Normals and, when IsSetTextureCoords is set,
 * TextureCoordinates are appended in the same order so the lists stay index-aligned.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 円錐メッシュ作成機
    /// </summary>
    public class ConeModeler : GeometryModeler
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
        internal double Length { get; set; } = ConeModeler.DefaultLength;
        /// <summary>
        /// 側面数
        /// </summary>
        /// <remarks>3以上</remarks>
        internal int SideCount { get; set; } = ConeModeler.DefaultSideCount;
        /// <summary>
        /// 半径
        /// </summary>
        internal double Radius { get; set; } = ConeModeler.DefaultRadius;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConeModeler()
            : base()
        {
            // nop
        }

        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            // Indices are written relative to the vertices already in the mesh, so the cone can
            // follow other geometry such as the arrow's shaft.
            int offset = mesh.Positions.Count;

            var center = this.Center;
            var halfLength = this.Length * 0.5;
            var bottomY = -halfLength;
            // Slice angle is 360 degrees converted by UnitConverter and divided by SideCount. With
            // SideCount zero or below, the loop never runs and nothing is appended.
            var radAngle = UnitConverter.DegreeToRadian(360.0) / this.SideCount;
            // Counts the vertices this call has appended so far; offset + count is the index of
            // the next vertex.
            int count = 0;
            var bottomNormal = new Vector3D(0, -1, 0);
            var bottomTextureCoord = new Point(0, 1);

            for (int i = 0; i < this.SideCount; i++)
            {
                #region 立体構成

                var angle0 = i * radAngle;
                // sin0 holds the cosine and cos0 the sine, so X follows cos and Z follows sin. At
                // i = 0 the first rim point lies on +X from the centre.
                var sin0 = Math.Cos(angle0);
                var cos0 = Math.Sin(angle0);
                var angle1 = (i + 1) * radAngle;
                var sin1 = Math.Cos(angle1);
                var cos1 = Math.Sin(angle1);

                var base0 = new Point3D(center.X + this.Radius * sin0, center.Y + bottomY, center.Z + this.Radius * cos0);
                // top0 and top1 are both the apex, kept as separate vertices so each can carry the
                // normal and texture coordinate of its own edge.
                var top0 = new Point3D(center.X, center.Y + halfLength, center.Z);
                var base1 = new Point3D(center.X + this.Radius * sin1, center.Y + bottomY, center.Z + this.Radius * cos1);
                var top1 = new Point3D(center.X, center.Y + halfLength, center.Z);
                mesh.Positions.Add(base0);
                mesh.Positions.Add(top0);
                mesh.Positions.Add(base1);
                mesh.Positions.Add(top1);

                // Normals point straight out from the axis in the XZ plane, and each apex copy
                // shares the normal of its rim vertex.
                var normal0 = new Vector3D(sin0, 0, cos0);
                normal0.Normalize();
                var normal1 = new Vector3D(sin1, 0, cos1);
                normal1.Normalize();
                mesh.Normals.Add(normal0);
                mesh.Normals.Add(normal0);
                mesh.Normals.Add(normal1);
                mesh.Normals.Add(normal1);

                if (this.IsSetTextureCoords)
                {
                    // U runs from i / SideCount to (i + 1) / SideCount around the cone; V is 1 at
                    // the rim and 0 at the apex.
                    var t0 = (double)i / (double)this.SideCount;
                    var t1 = (double)(i + 1) / (double)this.SideCount;
                    mesh.TextureCoordinates.Add(new Point(t0, 1));
                    mesh.TextureCoordinates.Add(new Point(t0, 0));
                    mesh.TextureCoordinates.Add(new Point(t1, 1));
                    mesh.TextureCoordinates.Add(new Point(t1, 0));
                }

                mesh.TriangleIndices.Add(offset + count);
                mesh.TriangleIndices.Add(offset + count + 1);
                mesh.TriangleIndices.Add(offset + count + 2);
                mesh.TriangleIndices.Add(offset + count + 3);
                mesh.TriangleIndices.Add(offset + count + 2);
                mesh.TriangleIndices.Add(offset + count + 1);

                #endregion

                count += 4;

                #region 蓋

                // Rim points are added again for the cap so they can carry the downward normal
                // instead of the side normals.
                mesh.Positions.Add(base0);
                mesh.Positions.Add(base1);
                mesh.Positions.Add(new Point3D(center.X, center.Y + bottomY, center.Z));
                mesh.Normals.Add(bottomNormal);
                mesh.Normals.Add(bottomNormal);
                mesh.Normals.Add(bottomNormal);
                if (this.IsSetTextureCoords)
                {
                    mesh.TextureCoordinates.Add(bottomTextureCoord);
                    mesh.TextureCoordinates.Add(bottomTextureCoord);
                    mesh.TextureCoordinates.Add(bottomTextureCoord);
                }
                mesh.TriangleIndices.Add(offset + count);
                mesh.TriangleIndices.Add(offset + count + 1);
                mesh.TriangleIndices.Add(offset + count + 2);

                #endregion

                count += 3;
            }
        }
    }
}
