using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// <see cref="FrugalPathSegment3D"/>を含んだ図形を保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// <para>このオブジェクトは<c>System.Windows.Media.PathFigure</c>ではありません。</para>
    /// </remarks>
    public class FrugalPathFigure3D
    {
        #region Public Properties

        /// <summary>
        /// 線分の始点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">座標</see>です。
        /// 初期値は<c>new Point3D(0, 0, 0)</c>です。
        /// </value>
        public Point3D StartPoint { get; set; } = new Point3D(0, 0, 0);

        /// <summary>
        /// 線分を保持した<see cref="FrugalPathSegment3DCollection"/>を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="FrugalPathSegment3D"/>のコレクションです。
        /// 初期値は空のコレクションです。
        /// </value>
        public FrugalPathSegment3DCollection Segments { get; set; } = new FrugalPathSegment3DCollection();

        #endregion
    }
}
