/*
 * Builds an arrow pointing along +Y by appending two child meshes into one WrappedMeshGeometry3D:
 * first a CylinderModeler shaft, then a ConeModeler head. Both children take this modeler's
 * SideCount, the X and Z of Center, and IsSetTextureCoords. Their Y centres are offset so that the
 * shaft's top meets the head's base and the whole arrow is centred on Center.
 */
using System.Media;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 矢印のメッシュ作成機
    /// </summary>
    public class ArrowModeler : GeometryModeler
    {
        /// <summary>
        /// 既定の軸の長さ
        /// </summary>
        internal const double DefaultShaftLength = 0.8;
        /// <summary>
        /// 既定の頭部の長さ
        /// </summary>
        internal const double DefaultHeadLength = 0.2;
        /// <summary>
        /// 既定の軸の半径
        /// </summary>
        internal const double DefaultShaftRadius = 0.1;
        /// <summary>
        /// 既定の頭部の半径
        /// </summary>
        internal const double DefaultHeadRadius = 0.2;
        /// <summary>
        /// 既定の側面数
        /// </summary>
        internal const int DefaultSideCount = 4;

        /// <summary>
        /// 軸の長さ
        /// </summary>
        internal double ShaftLength { get; set; } = ArrowModeler.DefaultShaftLength;
        /// <summary>
        /// 頭部の長さ
        /// </summary>
        internal double HeadLength { get; set; } = ArrowModeler.DefaultHeadLength;
        /// <summary>
        /// 軸の半径
        /// </summary>
        internal double ShaftRadius { get; set; } = ArrowModeler.DefaultShaftRadius;
        /// <summary>
        /// 頭部の半径
        /// </summary>
        internal double HeadRadius { get; set; } = ArrowModeler.DefaultHeadRadius;
        /// <summary>
        /// 側面数
        /// </summary>
        /// <remarks>3以上</remarks>
        internal int SideCount { get; set; } = ArrowModeler.DefaultSideCount;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ArrowModeler()
            : base()
        {
            // nop
        }

        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            var center = this.Center;

            // The shaft moves down by half the head length, so its top lands at Center.Y +
            // (ShaftLength - HeadLength) / 2. With the defaults 0.8 and 0.2 it is centred at -0.1
            // and spans -0.5 to 0.3.
            var shaftY = -this.HeadLength * 0.5;
            var shaft = new CylinderModeler()
            {
                Length = this.ShaftLength,
                Radius = this.ShaftRadius,
                SideCount = this.SideCount,
                Center = new Point3D(center.X, center.Y + shaftY, center.Z),
                IsSetTextureCoords = this.IsSetTextureCoords
            };
            shaft.AppendMesh(mesh);

            // The head is centred half a shaft length above Center, so its base meets the shaft
            // top. With the defaults it spans 0.3 to 0.5.
            var headY = this.ShaftLength * 0.5;
            var head = new ConeModeler()
            {
                Length = this.HeadLength,
                Radius = this.HeadRadius,
                SideCount = this.SideCount,
                Center = new Point3D(center.X, center.Y + headY, center.Z),
                IsSetTextureCoords = this.IsSetTextureCoords,
            };
            // Each child reads mesh.Positions.Count as its own index offset, so the head's indices
            // start after the shaft's vertices.
            head.AppendMesh(mesh);
        }
    }
}
