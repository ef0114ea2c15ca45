/*
 * Property-grid model for a serial-data auxiliary text: where the serial data goes, chosen through
 * SerialDataAuxTextIdConverter over SerialDataLocationType, and how many digits to show. It is
 * tied to the FLK_SERIALDATA limit key, and both setters go through
 * ObservableObject.SetPropertyValue.
 */
using LmCore.Conversion;
using LmCore.MarkingData;
using LmData.Properties;
using System.ComponentModel;
using static LmCore.Utility.FuncCharConverter;

namespace LmCore.Utility
{
    /// <summary>
    /// パラメタシートのシリアルデータ文字列のパラメータ
    /// </summary>
    [TargetFunctionLimits(FunctionLimitKeys.FLK_SERIALDATA)] // 上記機能制限が有効でなければ付加文字列種別からは除外する
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class SerialDataTextInfo : ObservableObject
    {
        #region フィールド

        private int selectedId;
        /// <summary>
        /// The default of 1 lies inside DisplayDigit's 0 to 99 range, which, unlike the other
        /// auxiliary texts here, admits 0.
        /// </summary>
        private int displayDigit = 1;
        #endregion
        #region コンストラクタ
        #endregion
        #region パブリックプロパティ

        /// <summary>
        /// シリアルデータを付加する場所
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_SerialData))]
        [TypeConverter(typeof(SerialDataAuxTextIdConverter))]
        [PropertyOrder(1)]
        public int SelectedId
        {
            // Its PropertyOrder is 1 rather than 0, which still places it before DisplayDigit at
            // 2.
            get { return this.selectedId; }
            set { this.SetPropertyValue<int>(value, ref this.selectedId, nameof(this.SelectedId)); }
        }

        /// <summary>
        /// 表示桁数
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_DisplayDigit))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange(0, 99, ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Resources))]
        [PropertyOrder(2)]
        public int DisplayDigit
        {
            get { return this.displayDigit; }
            set { this.SetPropertyValue<int>(value, ref this.displayDigit, nameof(this.DisplayDigit)); }
        }
        #endregion
        #region パブリックメソッド
        #endregion

    }
}
