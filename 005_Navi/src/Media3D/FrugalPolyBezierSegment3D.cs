using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// 複数のベジェ曲線データを保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// <para>このオブジェクトは<c>System.Windows.Media.PolyBezierSegment</c>ではありません。</para>
    /// </remarks>
    public class FrugalPolyBezierSegment3D : FrugalPathSegment3D
    {
        #region Public Properties

        /// <summary>
        /// 制御点を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">座標</see>のコレクションです。
        /// 初期値は空の<c>Point3DCollection</c>です。
        /// </value>
        public Point3DCollection Points { get; set; } = new Point3DCollection();

        #endregion
    }
}
