using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// 線分データを保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// <para>このオブジェクトは<c>System.Windows.Media.LineSegment</c>ではありません。</para>
    /// </remarks>
    public class FrugalLineSegment3D : FrugalPathSegment3D
    {
        #region Public Properties

        /// <summary>
        /// 線分の終点の座標を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">座標</see>です。
        /// 初期値は<c>new Point3D(0, 0, 0)</c>です。
        /// </value>
        public Point3D Point { get; set; } = new Point3D(0, 0, 0);

        #endregion
    }
}
