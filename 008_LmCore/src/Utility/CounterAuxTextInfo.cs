/*
 * Property-grid model for a counter auxiliary text: the counter ID, the number of digits, the
 * radix, the offset and the alignment. Every setter goes through
 * ObservableObject.SetPropertyValue. SortedPropertyConverter and the PropertyOrder values fix the
 * display order, and each property's attributes choose its label, converter and declared range.
 */
using LmCore.Conversion;
using LmCore.MarkingData;
using LmData.Properties;
using System.ComponentModel;
using static LmCore.Utility.FuncCharConverter;

namespace LmCore.Utility
{
    /// <summary>
    /// パラメタシートのカウンタ付加文字列のパラメータ
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class CounterAuxTextInfo : ObservableObject
    {
        #region フィールド

        /// <summary>
        /// Defaults to 0. An ID outside the converter's range is shown through the base converter
        /// as a bare number.
        /// </summary>
        private int selectedId;
        /// <summary>
        /// The default offset of 0 lies inside the 0 to 9 range declared on Offset.
        /// </summary>
        private int offset;
        /// <summary>
        /// The default of 6 lies inside the 1 to 9 range declared on DisplayDigit.
        /// </summary>
        private int displayDigit = 6;
        /// <summary>
        /// Starts from FunctionCounterSetting.RADIX_DEFAULT and is shown through
        /// RadixFormatConverter.
        /// </summary>
        private int radix = FunctionCounterSetting.RADIX_DEFAULT;
        /// <summary>
        /// Alignment declares no converter, so the grid edits it as an ordinary enum.
        /// </summary>
        private AlignmentType alignment = AlignmentType.LEFT;

        #endregion
        #region コンストラクタ
        #endregion
        #region パブリックプロパティ

        /// <summary>
        /// ID番号を指定する
        /// <para>個別カウンタは1 - 30</para>
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_FuncInputCounter))]
        [TypeConverter(typeof(CounterAuxTextIdConverter))]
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
            // ShiftableRange declares 1 to 9, with resource message E2018 for values outside it.
            set { this.SetPropertyValue<int>(value, ref this.displayDigit, nameof(this.DisplayDigit)); }
        }

        /// <summary>
        /// 基数
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_AuxTextRadix))]
        [TypeConverter(typeof(RadixFormatConverter))]
        [PropertyOrder(2)]
        public int Radix
        {
            get { return this.radix; }
            set { this.SetPropertyValue<int>(value, ref this.radix, nameof(this.Radix)); }
        }

        /// <summary>
        ///  オフセット値
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_Offset))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange(0, 9, ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Resources))]
        [PropertyOrder(3)]
        public int Offset
        {
            get { return this.offset; }
            // Offset shares the E2018 message but allows 0, unlike DisplayDigit.
            set { this.SetPropertyValue<int>(value, ref this.offset, nameof(this.Offset)); }
        }

        /// <summary>
        /// 揃える方向
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_AuxTextAlignment))]
        [PropertyOrder(4)]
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
