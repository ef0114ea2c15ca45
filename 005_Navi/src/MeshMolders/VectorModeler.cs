/*
 * Turns the path data into thick line rectangles. The figures are flattened into a point list, and
 * the points are read in consecutive pairs. Each pair becomes one segment drawn by a LineModeler
 * whose ends are extended by half the thickness.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using LmCore.Utility;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 複雑な図形のMeshを生成するクラスです。
    /// </summary>
    public class VectorModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="VectorModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public VectorModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Meshを生成するデータを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="FrugalPathGeometry3D">Vectorデータ</see>です。
        /// 初期値は<c>null</c>です。
        /// </value>
        internal FrugalPathGeometry3D Data { get; set; } = null;

        /// <summary>
        /// 線分データの太さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">線分データの太さ</see>[mm]です。
        /// 初期値は<see cref="DefaultThickness">線分データの太さの既定値</see>です。
        /// </value>
        internal double Thickness { get; set; } = VectorModeler.DefaultThickness;

        #endregion

        #region Internal Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            // A null Data, a null Figures or an empty Figures collection appends nothing.
            if ((this.Data?.Figures?.Count ?? 0) == 0)
            {
                return;
            }

            // One modeler is reused, and StartPoint and EndPoint are overwritten before every
            // append.
            var modeler = new LineModeler
            {
                IsRoundLineCap = true,
                Thickness = this.Thickness
            };

            var pointsBuffer = PathGeometryFlattener.GetInstance().FlattenPoints(this.Data);

            var stride = 2;
            // Pairs do not overlap: points a, b, c, d, e give the segments a-b and c-d.
            var blocks = pointsBuffer.Chunk(stride);

            foreach (var item in blocks)
            {
                var points = item.ToArray();

                // Any group that does not hold exactly two points, such as a trailing single
                // point, is skipped.
                if (stride == points.Length)
                {
                    modeler.StartPoint = points[0];
                    modeler.EndPoint = points[1];
                    modeler.AppendMesh(mesh);
                }
            }
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// 線分データの太さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultThickness = 0.1;

        #endregion
    }
}
