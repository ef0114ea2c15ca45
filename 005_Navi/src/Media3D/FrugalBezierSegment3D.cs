using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// ベジェ曲線データを保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// <para>このオブジェクトは<c>System.Windows.Media.BezierSegment</c>ではありません。</para>
    /// </remarks>
    public class FrugalBezierSegment3D : FrugalPathSegment3D
    {
        #region Public Properties

        /// <summary>
        /// ベジェ曲線の1つ目の制御点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">座標</see>です。
        /// 初期値は<c>new Point3D(0, 0, 0)</c>です。
        /// </value>
        public Point3D Point1 { get; set; } = new Point3D(0, 0, 0);

        /// <summary>
        /// ベジェ曲線の2つ目の制御点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">座標</see>です。
        /// 初期値は<c>new Point3D(0, 0, 0)</c>です。
        /// </value>
        public Point3D Point2 { get; set; } = new Point3D(0, 0, 0);

        /// <summary>
        /// ベジェ曲線の終点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">座標</see>です。
        /// 初期値は<c>new Point3D(0, 0, 0)</c>です。
        /// </value>
        public Point3D Point3 { get; set; } = new Point3D(0, 0, 0);

        #endregion
    }
}
