/*
 * Appends a latitude-longitude sphere around Center with Z as the polar axis. It first builds a
 * grid of (DividePhiCount + 1) × (DivideThetaCount + 1) vertices with normals and optional texture
 * coordinates. It then adds two triangles per grid cell, skipping those that would collapse at a
 * pole. With IsHemispheric, phi covers only π/2 to π, giving the half at and below Center.Z, and
 * both the normals and the triangle winding are reversed so the surface faces inward.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 球のMeshを生成するクラスです。
    /// </summary>
    public class SphereModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="SphereModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public SphereModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// 半径を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">半径</see>[mm]です。
        /// 初期値は<see cref="DefaultRadius">半径の既定値</see>です。
        /// </value>
        internal double Radius { get; set; } = SphereModeler.DefaultRadius;

        /// <summary>
        /// φ角の分割数を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Int32">φ角の分割数</see>です。
        /// 初期値は<see cref="DefaultDividePhiCount">φ角の分割数の既定値</see>です。
        /// </value>
        internal int DividePhiCount { get; set; } = SphereModeler.DefaultDividePhiCount;

        /// <summary>
        /// θ角の分割数を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Int32">θ角の分割数</see>です。
        /// 初期値は<see cref="DefaultDivideThetaCount">θ角の分割数の既定値</see>です。
        /// </value>
        internal int DivideThetaCount { get; set; } = SphereModeler.DefaultDivideThetaCount;

        /// <summary>
        /// 半球にするかどうかを取得、または設定します。
        /// </summary>
        /// <value>
        /// 半球にする場合は<c>true</c>、それ以外の場合は<c>false</c>です。
        /// 初期値は<see cref="DefaultIsHemispheric">半球にするかどうかの既定値</see>です。
        /// </value>
        internal bool IsHemispheric { get; set; } = SphereModeler.DefaultIsHemispheric;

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

            // With the defaults, 2 and 3, phiStep is π/2 and thetaStep is 2π/3, giving 3 rows of 4
            // vertices.
            var phiStep = Math.PI / this.DividePhiCount;
            var thetaStep = (2 * Math.PI) / this.DivideThetaCount;

            double startPhi = 0;
            if (this.IsHemispheric)
            {
                // Halving the step keeps DividePhiCount rows of cells while covering only a
                // quarter turn, from the equator at π/2 to the pole at π.
                phiStep *= 0.5;
                startPhi = Math.PI * 0.5;
            }

            for (int phiIndex = 0; phiIndex <= this.DividePhiCount; phiIndex++)
            {
                var phi = (phiIndex * phiStep) + startPhi;
                var cosPhi = Math.Cos(phi);
                var sinPhi = Math.Sin(phi);

                // Each row includes both theta 0 and 2π, so the seam vertex is duplicated and
                // texture u can reach 1 without wrapping.
                for (int thetaIndex = 0; thetaIndex <= this.DivideThetaCount; thetaIndex++)
                {
                    var theta = thetaIndex * thetaStep;
                    var cosTheta = Math.Cos(theta) * sinPhi;
                    var sinTheta = Math.Sin(theta) * sinPhi;

                    // At phi 0 or π, sinPhi is 0, so every vertex in that row lands on the same
                    // pole point.
                    var pnt = new Point3D(center.X + this.Radius * cosTheta, center.Y + this.Radius * sinTheta, center.Z + this.Radius * cosPhi);
                    mesh.Positions.Add(pnt);

                    var normal = new Vector3D(cosTheta, sinTheta, cosPhi);
                    if (this.IsHemispheric)
                    {
                        // Negating before normalizing makes the normal point toward the center.
                        normal.Negate();
                    }

                    normal.Normalize();

                    mesh.Normals.Add(normal);

                    if (this.IsSetTextureCoords)
                    {
                        // u is theta over 2π and v is phi over π, so a hemisphere only uses v from
                        // 0.5 to 1.
                        var texturePnt = new Point(
                        theta / (2.0 * Math.PI),
                        phi / (1.0 * Math.PI));

                        mesh.TextureCoordinates.Add(texturePnt);
                    }
                }
            }

            // Vertices are stored row by row, so the vertex below cIndex is cIndex +
            // nextIndexOffset.
            var nextIndexOffset = this.DivideThetaCount + 1;

            for (int phiIndex = 0; phiIndex < this.DividePhiCount; phiIndex++)
            {
                for (int thetaIndex = 0; thetaIndex < this.DivideThetaCount; thetaIndex++)
                {
                    var cIndex = thetaIndex + (phiIndex * nextIndexOffset);

                    // On a full sphere the first row is the north pole, so the triangle that
                    // touches it along its upper edge would be degenerate and is skipped. A
                    // hemisphere's first row is the equator, so it keeps that triangle.
                    if ((0 < phiIndex) || (this.IsHemispheric && phiIndex == 0))
                    {
                        var i0 = cIndex;
                        var i1 = cIndex + 1 + nextIndexOffset;
                        var i2 = cIndex + 1;

                        if (this.IsHemispheric)
                        {
                            // Swapping two indices reverses the winding to match the negated
                            // normals.
                            this.Swap(ref i1, ref i2);
                        }

                        mesh.TriangleIndices.Add(firstIndex + i0);
                        mesh.TriangleIndices.Add(firstIndex + i1);
                        mesh.TriangleIndices.Add(firstIndex + i2);
                    }

                    // In both modes the last row of cells touches the pole at phi π, so its second
                    // triangle is skipped. With the defaults this gives 3 triangles per row, 6 in
                    // all.
                    if (phiIndex < this.DividePhiCount - 1)
                    {
                        var i0 = cIndex + 1 + nextIndexOffset;
                        var i1 = cIndex;
                        var i2 = cIndex + nextIndexOffset;

                        if (this.IsHemispheric)
                        {
                            this.Swap(ref i1, ref i2);
                        }

                        mesh.TriangleIndices.Add(firstIndex + i0);
                        mesh.TriangleIndices.Add(firstIndex + i1);
                        mesh.TriangleIndices.Add(firstIndex + i2);
                    }
                }
            }
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// 半径の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultRadius = 0.5;

        /// <summary>
        /// φ角の分割数の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const int DefaultDividePhiCount = 2;

        /// <summary>
        /// θ角の分割数の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const int DefaultDivideThetaCount = 3;

        /// <summary>
        /// 半球にするかどうかの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const bool DefaultIsHemispheric = false;

        #endregion
    }
}
