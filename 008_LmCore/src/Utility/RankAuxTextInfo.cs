/*
 * Property-grid model for a parallel-input rank auxiliary text. SelectedId is picked from the
 * ranks that RankAuxTextIdConverter reads from the hardware interface. ParallelInputType travels
 * with the object but is hidden from the grid by Browsable(false). TargetFunctionLimits ties the
 * type to the ParallelInputValidity limit key.
 */
using LmCore.Conversion;
using LmCore.MarkingData;
using LmData.Properties;
using System.ComponentModel;
using static LmCore.Utility.FuncCharConverter;

namespace LmCore.Utility
{
    /// <summary>
    /// パラレルI/O階層化付加文字列のパラメータ
    /// </summary>
    [TargetFunctionLimits(FunctionLimitKeys.ParallelInputValidity)] // 上記機能制限が有効でなければ付加文字列種別からは除外する
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class RankAuxTextInfo : ObservableObject
    {
        #region フィールド

        /// <summary>
        /// Defaults to 0. If 0 lies outside the hardware's rank range, it appears as a bare number.
        /// </summary>
        private int selectedId;
        private ParallelInputType parallelInputType;
        #endregion
        #region コンストラクタ
        #endregion
        #region パブリックプロパティ

        /// <summary>
        /// ID番号を指定する
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_Rank))]
        [TypeConverter(typeof(RankAuxTextIdConverter))]
        [PropertyOrder(0)]
        public int SelectedId
        {
            get { return this.selectedId; }
            set { this.SetPropertyValue<int>(value, ref this.selectedId, nameof(this.SelectedId)); }
        }

        /// <summary>
        /// パラレルI/O入力種
        /// <para>プロパティシートからは非表示でPrinter側だけで必要</para>
        /// </summary>
        [Browsable(false)]
        public ParallelInputType ParallelInputType
        {
            get { return this.parallelInputType; }
            set { this.SetPropertyValue<ParallelInputType>(value, ref this.parallelInputType, nameof(this.ParallelInputType)); }
        }
        #endregion
        #region パブリックメソッド
        #endregion

    }
}
