/*
 * Property-grid model holding only the lot ID of a lot auxiliary text, chosen through
 * LotAuxTextIdConverter and stored via ObservableObject.SetPropertyValue.
 */
using LmCore.Conversion;
using LmCore.MarkingData;
using LmData.Properties;
using System.ComponentModel;
using static LmCore.Utility.FuncCharConverter;

namespace LmCore.Utility
{
    /// <summary>
    /// パラメタシートのロット付加文字列のパラメータ
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LotAuxTextInfo : ObservableObject
    {
        #region フィールド

        /// <summary>
        /// Defaults to 0 until an ID is chosen from the dropdown.
        /// </summary>
        private int selectedId;

        #endregion
        #region コンストラクタ
        #endregion
        #region パブリックプロパティ

        /// <summary>
        /// ID番号を指定する
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_FuncInputLot))]
        [TypeConverter(typeof(LotAuxTextIdConverter))]
        [PropertyOrder(0)]
        public int SelectedId
        {
            get { return this.selectedId; }
            set { this.SetPropertyValue<int>(value, ref this.selectedId, nameof(this.SelectedId)); }
        }
        #endregion
        #region パブリックメソッド
        #endregion
    }
}
