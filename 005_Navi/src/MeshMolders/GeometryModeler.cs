/*
 * Base class for the mesh builders in this namespace. BuildMesh creates an empty MeshGeometry3D,
 * wraps it, and lets the subclass fill it through the abstract AppendMesh, so each subclass only
 * writes positions, normals, texture coordinates and triangle indices into the wrapper it is
 * given. A builder can also call another builder's AppendMesh on the same wrapper, which is how
 * composite shapes end up in one mesh. RotatePoint keeps one rotation and one transform per
 * instance and rewrites both on each call, so its result depends only on its arguments, not on
 * earlier calls.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// 幾何的なMeshを生成するためのクラスです。
    /// </summary>
    public abstract class GeometryModeler
    {
        #region Public Propertiies

        /// <summary>
        /// 中心点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">三次元座標</see>です。
        /// 初期値は原点です。
        /// </value>
        internal Point3D Center { get; set; } = new Point3D(0, 0, 0);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// <see cref="GeometryModeler"/>クラスのインスタンスを初期化します。
        /// </summary>
        protected GeometryModeler() { }

        #endregion

        #region Protected Properties

        /// <summary>
        /// テクスチャー座標の生成の有無を表す値を取得、または設定します。
        /// </summary>
        /// <value>
        /// 生成有りの場合は<c>true</c>、それ以外の場合は<c>false</c>です。
        /// 初期値は<c>false</c>です。
        /// </value>
        internal bool IsSetTextureCoords { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// 設定した各プロパティを基にした<see cref="Geometry3D"/>を構築します。
        /// </summary>
        /// <returns>構築した<see cref="Geometry3D">メッシュデータ</see>を返します。</returns>
        internal Geometry3D BuildMesh()
        {
            var mesh = new MeshGeometry3D();
            // The wrapper is disposed when the using block ends, before the mesh is returned, so
            // AppendMesh must finish all of its writes inside this call.
            using (var wrappedMesh = new WrappedMeshGeometry3D(mesh))
            {
                this.AppendMesh(wrappedMesh);
            }

            return mesh;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// 指定した座標を3次元的に回転させます。
        /// </summary>
        /// <param name="point">回転中心から回転させたい座標。</param>
        /// <param name="axis">回転させる軸。</param>
        /// <param name="angle">回転させる軸周りの角度。</param>
        /// <param name="center">回転中心の座標。</param>
        /// <returns>指定した角度で回転した座標を返します。</returns>
        protected Point3D RotatePoint(Point3D point, Vector3D axis, double angle, Point3D center)
        {
            // Angle is in degrees, as AxisAngleRotation3D expects, so RotatePoint(p, (1,0,0), 90,
            // c) turns a point at c + (0,1,0) into c + (0,0,1). The first call allocates the
            // rotation, and later calls overwrite Axis and Angle on the same object.
            if (this.cachedRotation3d == null)
            {
                this.cachedRotation3d = new AxisAngleRotation3D(axis, angle);
            }
            else
            {
                this.cachedRotation3d.Axis = axis;
                this.cachedRotation3d.Angle = angle;
            }

            if (this.cachedRotateTransform3d == null)
            {
                this.cachedRotateTransform3d = new RotateTransform3D(this.cachedRotation3d, center);
            }
            else
            {
                // Reassigning Rotation and all three center components makes the cached transform
                // match this call's arguments, whatever the previous call used.
                this.cachedRotateTransform3d.Rotation = this.cachedRotation3d;
                this.cachedRotateTransform3d.CenterX = center.X;
                this.cachedRotateTransform3d.CenterY = center.Y;
                this.cachedRotateTransform3d.CenterZ = center.Z;
            }

            return this.cachedRotateTransform3d.Transform(point);
        }

        /// <summary>
        /// 値を入れ替えます。
        /// </summary>
        /// <param name="a">入れ替える対象の値１</param>
        /// <param name="b">入れ替える対象の値２</param>
        protected void Swap(ref int a, ref int b)
        {
            int tmp = a;
            a = b;
            b = tmp;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal abstract void AppendMesh(WrappedMeshGeometry3D mesh);

        #endregion

        #region Private Fields and Properties

        /// <summary>
        /// 内部で使用するキャッシュされた<see cref="AxisAngleRotation3D"/>オブジェクトです。
        /// </summary>
        private AxisAngleRotation3D cachedRotation3d = null;

        /// <summary>
        /// 内部で使用するキャッシュされた<see cref="RotateTransform3D"/>オブジェクトです。
        /// </summary>
        private RotateTransform3D cachedRotateTransform3d = null;

        #endregion
    }
}
