/*
 * An editable copy of the marking-energy threshold fields of a LaserBaseSetting, shown in a
 * property grid through ThresholdSettingConverter. The constructor copies the enable mode, maximum
 * and minimum from the setting. SetToLaserSetting writes them back and IsSameToLaserSetting
 * compares them; both consider only the bounds that the enable mode switches on. HasError flags
 * the one inconsistent case: both bounds are active and the maximum is below the minimum.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// エネルギーしきい値設定
    /// </summary>
    [TypeConverter(typeof(ThresholdSettingConverter))]
    public class ThresholdSetting : ObservableObject
    {
        #region プロパティディスプレイオーダー定義

        /// <summary>
        /// These values feed PropertyOrder, so the grid lists the enable mode, the maximum and the
        /// minimum in that order.
        /// </summary>
        enum DisplayOrder
        {
            Enable = 0,
            Max,
            Min,
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="setting">レーザ基本設定</param>
        public ThresholdSetting(LaserBaseSetting setting)
        {
            // With a null setting, the instance keeps its defaults: the enum's zero value and the
            // ThresholdMax and ThresholdMin constants.
            if (setting != null)
            {
                MarkingEnergyThresholdEnable = setting.MarkingEnergyThresholdEnable;
                Max = setting.MarkingEnergyThresholdMax;
                Min = setting.MarkingEnergyThresholdMin;
            }
        }

        #endregion

        #region public プロパティ

        private MarkingEnergyThresholdEnableType _markingEnergyThresholdEnable;
        /// <summary>
        /// しきい値設定
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_MarkingEnergySettingCat")]
        [PropertyOrder((int)DisplayOrder.Enable)]
        [LocalizedDisplayName("RES_MarkingEnergyThreshold")]
        [LocalizedDescription("")]
        public MarkingEnergyThresholdEnableType MarkingEnergyThresholdEnable
        {
            // RefreshProperties.All makes the grid query the descriptors again after a change, so
            // Max and Min can be shown or hidden to match the new mode.
            get { return _markingEnergyThresholdEnable; }
            set { SetPropertyValue(value, ref _markingEnergyThresholdEnable); }
        }

        /// <summary>
        /// An instance built without a setting starts at Constants.Default.ThresholdMax, the same
        /// constant named as the upper end of the ShiftableRange.
        /// </summary>
        private int _max = Constants.Default.ThresholdMax;
        /// <summary>
        /// しきい値 最大値
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [LocalizedCategoryName("RES_MarkingEnergySettingCat")]
        [PropertyOrder((int)DisplayOrder.Max)]
        [LocalizedDisplayName("RES_MarkingEnergyThresholdMax")]
        [LocalizedDescription("")]
        [ShiftableRange("ThresholdMin", "ThresholdMax")]
        public int Max
        {
            get { return _max; }
            set { SetPropertyValue(value, ref _max); }
        }

        private int _min = Constants.Default.ThresholdMin;
        /// <summary>
        /// しきい値 最小値
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [LocalizedCategoryName("RES_MarkingEnergySettingCat")]
        [PropertyOrder((int)DisplayOrder.Min)]
        [LocalizedDisplayName("RES_MarkingEnergyThresholdMin")]
        [LocalizedDescription("")]
        [ShiftableRange("ThresholdMin", "ThresholdMax")]
        public int Min
        {
            get { return _min; }
            set { SetPropertyValue(value, ref _min); }
        }

        #endregion

        #region public メソッド

        /// <summary>
        /// エネルギーしきい値にエラーがあるか確認する。
        /// </summary>
        /// <returns>エラーがあればtrue</returns>
        /// <remarks>
        /// しきい値の最大値を最小値と最大値が両方用いられていて、最大値が最小値より
        /// 小さい場合のみエラーと判定し、それ以外の場合は正常と判定する。
        /// </remarks>
        public bool HasError()
        {
            // For example, Both with Max 50 and Min 80 is an error, while the Max mode with the
            // same numbers is not, because the inactive bound is ignored.
            return MarkingEnergyThresholdEnable == MarkingEnergyThresholdEnableType.Both && Max < Min;

        }


        /// <summary>
        /// 引数のレーザ設定にて、値を設定する
        /// </summary>
        /// <param name="setting">レーザ設定</param>
        public void SetToLaserSetting(LaserBaseSetting setting)
        {
            if (setting == null) { return; }

            // The enable mode is always copied. Each bound is written only when the mode uses it,
            // so an inactive bound keeps whatever value the target already had.
            var enable = MarkingEnergyThresholdEnable;
            setting.MarkingEnergyThresholdEnable = enable;
            if (enable == MarkingEnergyThresholdEnableType.Max)
            {
                setting.MarkingEnergyThresholdMax = Max;
            }
            else if (enable == MarkingEnergyThresholdEnableType.Min)
            {
                setting.MarkingEnergyThresholdMin = Min;
            }
            else if (enable == MarkingEnergyThresholdEnableType.Both)
            {
                setting.MarkingEnergyThresholdMax = Max;
                setting.MarkingEnergyThresholdMin = Min;
            }
        }

        /// <summary>
        /// 引数のレーザ設定と値が同じかどうか確認する
        /// </summary>
        /// <param name="setting">判定用のレーザ設定</param>
        /// <returns>判定結果</returns>
        public bool IsSameToLaserSetting(LaserBaseSetting setting)
        {
            // Unlike SetToLaserSetting, this method throws ArgumentNullException when the setting
            // is null.
            ThrowIf.Null(setting, "setting");

            var otherEnable = setting.MarkingEnergyThresholdEnable;
            var otherMax = setting.MarkingEnergyThresholdMax;
            var otherMin = setting.MarkingEnergyThresholdMin;

            if (MarkingEnergyThresholdEnable != otherEnable) { return false; }

            if (otherEnable == MarkingEnergyThresholdEnableType.Max) { return Max == otherMax; }
            if (otherEnable == MarkingEnergyThresholdEnableType.Min) { return Min == otherMin; }
            if (otherEnable == MarkingEnergyThresholdEnableType.Both) { return Max == otherMax && Min == otherMin; }
            // Any other enable mode counts as equal once the modes match, whatever bound values
            // either side holds.
            return true;
        }
        #endregion
    }
}
