/*
 * Through its SortedPropertyConverter override, decides for each property of a ConsoleSetting
 * whether it is listed: BacklightOffTime is hidden while BacklightAutoOffType is Off, and
 * RefreshFrequency is hidden while MonitorRefreshType is Manual. Every other property, and every
 * property of any other object, is listed and writable.
 */
using LmCore.MarkingData;
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    ///  表示本体設定情報の変換クラスです。
    /// </summary>
    class ConsoleSettingConverter : SortedPropertyConverter
    {
        /// <summary>
        /// 指定されたオブジェクトの値に対する動的なプロパティ表示を取得します。
        /// </summary>
        /// <param name="value">プロパティの表示情報を取得するときに使用するオブジェクトです。</param>
        /// <param name="properties">指定されたオブジェクトのプロパティコレクションです。</param>
        /// <param name="item">指定されたプロパティです。</param>
        /// <returns>動的プロパティ表示が適用されているプロパティ情報です。</returns>
        /// <remarks>
        /// バックライト自動消灯時間：バックライト自動消灯が自動消灯しない場合、自動消灯時間を表示しない。
        /// </remarks>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            // isEnable goes in as the browsable flag and isVisible as the read-only flag, so these
            // defaults list the property and leave it editable even when the original descriptor
            // was hidden or read-only.
            var isEnable = true;// プロパティを表示するかどうか
            var isVisible = false;// プロパティを読み取り専用にするかどうか
            
            var consoleSetting = value as ConsoleSetting;
            if (consoleSetting != null)
            {
                // バックライト自動消灯(もしバックライト消灯タイミングが無しの場合、
                // 時間設定項目は表示しない。)
                if (consoleSetting.BacklightAutoOffType == BacklightAutoOffType.Off
                    && item.Name == "BacklightOffTime")
                {
                    isEnable = false;
                }

                // モニタ更新頻度(もしモニタ更新タイプが常時リフレッシュが無しの場合、
                // 時間設定項目は表示しない。)
                if (consoleSetting.MonitorRefreshType == MarkingData.MonitorRefreshType.Manual
                    && item.Name == "RefreshFrequency")
                {
                    isEnable = false;
                }
            }

            return new DynamicDisplayDescriptor(item, isEnable, isVisible);
        }
    }
}
