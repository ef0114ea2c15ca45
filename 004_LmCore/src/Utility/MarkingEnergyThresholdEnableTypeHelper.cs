/*
 * Translates the threshold enable type into separate upper and lower flags and back again.
 */
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 閾値の有効種別に関するヘルパです。
    /// </summary>
    public static class MarkingEnergyThresholdEnableTypeHelper
    {
        /// <summary>
        /// 上限の閾値機能を使うかどうかを返します。
        /// </summary>
        public static bool GetMax(this MarkingEnergyThresholdEnableType enable)
        {
            // Both enables the upper threshold, just as Max does.
            return enable == MarkingEnergyThresholdEnableType.Max || enable == MarkingEnergyThresholdEnableType.Both;
        }

        /// <summary>
        /// 下限の閾値機能を使うかどうかを返します。
        /// </summary>
        public static bool GetMin(this MarkingEnergyThresholdEnableType enable)
        {
            // Both enables the lower threshold, just as Min does.
            return enable == MarkingEnergyThresholdEnableType.Min || enable == MarkingEnergyThresholdEnableType.Both;
        }

        /// <summary>
        /// 有効になっている閾値種別を返します。
        /// </summary>
        internal static MarkingEnergyThresholdEnableType ConvertToType(bool maxEnable, bool minEnable)
        {
            // Each enabled flag contributes its enum value and the two are ORed together; with
            // both false the value is 0. EnumHelper.ConvertToEnum is given Disabled as its
            // fallback value.
            var max = maxEnable ? (int)MarkingEnergyThresholdEnableType.Max : 0;
            var min = minEnable ? (int)MarkingEnergyThresholdEnableType.Min : 0;
            return EnumHelper.ConvertToEnum<MarkingEnergyThresholdEnableType>(max | min, MarkingEnergyThresholdEnableType.Disabled);
        }
    }
}
