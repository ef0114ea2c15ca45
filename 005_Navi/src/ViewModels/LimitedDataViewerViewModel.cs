/*
 * Read-only viewer list: its rows are ReadOnlyLimitedDataInfo, the range is ForBrowse, and only
 * browsable settings produce rows.
 */
namespace Navi.ViewModels
{
    using System.Windows;
    using System.Windows.Controls;

    using LmCore.MarkingData;
    using LmData;
    using Navi.Models;
    using Navi.Utilities;

    /// <summary>
    /// リミテッド機能が適用された情報のビューモデルを表します。
    /// </summary>
    public class LimitedDataViewerViewModel : LimitedDataListBase<ReadOnlyLimitedDataInfo>
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="LimitedDataViewerViewModel"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public LimitedDataViewerViewModel() : base(EditableRangeType.ForBrowse)
        {
        }

        #endregion

        #region 基底クラスのオーバーライド

        /// <summary>
        /// 行の対象の設定かどうかを取得します。
        /// </summary>
        /// <param name="setting">判定対象。</param>
        /// <returns>対象の設定であれば<c>true</c>。それ以外は<c>false</c>。</returns>
        protected override bool IsTargetSetting(EditableSetting setting)
        {
            // 閲覧可能な設定を表示対象とする
            if (setting?.IsBrowsable ?? false)
            {
                return true;
            }

            // A null setting counts as not browsable and is excluded.
            return false;
        }

        #endregion
    }
}
