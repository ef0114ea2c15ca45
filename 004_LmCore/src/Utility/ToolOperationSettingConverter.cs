/*
 * Shows the refresh-frequency row of tool operation settings only when the refresh type is
 * AutoRefresh. All other properties keep the descriptor's own visibility and read-only flags, and
 * values of other types get null.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// ツール操作設定のコンバーター
    /// </summary>
    internal class ToolOperationSettingConverter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var setting = value as ToolOperationSettings;
            if (setting != null)
            {
                var isBrowsable = item.IsBrowsable;
                var isReadOnly = item.IsReadOnly;
                if (item.Name == nameof(ToolOperationSettings.RefreshFrequency))
                {
                    // Any refresh type other than AutoRefresh hides the row; the read-only state
                    // is never changed here.
                    isBrowsable = setting.RefreshType == MonitorRefreshType.AutoRefresh;
                }
                return new DynamicDisplayDescriptor(item, isBrowsable, isReadOnly);
            }
            return null;
        }
    }
}
