/*
 * Property-grid model for an expiry-date auxiliary text: the date source ID, the display digits,
 * the date unit and the alignment. Its LimitDateSettingInfoConverter changes how DisplayDigit is
 * described while Unit is EndOfMonth. RefreshProperties.All on Unit makes the grid ask for
 * descriptors again after Unit changes, which is what lets that change take effect.
 */
using LmCore.Conversion;
using LmCore.MarkingData;
using LmData.Properties;
using System.ComponentModel;
using static LmCore.Utility.FuncCharConverter;

namespace LmCore.Utility
{
    /// <summary>
    /// パラメタシートの有効限界日時付加文字列のパラメータ
    /// </summary>
    [TypeConverter(typeof(LimitDateSettingInfoConverter))]
    public class LimitDateAuxTextInfo : ObservableObject
    {
        #region フィールド

        /// <summary>
        /// Defaults to 0, the current-date entry that LimitDateAuxTextIdConverter adds in both of
        /// its branches.
        /// </summary>
        private int selectedId;
        /// <summary>
        /// The default of 2 lies inside DisplayDigit's declared range of 1 to 9.
        /// </summary>
        private int displayDigit = 2;
        /// <summary>
        /// Starting at Day means DisplayDigit begins with its plain descriptor.
        /// </summary>
        private DateParts unit = DateParts.Day;
        private AlignmentType alignment = AlignmentType.LEFT;
        #endregion
        #region コンストラクタ
        #endregion
        #region パブリックプロパティ

        /// <summary>
        /// ID番号を指定する
        /// <para>0は現在日付。1 - 10は個別入力日付。11 - 30は共通日付入力。31 - 33は直前ロット入力、最終マーキング許容</para>
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_FuncInputDateTime))]
        [TypeConverter(typeof(LimitDateAuxTextIdConverter))]
        [PropertyOrder(0)]
        public int SelectedId
        {
            get { return this.selectedId; }
            set { this.SetPropertyValue<int>(value, ref this.selectedId, nameof(this.SelectedId)); }
        }

        /// <summary>
        /// 表示桁数
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_DisplayDigit))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange(1, 9, ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Resources))]
        [PropertyOrder(1)]
        public int DisplayDigit
        {
            get { return this.displayDigit; }
            set { this.SetPropertyValue<int>(value, ref this.displayDigit, nameof(this.DisplayDigit)); }
        }

        /// <summary>
        /// フォーマット文字を指定する
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDisplayName(nameof(Resources.RES_AuxTextUnit))]
        [PropertyOrder(2)]
        public DateParts Unit
        {
            get { return this.unit; }
            // Setting Unit to or from EndOfMonth switches DisplayDigit's descriptor on the next
            // grid refresh.
            set { this.SetPropertyValue<DateParts>(value, ref this.unit, nameof(this.Unit)); }
        }

        /// <summary>
        /// 揃える方向
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_AuxTextAlignment))]
        [PropertyOrder(3)]
        public AlignmentType Alignment
        {
            get { return this.alignment; }
            set { this.SetPropertyValue<AlignmentType>(value, ref this.alignment, nameof(this.Alignment)); }
        }
        #endregion
        #region パブリックメソッド
        #endregion
    }
}
