/*
 * Property-grid model holding one marking condition, a FuncCharConverter.MarkingConditionType
 * value. The property has no custom converter, so the grid edits it as an ordinary enum, and
 * PropertyOrder(0) places it first.
 */
using LmCore.Conversion;
using LmCore.MarkingData;
using LmData.Properties;
using System.ComponentModel;
using static LmCore.Utility.FuncCharConverter;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキング条件変換付加文字列のパラメータ
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class MarkConditionAuxTextInfo : ObservableObject
    {
        #region フィールド

        /// <summary>
        /// Starts at the enum's zero value.
        /// </summary>
        private FuncCharConverter.MarkingConditionType condition;

        #endregion
        #region コンストラクタ
        #endregion
        #region パブリックプロパティ

        /// <summary>
        /// パラメタシートのマーキング条件
        /// <para>指定可能値：DataStore.csのFCH_MARKING_CONDITION_MAXを参照</para>
        /// </summary>
        [LocalizedDisplayName(nameof(Resources.RES_FuncInputMarkingCondition))]
        [PropertyOrder(0)]
        public FuncCharConverter.MarkingConditionType Condition
        {
            get { return this.condition; }
            set { this.SetPropertyValue<FuncCharConverter.MarkingConditionType>(value, ref this.condition, nameof(this.Condition)); }
        }
        #endregion
        #region パブリックメソッド
        #endregion
    }
}
