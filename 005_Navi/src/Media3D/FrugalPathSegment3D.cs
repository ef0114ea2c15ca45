namespace Navi.Media3D
{
    /// <summary>
    /// 線分データを保持するための抽象クラスです。
    /// </summary>
    /// <remarks>
    /// <para>このオブジェクトは<c>System.Windows.Media.PathSegment</c>ではありません。</para>
    /// </remarks>
    public abstract class FrugalPathSegment3D
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="FrugalPathSegment3D"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected FrugalPathSegment3D() { }

        #endregion

        #region Public Properties

        /// <summary>
        /// 結合部を滑らかにすることを示す値を取得、または設定します。
        /// </summary>
        /// <value>
        /// 結合部を滑らかにする場合は<c>true</c>、それ以外の場合は<c>false</c>です。
        /// 初期値は<c>false</c>です。
        /// </value>
        public bool IsSmoothJoin { get; set; }

        /// <summary>
        /// 線分を表示することを示す値を取得、または設定します。
        /// </summary>
        /// <value>
        /// 線分を表示する場合は<c>true</c>、それ以外の場合は<c>false</c>です。
        /// 初期値は<c>true</c>です。
        /// </value>
        public bool IsStroked { get; set; } = true;

        #endregion
    }
}
