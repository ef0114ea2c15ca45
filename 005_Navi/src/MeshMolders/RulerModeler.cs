/*
 * Builds a ruler mesh around Center. An arrow from ArrowModeler forms the body. When IsShowRuler
 * is on and Interval is positive, small crossed cylinders from CylinderModeler are added as tick
 * marks along Y. Tick positions come from CalcTickMarkPositions, which steps outward from 0 in
 * decimal arithmetic and does not include 0 itself. Each tick is appended at its position and its
 * new vertices are then rotated 90 degrees about the tick's own center, once about X and once
 * about Z, giving two crossing bars per position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 定規のメッシュを生成するクラスです。
    /// </summary>
    public class RulerModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="RulerModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public RulerModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// 定規の長さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">定規の長さ</see>[mm]です。
        /// 初期値は<see cref="DefaultLength">定規の長さの既定値</see>です。
        /// </value>
        internal double Length { get; set; } = RulerModeler.DefaultLength;

        /// <summary>
        /// 定規の表示領域を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">表示領域</see>[mm]です。
        /// 初期値は<see cref="DefaultMargin">定規の表示領域の既定値</see>です。
        /// </value>
        internal double Margin { get; set; } = RulerModeler.DefaultMargin;

        /// <summary>
        /// 定規の目盛りの間隔を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">定規の目盛りの間隔</see>[mm]です。
        /// 初期値は<see cref="DefaultInterval">定規の目盛りの間隔の既定値</see>です。
        /// </value>
        internal double Interval { get; set; } = RulerModeler.DefaultInterval;

        /// <summary>
        /// 定規本体の円柱の半径を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">定規本体の円柱の半径</see>[mm]です。
        /// 初期値は<see cref="DefaultRadius">定規本体の円柱の半径の既定値</see>です。
        /// </value>
        internal double Radius { get; set; } = RulerModeler.DefaultRadius;

        /// <summary>
        /// 定規の目盛りの棒の長さを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">定規の目盛りの棒の長さ</see>[mm]です。
        /// 初期値は<see cref="DefaultTickMarkLength">定規の目盛りの棒の長さの既定値</see>です。
        /// </value>
        internal double TickMarkLength { get; set; } = RulerModeler.DefaultTickMarkLength;

        /// <summary>
        /// 定規の目盛りの半径を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Double">定規の目盛りの半径</see>[mm]です。
        /// 初期値は<see cref="DefaultTickMarkRadius">定規の目盛りの半径の既定値</see>です。
        /// </value>
        internal double TickMarkRadius { get; set; } = RulerModeler.DefaultTickMarkRadius;

        /// <summary>
        /// 定規を表示するかどうかを取得、または設定します。
        /// </summary>
        /// <value>
        /// 定規を表示する場合は<c>true</c>、それ以外の場合は<c>false</c>です。
        /// 初期値は<see cref="DefaultIsShowRuler">定規を表示するかどうかの既定値</see>です。
        /// </value>
        internal bool IsShowRuler { get; set; } = RulerModeler.DefaultIsShowRuler;

        #endregion

        #region Internal Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            var center = this.Center;

            // The shaft and head lengths add 1.8 and 0.2 times Margin to Length, 2 × Margin in
            // total, so with the defaults they are 11.8 and 0.2. HeadRadius multiplies Radius by
            // the constant DefaultLength, not by the Length property, so with Radius 0.5 it is 5.
            var arrowModeler = new ArrowModeler
            {
                ShaftLength = Length + Margin * 1.8,
                HeadLength = Margin * 0.2,
                ShaftRadius = Radius,
                HeadRadius = Radius * DefaultLength,
                SideCount = 4,
                Center = center,
                IsSetTextureCoords = false
            };
            // The arrow goes in first, so tick vertices come after it in the mesh.
            arrowModeler.AppendMesh(mesh);

            // 目盛り
            var plotsMarks = this.IsShowRuler && 0 < this.Interval;

            if (plotsMarks)
            {
                // Tick positions are searched between -Length/2 and +Length/2, which is -5 and 5
                // with the defaults.
                var halfH = Length * 0.5;
                var negaHH = -halfH;
                var half = halfH;

                // With the defaults, the positions are -4, -3, -2, -1, 1, 2, 3 and 4. The ends ±5
                // are excluded by the strict comparisons, and 0 is never added.
                var yPositions = CalcTickMarkPositions(negaHH, half, this.Interval);

                // Note: 目盛りの円柱を各位置に置いてから回転させる
                var modeler = new CylinderModeler
                {
                    Length = TickMarkLength,
                    Radius = TickMarkRadius,
                    SideCount = 4,
                    Center = center,
                    IsSetTextureCoords = false
                };

                // Rotating 90 degrees about X turns an offset along +Y from the tick center into
                // +Z, and rotating about Z turns it into -X, so the two bars at each position lie
                // along Z and X.
                var axisX = new Vector3D(1, 0, 0);
                var axisZ = new Vector3D(0, 0, 1);

                foreach (var y in yPositions)
                {
                    // One cylinder modeler is reused for every tick. AppendTickMark sets its
                    // Center before each append, so the value left by the previous tick does not
                    // matter.
                    this.AppendTickMark(mesh, modeler, y, center, axisX);
                    this.AppendTickMark(mesh, modeler, y, center, axisZ);
                }
            }
        }

        #endregion

        #region  Private Methods

        /// <summary>
        /// 目盛りを1本加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        /// <param name="modeler">目盛りの生成に用いる図形</param>
        /// <param name="p">円柱を移動する y 方向の長さ</param>
        /// <param name="center">円柱を移動する前の中心</param>
        /// <param name="axis">円柱を回転させる軸</param>
        private void AppendTickMark(WrappedMeshGeometry3D mesh, CylinderModeler modeler, double p, Point3D center, Vector3D axis)
        {
            // Only vertices added after this index belong to the new tick, so the rotation below
            // leaves the arrow and earlier ticks untouched.
            var firstIndex = mesh.Positions.Count;

            modeler.Center = new Point3D(center.X, center.Y + p, center.Z);
            modeler.AppendMesh(mesh);

            // Only Positions are rewritten; the normals and indices added by the cylinder modeler
            // are kept as written.
            for (int index = firstIndex; index < mesh.Positions.Count; index++)
            {
                // The rotation center is the tick's own center, so the bar turns in place at its y
                // offset instead of swinging around the ruler's center.
                mesh.Positions[index] = this.RotatePoint(mesh.Positions[index], axis, 90, modeler.Center);
            }
        }

        /// <summary>
        /// 定規の目盛りの原点を原点とした位置を計算します。
        /// </summary>
        /// <param name="min">最小値。</param>
        /// <param name="max">最大値。</param>
        /// <param name="interval">値の間隔。</param>
        /// <returns><see cref="IEnumerable{T}">値のコレクション</see>を返します。</returns>
        private IEnumerable<double> CalcTickMarkPositions(double min, double max, double interval)
        {
            // Decimal stepping avoids the rounding drift of repeated double addition, so an
            // Interval such as 0.1 yields exact multiples. The casts throw OverflowException for
            // values outside the decimal range.
            var results = new List<double>();
            decimal dMin = (decimal)min;
            decimal dMax = (decimal)max;
            decimal dInterval = (decimal)interval;

            // マイナス側
            decimal dMinDir = 0.0m;
            // Adds negative multiples of the interval, in descending order, while they stay
            // strictly above min; for min -5 and interval 2 that is -2 and -4.
            while (dMin < dMinDir - dInterval)
            {
                dMinDir -= dInterval;

                results.Add((double)dMinDir);
            }

            // プラス側
            decimal dPlusDir = 0.0m;
            // The positive side mirrors the loop above: multiples must stay strictly below max,
            // giving 2 and 4 for max 5 and interval 2.
            while (dPlusDir + dInterval < dMax)
            {
                dPlusDir += dInterval;

                results.Add((double)dPlusDir);
            }

            // Sorting merges the descending negative run and the ascending positive run into one
            // ascending sequence.
            return results.OrderBy(p => p);
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// 定規を表示するかどうかの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const bool DefaultIsShowRuler = false;

        /// <summary>
        /// 定規の長さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultLength = 10.0;

        /// <summary>
        /// 定規の表示領域の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultMargin = 1.0;

        /// <summary>
        /// 定規の目盛りの間隔の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultInterval = 1.0;

        /// <summary>
        /// 定規本体の円柱の半径の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultRadius = 0.5;

        /// <summary>
        /// 定規の目盛りの棒の長さの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultTickMarkLength = 2.0;

        /// <summary>
        /// 定規の目盛りの半径の既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const double DefaultTickMarkRadius = 0.1;

        #endregion
    }
}
