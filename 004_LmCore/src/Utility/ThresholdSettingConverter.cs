/*
 * Decides, for each property of a ThresholdSetting shown in the grid, how it is displayed. Max and
 * Min receive a visibility derived from the current enable mode through
 * MarkingEnergyThresholdEnableTypeHelper. Other properties receive a plain descriptor, and values
 * that are not a ThresholdSetting get null.
 */
using System.ComponentModel;
using LmCore.MarkingData;
namespace LmCore.Utility
{
    /// <summary>
    /// エネルギーしきい値設定のコンバータクラス
    /// </summary>
    internal class ThresholdSettingConverter : SortedPropertyConverter
    {
        /// <summary>
        /// プロパティディスクリプタを取得する。
        /// </summary>
        /// <param name="value">プロパティに表示する値</param>
        /// <param name="descriptors">元となるプロパティのディスクリプタ</param>
        /// <param name="descriptor">プロパティディスクリプタ</param>
        /// <returns>
        /// プロパティディスクリプタ
        /// </returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor)
        {
            if (!(value is ThresholdSetting threshold))
            {
                return null;
            }

            // Properties are matched by their names as string literals, so renaming Max or Min in
            // ThresholdSetting requires changing these strings too.
            if (descriptor.Name == "Max")
            {
                // 最大値はエネルギーしきい値の設定項目に応じて表示/非表示を切り替える。
                return new DynamicDisplayDescriptor(descriptor, MarkingEnergyThresholdEnableTypeHelper.GetMax(threshold.MarkingEnergyThresholdEnable));
            }
            else if (descriptor.Name == "Min")
            {
                // 最小値はエネルギーしきい値の設定項目に応じて表示/非表示を切り替える。
                return new DynamicDisplayDescriptor(descriptor, MarkingEnergyThresholdEnableTypeHelper.GetMin(threshold.MarkingEnergyThresholdEnable));
            }
            else
            {
                return new DynamicDisplayDescriptor(descriptor);
            }
        }
    }
}
