namespace Navi.ViewModels
{
    /// <summary>
    /// リードオンリー用のリミテッド機能が適用された情報を表します。 
    /// </summary>
    public class ReadOnlyLimitedDataInfo : LimitedDataInfoBase
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="ReadOnlyLimitedDataInfo"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ReadOnlyLimitedDataInfo() : base()
        {
        }

        #endregion
    }
}
