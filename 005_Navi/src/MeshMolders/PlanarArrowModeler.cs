/*
 * Appends an extruded arrow shape lying in the XY plane and pointing along +X, with thickness
 * Depth centred on Center.Z. AppendMesh picks a builder from ArrowPattern. Each builder works out
 * corner points from Center, Length and Depth and adds faces through the mesh's AddRectangle and
 * AddTriangle helpers. Every front point has a twin Depth behind it, and side faces join each
 * front edge to its twin.
 */
using System;
using System.Windows.Media.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 平面の矢印メッシュ作成機
    /// </summary>
    public class PlanarArrowModeler : GeometryModeler
    {
        /// <summary>
        /// 既定の矢印の長さ
        /// </summary>
        internal const double DefaultLength = 40.0;
        /// <summary>
        /// 既定の矢印の深さ
        /// </summary>
        internal const double DefaultDepth = 10.0;

        /// <summary>
        /// 矢印の長さ
        /// </summary>
        internal double Length { get; set; } = PlanarArrowModeler.DefaultLength;

        /// <summary>
        /// 矢印の深さ
        /// </summary>
        internal double Depth { get; set; } = PlanarArrowModeler.DefaultDepth;

        /// <summary>
        /// 矢印の先端の種類
        /// </summary>
        enum ArrowPattern
        {
            /// <summary>
            /// 既定
            /// </summary>
            Default,
            /// <summary>
            /// 三角
            /// </summary>
            Triangle,
            /// <summary>
            /// 二重線
            /// </summary>
            Double,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PlanarArrowModeler()
            : base()
        {
            // nop
        }

        internal override void AppendMesh(Media3D.WrappedMeshGeometry3D mesh)
        {
            // The switch is on the constant ArrowPattern.Default, so each call builds the default
            // arrow through AppendDefaultArrowMesh.
            switch (ArrowPattern.Default)
            {
                case ArrowPattern.Default:
                    this.AppendDefaultArrowMesh(mesh);
                    break;
                case ArrowPattern.Triangle:
                    this.AppendTriangleArrowMesh(mesh);
                    break;
                case ArrowPattern.Double:
                    this.AppendDoubleArrowMesh(mesh);
                    break;
                default:
                    break;
            }
        }

        private void AppendDefaultArrowMesh(Media3D.WrappedMeshGeometry3D mesh)
        {
            Point3D center = this.Center;

            // halfLength and halfWidth both equal Length / 2. w is the shaft's height, a quarter
            // of Length, and the head is three times as tall. With the defaults 40 and 10 this
            // gives halfLength 20, w 10, halfW 5 and halfDepth 5.
            double halfLength = this.Length / 2.0;
            double halfWidth = this.Length / 2.0;
            double w = this.Length / 4.0;
            double halfW = w / 2.0;
            double depth = this.Depth;
            double halfDepth = depth / 2.0;

            // The shaft's front face runs from Center.X - halfLength to Center.X, within ±halfW of
            // Center.Y, at Center.Z + halfDepth. With defaults its corners are (-20, 5) and (0,
            // -5) relative to Center.
            var p000 = new Point3D(center.X - halfLength, center.Y + halfW, center.Z + halfDepth);
            var p100 = new Point3D(p000.X + halfLength, p000.Y, p000.Z);
            var p110 = new Point3D(p000.X + halfLength, p000.Y - w, p000.Z);
            var p010 = new Point3D(p000.X, p000.Y - w, p000.Z);
            mesh.AddRectangle(p000, p010, p110, p100, true);

            // These back twins lie Depth behind the front face and are used for the shaft's end,
            // back, top and bottom faces.
            var p001 = new Point3D(p000.X, p000.Y, p000.Z - depth);
            var p011 = new Point3D(p010.X, p010.Y, p010.Z - depth);
            mesh.AddRectangle(p000, p001, p011, p010, true);

            var p101 = new Point3D(p100.X, p100.Y, p100.Z - depth);
            var p111 = new Point3D(p110.X, p110.Y, p110.Z - depth);
            mesh.AddRectangle(p001, p101, p111, p011, true);

            mesh.AddRectangle(p001, p000, p100, p101, true);
            mesh.AddRectangle(p010, p011, p111, p110, true);

            // p120 and p130 extend the shaft's right end up and down by w to form the head's base
            // edge; with defaults they sit at Y +15 and -15.
            var p120 = new Point3D(p100.X, p100.Y + w, p100.Z);
            var p121 = new Point3D(p120.X, p120.Y, p120.Z - depth);
            mesh.AddRectangle(p100, p120, p121, p101, true);

            var p130 = new Point3D(p110.X, p110.Y - w, p110.Z);
            var p131 = new Point3D(p130.X, p130.Y, p130.Z - depth);
            mesh.AddRectangle(p110, p111, p131, p130, true);

            // p200 is the tip, at Center.X + halfWidth on the centre line. With defaults the arrow
            // spans X -20 to 20 and Y -15 to 15.
            var p200 = new Point3D(center.X + halfWidth, center.Y, center.Z + halfDepth);
            var p201 = new Point3D(p200.X, p200.Y, p200.Z - depth);
            mesh.AddRectangle(p120, p200, p201, p121, true);
            mesh.AddRectangle(p131, p201, p200, p130, true);

            // The head's front and back triangles list their points in opposite orders, so they
            // face opposite ways.
            mesh.AddTriangle(p120, p130, p200, false);
            mesh.AddTriangle(p121, p201, p131, false);
        }

        private void AppendTriangleArrowMesh(Media3D.WrappedMeshGeometry3D mesh)
        {
            Point3D center = this.Center;

            // Builds a triangle whose base edge is at Center.X - halfLength, spanning Y
            // ±halfLength, with its tip at Center.X + halfLength. With the defaults this gives a
            // 40 × 40 footprint.
            double halfLength = this.Length / 2.0;
            double depth = this.Depth;
            double halfDepth = depth / 2.0;

            #region 色面

            var p00 = new Point3D(center.X - halfLength, center.Y + halfLength, center.Z + halfDepth);
            var p01 = new Point3D(center.X - halfLength, center.Y - halfLength, p00.Z);
            var p10 = new Point3D(center.X + halfLength, center.Y, p00.Z);
            // p10_d is the back twin of p00, p01_d the back twin of p01, and p10_d_ the back twin
            // of p10.
            var p10_d = new Point3D(p00.X, p00.Y, p00.Z - depth);
            var p01_d = new Point3D(p01.X, p01.Y, p10_d.Z);
            var p10_d_ = new Point3D(p10.X, p10.Y, p10_d.Z);
            // These three rectangles close the base edge and the two slanted edges between the
            // front and back planes.
            mesh.AddRectangle(p00, p10_d, p01_d, p01, true);
            mesh.AddRectangle(p00, p10, p10_d_, p10_d, true);
            mesh.AddRectangle(p10, p01, p01_d, p10_d_, true);

            #endregion

            #region 裏面

            // The back triangle lists its points in reverse order, so it faces away from the front
            // one.
            mesh.AddTriangle(p00, p01, p10, false);
            mesh.AddTriangle(p10_d, p10_d_, p01_d, false);

            #endregion
        }

        private void AppendDoubleArrowMesh(Media3D.WrappedMeshGeometry3D mesh)
        {
            /* 二重線の矢印 */

            Point3D center = this.Center;

            // Builds two chevron bands, each a quarter of Length wide in X. With Length 40, the
            // left chevron runs through (-20, 20), (-10, 20), tip (0, 0), inner corner (-10, 0),
            // (-10, -20) and (-20, -20), relative to Center.
            double halfLength = this.Length / 2.0;
            double quarterLength = this.Length / 4.0;
            double depth = this.Depth;
            double halfDepth = depth / 2.0;

            #region 頂点追加(z=0)

            var p00 = new Point3D(center.X - halfLength, center.Y + halfLength, center.Z + halfDepth);
            var p10 = new Point3D(center.X - quarterLength, center.Y + halfLength, p00.Z);
            var p20 = new Point3D(center.X, center.Y, p00.Z);
            var p30 = new Point3D(center.X - quarterLength, center.Y, p00.Z);
            var p40 = new Point3D(center.X - quarterLength, center.Y - halfLength, p00.Z);
            var p50 = new Point3D(center.X - halfLength, center.Y - halfLength, p00.Z);

            #endregion

            #region 頂点追加(z=-depth)

            var p01 = new Point3D(p00.X, p00.Y, p00.Z - depth);
            var p11 = new Point3D(p10.X, p10.Y, p01.Z);
            var p21 = new Point3D(p20.X, p20.Y, p01.Z);
            var p31 = new Point3D(p30.X, p30.Y, p01.Z);
            var p41 = new Point3D(p40.X, p40.Y, p01.Z);
            var p51 = new Point3D(p50.X, p50.Y, p01.Z);

            #endregion

            #region 色面(z=0)

            // Each chevron face is split into an upper and a lower quadrilateral that meet on the
            // segment from p30 to p20.
            mesh.AddRectangle(p00, p30, p20, p10, true);
            mesh.AddRectangle(p30, p50, p40, p20, true);

            #endregion

            #region 色面(z=-depth)

            mesh.AddRectangle(p01, p11, p21, p31, true);
            mesh.AddRectangle(p31, p21, p41, p51, true);

            #endregion

            #region 色面(x-y)

            // Six side faces, one per outline edge: the top end, the two inner edges, the bottom
            // end and the two outer edges.
            mesh.AddRectangle(p00, p10, p11, p01, true);
            mesh.AddRectangle(p00, p01, p31, p30, true);
            mesh.AddRectangle(p30, p31, p51, p50, true);
            mesh.AddRectangle(p40, p50, p51, p41, true);
            mesh.AddRectangle(p10, p20, p21, p11, true);
            mesh.AddRectangle(p20, p40, p41, p21, true);

            #endregion

            #region 頂点追加(z=0)(右矢印)

            // The second chevron is the first shifted by halfLength in +X. With defaults its tip
            // is at (20, 0), leaving a gap between the first tip (0, 0) and its inner corner (10,
            // 0).
            var p00_r = new Point3D(p00.X + halfLength, p00.Y, p00.Z);
            var p10_r = new Point3D(p10.X + halfLength, p10.Y, p00.Z);
            var p20_r = new Point3D(p20.X + halfLength, p20.Y, p00.Z);
            var p30_r = new Point3D(p30.X + halfLength, p30.Y, p00.Z);
            var p40_r = new Point3D(p40.X + halfLength, p40.Y, p00.Z);
            var p50_r = new Point3D(p50.X + halfLength, p50.Y, p00.Z);

            #endregion

            #region 頂点追加(z=-depth)(右矢印)

            var p01_r = new Point3D(p00_r.X, p00_r.Y, p00_r.Z - depth);
            var p11_r = new Point3D(p10_r.X, p10_r.Y, p01.Z);
            var p21_r = new Point3D(p20_r.X, p20_r.Y, p01.Z);
            var p31_r = new Point3D(p30_r.X, p30_r.Y, p01.Z);
            var p41_r = new Point3D(p40_r.X, p40_r.Y, p01.Z);
            var p51_r = new Point3D(p50_r.X, p50_r.Y, p01.Z);

            #endregion

            #region 色面(z=0)(右矢印)

            mesh.AddRectangle(p00_r, p30_r, p20_r, p10_r, true);
            mesh.AddRectangle(p30_r, p50_r, p40_r, p20_r, true);

            #endregion

            #region 色面(z=-depth)(右矢印)

            mesh.AddRectangle(p01_r, p11_r, p21_r, p31_r, true);
            mesh.AddRectangle(p31_r, p21_r, p41_r, p51_r, true);

            #endregion

            #region 色面(x-y)(右矢印)

            mesh.AddRectangle(p00_r, p10_r, p11_r, p01_r, true);
            mesh.AddRectangle(p00_r, p01_r, p31_r, p30_r, true);
            mesh.AddRectangle(p30_r, p31_r, p51_r, p50_r, true);
            mesh.AddRectangle(p40_r, p50_r, p51_r, p41_r, true);
            mesh.AddRectangle(p10_r, p20_r, p21_r, p11_r, true);
            mesh.AddRectangle(p20_r, p40_r, p41_r, p21_r, true);

            #endregion
        }
    }
}
