using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// 複数の線分データを保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// <para>このオブジェクトは<c>System.Windows.Media.PolyLineSegment</c>ではありません。</para>
    /// </remarks>
    public class FrugalPolyLineSegment3D : FrugalPathSegment3D
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="FrugalPolyLineSegment3D"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="points">線分の座標のコレクションです。<c>null</c>でも構いません。</param>
        public FrugalPolyLineSegment3D(Point3DCollection points)
        {
            // Points is never null after construction; the public setter can still assign null
            // later.
            Points = points ?? new Point3DCollection();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 座標を取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Point3D">座標</see>のコレクションです。
        /// </value>
        public Point3DCollection Points { get; set; }

        #endregion
    }
}
