using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// <see cref="FrugalPathFigure3D"/>や<see cref="Transform3D"/>のデータを保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// <para>このオブジェクトは<c>System.Windows.Media.PathGeometry</c>ではありません。</para>
    /// </remarks>
    public class FrugalPathGeometry3D
    {
        #region Public Properties

        /// <summary>
        /// 図形要素を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="FrugalPathFigure3D"/>のコレクションです。
        /// 初期値は空のコレクションです。
        /// </value>
        public FrugalPathFigure3DCollection Figures { get; set; } = new FrugalPathFigure3DCollection();

        /// <summary>
        /// 図形の変形状態を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Transform3D"/>です。
        /// 初期値は<c>Transform3D.Identity</c>です。
        /// </value>
        public Transform3D Transform { get; set; } = Transform3D.Identity;

        #endregion
    }
}
