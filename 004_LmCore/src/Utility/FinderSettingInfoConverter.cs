/*
 * Controls which FinderSettingInfo properties the sorted property converter lists, hiding Gain and
 * Exposure unless automatic exposure is switched off.
 */
using System.ComponentModel;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    ///  表示読み取りパラメータ(指定)情報の変換クラスです。
    /// </summary>
    public class FinderSettingInfoConverter : SortedPropertyConverter
    {
        /// <summary>
        /// 指定されたオブジェクトの値に対する動的なプロパティ表示を取得します。
        /// </summary>
        /// <param name="value">プロパティの表示情報を取得するときに使用するオブジェクトです。</param>
        /// <param name="properties">指定されたオブジェクトのプロパティコレクションです。</param>
        /// <param name="item">指定されたプロパティです。</param>
        /// <returns>動的プロパティ表示が適用されているプロパティ情報です。</returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            FinderSettingInfo finderSetting;

            // Any other object yields null instead of a descriptor.
            if ((finderSetting = value as FinderSettingInfo) == null)
                return (null);

            // オートエクスポージャがオフの場合のみ、
            // Gain と Exposure を表示します。
            if (item.Name == "Gain" || item.Name == "Exposure")
            {
                // readOnly is passed as the browsable flag: Gain and Exposure are listed only when
                // AutoExposure is AutoExposureOff, and they keep the original read-only state.
                bool readOnly = finderSetting.AutoExposure == AutoExposureOptions.AutoExposureOff;
                return (new DynamicDisplayDescriptor(item, readOnly));
            }

            return (new DynamicDisplayDescriptor(item));
        }
    }
}
